/*
 * Forms a tree of message processors keyed by class ID. Subclasses register handlers per method ID
 * with the Add helpers, which wrap typed actions, update values or smart handlers into functions
 * that decode the payload with MultiRead. Children added with AddClass handle other class IDs.
 * ProcessMessage sends an incoming message to this node's handlers when the class ID matches, and
 * otherwise to the children in order. The SendMessage helpers stamp messages with this node's
 * ClassID and send them through its own sender, while UpdateStruct and MultiUpdate compare, store
 * and notify when values change.
 */
using System;
using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Core
{
	public class IxsalinMessageProcessorClassBase
		: BaseListener, IIxsalinMessageProcessorClass
	{
		/// <summary>
		/// Sends on the socket given to the constructor.
		/// </summary>
		IxsalinMessageSender		messageSender;

		/// <summary>
		/// Child processors, asked in the order they were added, only for messages addressed to a
		/// class ID other than this node's.
		/// </summary>
		SimpleArray<IIxsalinMessageProcessorClass> classes;
		/// <summary>
		/// Handlers per method ID; one ID may hold several handlers, and all of them run for a
		/// matching message.
		/// </summary>
		Dictionary<int, SimpleArray<IIxsalinMessageProcessorMethod>> methods;

		protected IxsalinMessageProcessorClassBase( int classID, IIxsalinSocket socket )
		{
			ClassID = classID;
			messageSender = new IxsalinMessageSender( socket );

			classes = new SimpleArray<IIxsalinMessageProcessorClass>();

			methods = new Dictionary<int, SimpleArray<IIxsalinMessageProcessorMethod>>();
		}

		/// <summary>
		/// A child added here takes part in this node's routing, but it only sees messages whose
		/// class ID differs from this node's.
		/// </summary>
		protected T AddClass<T>(T c )
			where T : IIxsalinMessageProcessorClass
		{
			return classes.Add( c, true );
		}

		/// <summary>
		/// Registers a raw handler; its return value counts toward whether ProcessMessage reports
		/// the message as handled.
		/// </summary>
		protected void AddMethod( int methodID, Func<IIxsalinMessage, bool> func )
		{
			AddMethod( methodID, new IxsalinMessageProcessorMethodBase(methodID, func) );
		}

		/// <summary>
		/// The action takes no arguments, so nothing in the payload reaches it.
		/// </summary>
		protected void AddSimpleMethod( int methodID, Action action )
		{
			AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, SimpleFunction.CreateFromAction<IIxsalinMessage>( action ) ) );
		}

		protected void AddSimpleMethod<T>( int methodID, Action<T> action )
		{
            // The payload is decoded with MultiRead from byte 0 and the handler always reports
            // success; a decode exception propagates out of ProcessMessage.
            Func<IIxsalinMessage, bool> func = delegate(IIxsalinMessage message) { T t = IxsalinMessageHelper.MultiRead<T>(message.Bytes); action.Invoke(t); return true; };
			
			AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func) );
		}

	    protected void AddSimpleMethod<T, T2>(int methodID, Action<T, T2> action)
	    {
	        Func<IIxsalinMessage, bool> func =
	            delegate(IIxsalinMessage message)
	                {
	                    T2 t2;
	                    // Arguments are read in type-parameter order, which must match the order
	                    // in which the fields were written.
	                    T t = IxsalinMessageHelper.MultiRead<T, T2>(message.Bytes, out t2);
	                    action.Invoke(t, t2);
	                    return true;
	                };

	        AddMethod(methodID, new IxsalinMessageProcessorMethodBase(methodID, func));
	    }

	    protected void AddSimpleMethod<T, T2, T3>(int methodID, Action<T, T2, T3> action)
		{
            Func<IIxsalinMessage, bool> func =
                delegate(IIxsalinMessage message)
                    {
                        T2 t2;
                        T3 t3;
                        T t = IxsalinMessageHelper.MultiRead<T, T2, T3>(message.Bytes, out t2, out t3);
                        action.Invoke(t, t2, t3);
                        return true;
                    };
	        
	        AddMethod(methodID, new IxsalinMessageProcessorMethodBase(methodID, func));
		}

		protected void AddSimpleMethod<T, T2, T3, T4>( int methodID, Action<T, T2, T3, T4 > action )
		{
            Func<IIxsalinMessage, bool> func =
                delegate(IIxsalinMessage message)
                    {
                        T2 t2;
                        T3 t3;
                        T4 t4;
                        T t = IxsalinMessageHelper.MultiRead<T, T2, T3, T4>(message.Bytes, out t2, out t3, out t4);
                        action.Invoke(t, t2, t3, t4);
                        return true;
                    };

	        AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func ) );
		}

		/// <summary>
		/// updated runs only when t.Set reports a change, so it runs at most once per message.
		/// </summary>
		protected void AddUpdateMethod<T>( int methodID, IUpdateVal<T> t, Action updated )
		{
            Func<IIxsalinMessage, bool> func =
                delegate(IIxsalinMessage message)
                    {
                        T value = IxsalinMessageHelper.MultiRead<T>(message.Bytes);
                        if (t.Set(value))
                        {
                            updated.Invoke();
                        }
                        return true;
                    };

	        AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func ) );
		}

		protected void AddUpdateMethod<T, T2>( int methodID, IUpdateVal<T> t, IUpdateVal<T2> t2, Action updated )
		{
            Func<IIxsalinMessage, bool> func =
                            delegate(IIxsalinMessage message)
                            {
                                T2 value2;
                                T value = IxsalinMessageHelper.MultiRead<T, T2>(message.Bytes, out value2);
                                // Every Set call runs, even after an earlier one reported a
                                // change, so all values are stored before the single updated
                                // callback.
                                bool hasChanged = false;
                                if (t.Set(value))
                                {
                                    hasChanged = true;
                                }
                                if (t2.Set(value2))
                                {
                                    hasChanged = true;
                                }

                                if (hasChanged)
                                {
                                    updated.Invoke();
                                }
                                return true;
                            };

	        AddMethod(methodID, new IxsalinMessageProcessorMethodBase(methodID, func));
		}

		/// <summary>
		/// Unlike the overload above, each value has its own callback, run as soon as that value is
		/// stored, so tUpdated runs before t2 is set.
		/// </summary>
		protected void AddUpdateMethod<T, T2>( int methodID, IUpdateVal<T> t, IUpdateVal<T2> t2, Action tUpdated, Action t2Updated )
		{
            Func<IIxsalinMessage, bool> func =
                delegate(IIxsalinMessage message)
                    {
                        T2 value2;
                        T value = IxsalinMessageHelper.MultiRead<T, T2>(message.Bytes, out value2);
                        if (t.Set(value))
                        {
                            tUpdated.Invoke();
                        }
                        if (t2.Set(value2))
                        {
                            t2Updated.Invoke();
                        }
                        return true;
                    };

		    AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func ) );
		}

		protected void AddUpdateMethod<T, T2, T3>( int methodID, IUpdateVal<T> t, IUpdateVal<T2> t2, IUpdateVal<T3> t3, Action updated )
		{
            Func<IIxsalinMessage, bool> func =
             delegate(IIxsalinMessage message)
             {
                 T2 value2;
                 T3 value3;
                 T value = IxsalinMessageHelper.MultiRead<T, T2, T3>(message.Bytes, out value2, out value3);
                 bool hasChanged = false;
                 if (t.Set(value))
                 {
                     hasChanged = true;
                 }
                 if (t2.Set(value2))
                 {
                     hasChanged = true;
                 }
                 if (t3.Set(value3))
                 {
                     hasChanged = true;
                 }

                 if (hasChanged)
                 {
                     updated.Invoke();
                 }
                 return true;
             };
            
            AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func ) );
		}

		protected void AddUpdateMethod<T, T2, T3, T4>( int methodID, IUpdateVal<T> t, IUpdateVal<T2> t2, IUpdateVal<T3> t3, IUpdateVal<T4> t4, Action updated )
		{
            Func<IIxsalinMessage, bool> func = 
             delegate(IIxsalinMessage message)
             {
                 T2 value2;
                 T3 value3;
                 T4 value4;
                 T value = IxsalinMessageHelper.MultiRead<T, T2, T3, T4>(message.Bytes, out value2, out value3, out value4);
                 bool hasChanged = false;
                 if (t.Set(value))
                 {
                     hasChanged = true;
                 }
                 if (t2.Set(value2))
                 {
                     hasChanged = true;
                 }
                 if (t3.Set(value3))
                 {
                     hasChanged = true;
                 }
                 if (t4.Set(value4))
                 {
                     hasChanged = true;
                 }

                 if (hasChanged)
                 {
                     updated.Invoke();
                 }
                 return true;
             };

		    AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func ) );
		}

		/// <summary>
		/// The decoded value is assigned on every message, whether or not it changed.
		/// </summary>
		protected void AddUpdateMethod<T>(int methodID, ISetableSmartHandler<T> t)
		{
		    Func<IIxsalinMessage, bool> func = delegate(IIxsalinMessage message)
		    {
		        T value = IxsalinMessageHelper.MultiRead<T>(message.Bytes);
		        t.Value = value;
		        return true;
		    };

		    AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func ) );
		}

		protected void AddUpdateMethod<T, T2>(int methodID, ISetableSmartHandler<T> t, ISetableSmartHandler<T2> t2)
		{
		    Func<IIxsalinMessage, bool> func = delegate(IIxsalinMessage message)
		                                           {
		                                               T2 value2;
		                                               T value = IxsalinMessageHelper.MultiRead<T, T2>(message.Bytes, out value2);
		                                               t.Value = value;
		                                               t2.Value = value2;
		                                               return true;
		                                           };


		    AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func ) );
		}

		protected void AddUpdateMethod<T, T2, T3>(int methodID, ISetableSmartHandler<T> t, ISetableSmartHandler<T2> t2, ISetableSmartHandler<T3> t3)
		{
		    Func<IIxsalinMessage, bool> func =
		        delegate(IIxsalinMessage message)
		            {
		                T2 value2;
		                T3 value3;
		                T value = IxsalinMessageHelper.MultiRead<T, T2, T3>(message.Bytes, out value2, out value3);
		                t.Value = value;
		                t2.Value = value2;
		                t3.Value = value3;
		                return true;
		            };

		    AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func ) );
		}

		protected void AddUpdateMethod<T, T2, T3, T4>(int methodID, ISetableSmartHandler<T> t, ISetableSmartHandler<T2> t2, ISetableSmartHandler<T3> t3, ISetableSmartHandler<T4> t4)
		{
		    Func<IIxsalinMessage, bool> func =
		        delegate(IIxsalinMessage message)
		            {
		                T2 value2;
		                T3 value3;
		                T4 value4;
		                T value = IxsalinMessageHelper.MultiRead<T, T2, T3, T4>(message.Bytes, out value2, out value3, out value4);
		                t.Value = value;
		                t2.Value = value2;
		                t3.Value = value3;
		                t4.Value = value4;
		                return true;
		            };

		    AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func ) );
		}

		protected void AddUpdateMethod<T, T2, T3, T4, T5>(int methodID, ISetableSmartHandler<T> t, ISetableSmartHandler<T2> t2, ISetableSmartHandler<T3> t3, ISetableSmartHandler<T4> t4, ISetableSmartHandler<T5> t5)
		{
		    Func<IIxsalinMessage, bool> func =
		        delegate(IIxsalinMessage message)
		            {
		                T2 value2;
		                T3 value3;
		                T4 value4;
		                T5 value5;
		                T value = IxsalinMessageHelper.MultiRead<T, T2, T3, T4, T5>(message.Bytes, out value2, out value3, out value4, out value5);
		                t.Value = value;
		                t2.Value = value2;
		                t3.Value = value3;
		                t4.Value = value4;
		                t5.Value = value5;
		                return true;
		            };

		    AddMethod( methodID, new IxsalinMessageProcessorMethodBase( methodID, func ) );
		}

		/// <summary>
		/// Creates the per-ID list on first use; registering the same ID again appends to the list
		/// rather than replacing it.
		/// </summary>
		void AddMethod( int methodID, IIxsalinMessageProcessorMethod method )
		{
			SimpleArray<IIxsalinMessageProcessorMethod> list;
			if( !methods.TryGetValue( methodID, out list ) )
			{
				list = new SimpleArray<IIxsalinMessageProcessorMethod>();
				methods.Add( methodID, list );
			}

			list.Add( method, true );
		}

		/// <summary>
		/// Creates a handler whose Value is overwritten by every message with this method ID and
		/// returns it typed as ISmartHandler.
		/// </summary>
		protected ISmartHandler<T> AddSmartHandler<T>(int methodID)
		{
			SmartHandler<T> t = new SmartHandler<T>();
			AddUpdateMethod( methodID, t );

			return t;
		}

		/// <summary>
		/// Every SendMessage overload addresses the message to this node's ClassID; only the method
		/// ID and values come from the caller.
		/// </summary>
		protected void SendMessage(int methodID)
		{
            var message = IxsalinMessage.Create(ClassID, methodID);
			messageSender.Send( message);
		}

		protected void SendMessage<T>(int methodID, T t)
		{
            var message = IxsalinMessage.Create(ClassID, methodID, t);
			messageSender.Send( message );
		}

		protected void SendMessage<T, T2>(int methodID, T t, T2 t2)
		{
            var message = IxsalinMessage.Create(ClassID, methodID, t, t2);
			messageSender.Send( message );
		}

		protected void SendMessage<T, T2, T3>(int methodID, T t, T2 t2, T3 t3)
		{
            var message = IxsalinMessage.Create(ClassID, methodID, t, t2, t3);
			messageSender.Send( message );
		}

		protected void SendMessage<T, T2, T3, T4>(int methodID, T t, T2 t2, T3 t3, T4 t4 )
		{
            var message = IxsalinMessage.Create(ClassID, methodID, t, t2, t3, t4);
			messageSender.Send( message );
		}

		protected void SendMessage<T, T2, T3, T4, T5>(int methodID, T t, T2 t2, T3 t3, T4 t4, T5 t5)
		{
            var message = IxsalinMessage.Create(ClassID, methodID, t, t2, t3, t4, t5);
			messageSender.Send( message );
		}

		/// <summary>
		/// The element count is written before the elements, so a reader has to take an int first.
		/// </summary>
		protected void SendArray<T>( int methodID, IArray<T> array )
		{
			IxsalinMessageCustom message = new IxsalinMessageCustom( ClassID, methodID );
			int n = array.Count;
			message.AddData( n );

			for( int i = 0; i < n; i++ )
			{
				AddClassToMessage( array[i], message );
			}

			messageSender.Send( message );
		}

		private void AddClassToMessage<T>(T t, IxsalinMessageCustom message)
		{
		}

	    public bool ProcessMessage(IIxsalinMessage message)
        {
            // A matching class ID ends the search at this node: its handlers for the method ID
            // decide the result, and children are not consulted even when no handler exists.
            if (ClassID == message.Header.ClassID)
            {
                SimpleArray<IIxsalinMessageProcessorMethod> list;
                if (methods.TryGetValue(message.Header.MethodID, out list))
                {
                    // All handlers run even after one returns false; the message counts as handled
                    // only if every one returned true.
                    bool handled = true;

                    foreach (var method in list)
                    {
                        if (!method.ProcessMessage(message))
                        {
                            handled = false;
                        }
                    }

                    return handled;
                }
                return false;
            }

            // Otherwise the children are tried in order and the first one that handles the message
            // stops the search; for example, if child A returns false and child B returns true,
            // the children after B are not asked.
            foreach (var c in classes)
            {
                if (c.ProcessMessage(message))
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Returns false and does nothing when the value is equal. On a change it stores the value,
		/// notifies with this as sender, and sends newValue only when fromServer is false, so a
		/// value that came in from the server is not sent back. Equals is called on current, so
		/// current must not be a null reference.
		/// </summary>
		protected bool UpdateStruct<T>(ref T current, T newValue, EventHandler handler, int methodID, bool fromServer)
		{
			if( current.Equals( newValue ) )
			{
				return false;
			}

			current = newValue;
			Tools.FireHandler( handler, this );

			if( !fromServer )
			{
				SendMessage( methodID, newValue );
			}

			return true;
		}

		/// <summary>
		/// Decodes the payload's first field and applies it only if it differs, firing handler
		/// once; returns whether anything changed.
		/// </summary>
		protected bool MultiUpdate<T>( ref T t, EventHandler handler, IIxsalinMessage message )
		{
            T _t = IxsalinMessageHelper.MultiRead<T>(message.Bytes);
			if( t.Equals( _t ) )
			{
				return false;
			}

			t = _t;
			Tools.FireHandler( handler, this );
			return true;
		}

		protected bool MultiUpdate<T, T2>( ref T t, ref T2 t2, EventHandler handler, IIxsalinMessage message )
		{
			T2 _t2;
            T _t = IxsalinMessageHelper.MultiRead<T, T2>(message.Bytes, out _t2);

			// Both fields are compared and stored independently, and handler fires once if either
			// changed.
			bool hasChanged = false;
			if( !t.Equals( _t ) )
			{
				t = _t;
				hasChanged = true;
			}

			if( !t2.Equals( _t2 ) )
			{
				t2 = _t2;
				hasChanged = true;
			}

			if (!hasChanged)
			{
				return false;
			}

			Tools.FireHandler( handler, this );
			return true;
		}

		/// <summary>
		/// Works like the EventHandler overloads, but the SimpleHandler is fired without a sender.
		/// </summary>
		protected bool MultiUpdate<T>( ref T t, SimpleHandler handler, IIxsalinMessage message )
		{
			T _t = IxsalinMessageHelper.MultiRead<T>(message.Bytes);
			if( t.Equals( _t ) )
			{
				return false;
			}

			t = _t;
			Tools.FireHandler( handler );
			return true;
		}

		protected bool MultiUpdate<T, T2>( ref T t, ref T2 t2, SimpleHandler handler, IIxsalinMessage message )
		{
			T2 _t2;
			T _t = IxsalinMessageHelper.MultiRead<T, T2>(message.Bytes, out _t2);

			bool hasChanged = false;
			if( !t.Equals( _t ) )
			{
				t = _t;
				hasChanged = true;
			}

			if( !t2.Equals( _t2 ) )
			{
				t2 = _t2;
				hasChanged = true;
			}

			if( !hasChanged )
			{
				return false;
			}

			Tools.FireHandler( handler );
			return true;
		}

		protected void FireHandler( SimpleHandler handler )
		{
			Tools.FireHandler( handler );
		}

		protected void FireHandler( EventHandler handler )
		{
			Tools.FireHandler( handler, this );
		}

		#region Properties

		/// <summary>
		/// Set once in the constructor and compared with each incoming header's class ID.
		/// </summary>
		public int ClassID
		{
			get;
            private set;
		}

		#endregion
	}
}
