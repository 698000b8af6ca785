/*
 * Builds the owning side of the object tree: each instance wraps local smart values under a class
 * ID, publishes their state as messages when they change, and applies commands that arrive from
 * the proxy side. The Add methods register a local object under a method ID; most records send the
 * current state at once in their constructor and again from a listener on each change.
 * ProcessMessage routes incoming messages by class and method ID down through child stubs. The
 * payload formats written and read here match those read and written by the proxy base.
 */
using System;
using System.Collections.Generic;

namespace Ixsalin.Core
{
    public class IxsalinMessageStubBase : BaseListener
    {
        int classID;
        IIxsalinMessageSender messageSender;

        /// <summary>
        /// Keyed by method ID; a duplicate registration throws from Dictionary.Add.
        /// </summary>
        Dictionary<int, IMethodInfo> methods;
        Dictionary<int, IxsalinMessageStubBase> subClasses;

        protected IxsalinMessageStubBase(int classID, IIxsalinMessageSender messageSender)
        {
            this.classID = classID;
            this.messageSender = messageSender;

            methods = new Dictionary<int, IMethodInfo>();
            subClasses = new Dictionary<int, IxsalinMessageStubBase>();
        }

        /// <summary>
        /// When the class ID matches and the method is registered, that record's Process result is
        /// returned directly, even false, and children are not searched. Only a class mismatch or
        /// an unregistered method passes the message to each child in turn until one returns true.
        /// Example: the array record returns false, so a message for it ends here with false.
        /// </summary>
        public bool ProcessMessage(IIxsalinMessage message)
        {
            var classID = message.Header.ClassID;
            IMethodInfo methodInfo;
            if (this.classID == classID)
            {
                if (methods.TryGetValue(message.Header.MethodID, out methodInfo))
                {
                    return methodInfo.Process(message);
                }
            }
            foreach (var subClass in subClasses.Values)
            {
                if (subClass.ProcessMessage(message))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registers a child stub under classID for routing and returns the same instance.
        /// </summary>
        protected T AddClass<T>(int classID, T t) where T : IxsalinMessageStubBase
        {
            subClasses.Add(classID, AddChild(t));
            return t;
        }

        /// <summary>
        /// Publishes the handler's value one way; messages received for this method change nothing.
        /// </summary>
        protected ISmartHandler<T> AddSmartHandler<T>(int methodID, ISmartHandler<T> handler)
        {
            var info = new SmartHandlerMethodInfo<T>(classID, methodID, messageSender, handler);
            methods.Add(methodID, info);
            return info.Handler;
        }

        /// <summary>
        /// Two-way: local changes are published and received values are written into the given
        /// handler.
        /// </summary>
        protected ISetableSmartHandler<T> AddSetableSmartHandler<T>(int methodID, ISetableSmartHandler<T> handler)
        {
            var info = new SetableSmartHandlerMethodInfo<T>(classID, methodID, messageSender, handler);
            methods.Add(methodID, info);
            return info.Handler;
        }

        /// <summary>
        /// Returns the wrapping holder rather than the toggle that was passed in.
        /// </summary>
        protected ISmartToggle AddSmartToggle(int methodID, ISmartToggle smartToggle)
        {
            var toggleInfo = new SmartToggleMethodInfo(classID, methodID, smartToggle, messageSender);
            methods.Add(methodID, toggleInfo);
            return toggleInfo.Toggle;
        }

        protected ISmartRangeInt AddSmartRangeInt(int methodID, ISmartRangeInt smartRange)
        {
            var info = new SmartRangeIntMethodInfo(classID, methodID, smartRange, messageSender);
            methods.Add(methodID, info);
            return info.SmartRange;
        }

        protected ISmartRangeFloat AddSmartRangeFloat(int methodID, ISmartRangeFloat smartRange)
        {
            var info = new SmartRangeFloatMethodInfo(classID, methodID, smartRange, messageSender);
            methods.Add(methodID, info);
            return info.SmartRange;
        }

        protected ISmartRangeDouble AddSmartRangeDouble(int methodID, ISmartRangeDouble smartRange)
        {
            var info = new SmartRangeDoubleMethodInfo(classID, methodID, smartRange, messageSender);
            methods.Add(methodID, info);
            return info.SmartRange;
        }

        protected ISmartRangeTimeSpan AddSmartRangeTimeSpan(int methodID, ISmartRangeTimeSpan smartRange)
        {
            var info = new SmartRangeTimeSpanMethodInfo(classID, methodID, smartRange, messageSender);
            methods.Add(methodID, info);
            return info.SmartRange;
        }

        /// <summary>
        /// Unlike the other registrations, returns the caller's own array; the record only
        /// publishes it.
        /// </summary>
        protected IArray<T> AddArray<T>(int methodID, IArray<T> array)
        {
            var info = new ArrayInfo<T>(classID, methodID, messageSender, array);
            methods.Add(methodID, info);
            return array;
        }

        /// <summary>
        /// Binds a method ID to a callback that receives two decoded arguments, the counterpart of
        /// SendMessage on the proxy side.
        /// </summary>
        protected void AddAction<T1, T2>(int methodID, Action<T1, T2> action)
        {
            var info = new ActionInfo<T1, T2>(methodID, action);
            methods.Add(methodID, info);
        }

        class SmartHandlerMethodInfo<T> : BaseListener, IMethodInfo
        {
            int classID;
            int methodID;
            IIxsalinMessageSender messageSender;
            ISmartHandler<T> handler;

            public SmartHandlerMethodInfo(int classID, int methodID, IIxsalinMessageSender messageSender, ISmartHandler<T> handler)
            {
                this.classID = classID;
                this.methodID = methodID;
                this.messageSender = messageSender;
                this.handler = handler;

                // Publishing starts immediately with the current value, then repeats on every
                // change.
                AddListen(handler, Send, false);
                Send();
            }

            void Send()
            {
                messageSender.Send(new IxsalinMessage<T>(classID, methodID, handler.Value));
            }

            /// <summary>
            /// Reports the message as handled without reading it.
            /// </summary>
            public bool Process(IIxsalinMessage message)
            {
                return true;
            }

            public ISmartHandler<T> Handler
            {
                get
                {
                    return handler;
                }
            }
        }

        class SetableSmartHandlerMethodInfo<T> : BaseListener, IMethodInfo
        {
            int classID;
            int methodID;
            IIxsalinMessageSender messageSender;
            ISetableSmartHandler<T> handler;

            public SetableSmartHandlerMethodInfo(int classID, int methodID, IIxsalinMessageSender messageSender, ISetableSmartHandler<T> handler)
            {
                this.classID = classID;
                this.methodID = methodID;
                this.messageSender = messageSender;
                this.handler = handler;

                AddListen(handler, Send, false);
                Send();
            }

            void Send()
            {
                messageSender.Send(new IxsalinMessage<T>(classID, methodID, handler.Value));
            }

            /// <summary>
            /// Reads a single T from the start of the payload into the handler; if that assignment
            /// raises a change, the listener sends the value back out.
            /// </summary>
            public bool Process(IIxsalinMessage message)
            {
                var index = 0;
                handler.Value = IxsalinMessageHelper.Read<T>(message, ref index);
                return true;
            }

            public ISetableSmartHandler<T> Handler
            {
                get
                {
                    return handler;
                }
            }
        }

        /// <summary>
        /// Publishes a toggle's state and carries out On, Off and Toggle commands from the proxy
        /// side.
        /// </summary>
        class SmartToggleMethodInfo : BaseListener, IMethodInfo
        {
            int classID;
            int methodID;
            SmartToggleHolder smartToggle;
            IIxsalinMessageSender messageSender;

            public SmartToggleMethodInfo(int classID, int methodID, ISmartToggle smartToggle, IIxsalinMessageSender messageSender)
            {
                this.classID = classID;
                this.methodID = methodID;
                this.smartToggle = new SmartToggleHolder(smartToggle);
                this.messageSender = messageSender;

                // A change to any of the three state parts republishes the whole state.
                AddListen(smartToggle.IsOn, Send, false);
                AddListen(smartToggle.Text, Send, false);
                AddListen(smartToggle.Toggle.CanPerform, Send, false);
                Send();
            }

            public bool Process(IIxsalinMessage message)
            {
                // The payload holds only the command ID. On and Off go through the holder's DoOn
                // and DoOff, Toggle through its Toggle action; an unknown command returns false,
                // which ends routing in ProcessMessage with false.
                var command = IxsalinMessageHelper.MultiRead<SmartToggleCommandID>(message);
                switch (command)
                {
                    case SmartToggleCommandID.On:
                        {
                            Console.WriteLine("Command ON");
                            smartToggle.DoOn();
                            return true;
                        }

                    case SmartToggleCommandID.Off:
                        {
                            Console.WriteLine("Command OFF");
                            smartToggle.DoOff();
                            return true;
                        }

                    case SmartToggleCommandID.Toggle:
                        {
                            Console.WriteLine("Command TOGGLE");
                            smartToggle.Toggle.Perform();
                            return true;
                        }
                }
                return false;
            }

            void Send()
            {
                // Field order isOn, canPerform, text is what the proxy's toggle reads.
                var message = new IxsalinMessage<bool, bool, string>(classID, methodID, smartToggle.IsOn.Value, smartToggle.Toggle.CanPerform.Value, smartToggle.Text.Value);
                messageSender.Send(message);
            }

            public Ixsalin.Core.ISmartToggle Toggle
            {
                get 
                { 
                    return smartToggle;
                }
            }
        }

        /// <summary>
        /// Shared publisher for numeric ranges; Process and Send both use the range set by Init, so
        /// each derived constructor calls Init.
        /// </summary>
        class SmartRangeBaseMethodInfo<T> : BaseListener, IMethodInfo
        {
            int classID;
            int methodID;
            ISmartRangeBase<T> smartRange;
            IIxsalinMessageSender messageSender;
          
            protected SmartRangeBaseMethodInfo(int classID, int methodID, IIxsalinMessageSender messageSender)
            {
                this.classID = classID;
                this.methodID = methodID;
                this.messageSender = messageSender;
            }

            protected void Init(ISmartRangeBase<T> smartRange)
            {
                this.smartRange = smartRange;
                // Only Value is listened to; the other fields reach the proxy when they are sent
                // along with a value change.
                AddListen(smartRange.Value, Send, false);
                Send();
            }

            /// <summary>
            /// Reads the command ID first; only SetValue reads a second field, the new value, from
            /// the advanced index. Forward and Back perform the range's own actions, and any value
            /// change they cause is published by the listener. Unknown commands are ignored but
            /// still reported as handled.
            /// </summary>
            public bool Process(IIxsalinMessage message)
            {
                var index = 0;
                var command = IxsalinMessageHelper.Read<SmartRangeCommandID>(message, ref index);
                switch (command)
                {
                    case SmartRangeCommandID.Forward:
                        {
                            smartRange.GoForward.Perform();
                            break;
                        }

                    case SmartRangeCommandID.Back:
                        {
                            smartRange.GoBack.Perform();
                            break;
                        }

                    case SmartRangeCommandID.SetValue:
                        {
                            var val = IxsalinMessageHelper.Read<T>(message, ref index);
                            smartRange.Value.Value = val;
                            break;
                        }
                }
                return true;
            }

            void Send()
            {
                // Order value, previous value, canGoForward, canGoBack is the one the proxy range
                // decodes.
                var message = new IxsalinMessage<T, T, bool, bool>(classID, methodID, smartRange.Value.Value, smartRange.Prev, smartRange.GoForward.CanPerform.Value, smartRange.GoBack.CanPerform.Value);
                messageSender.Send(message);
            }
        }

        class SmartRangeIntMethodInfo : SmartRangeBaseMethodInfo<int>
        {
            public SmartRangeIntMethodInfo(int classID, int methodID, ISmartRangeInt smartRange, IIxsalinMessageSender messageSender)
                : base(classID, methodID, messageSender)
            {
                // The holder wraps the given range and is both what Init listens to and what
                // callers get back.
                this.SmartRange = new SmartRangeIntHolder(smartRange);
                Init(SmartRange);
            }

            public ISmartRangeInt SmartRange
            {
                get;
                private set;
            }
        }

        class SmartRangeFloatMethodInfo : SmartRangeBaseMethodInfo<float>
        {
            public SmartRangeFloatMethodInfo(int classID, int methodID, ISmartRangeFloat smartRange, IIxsalinMessageSender messageSender)
                : base(classID, methodID, messageSender)
            {
                this.SmartRange = new SmartRangeFloatHolder(smartRange);
                Init(SmartRange);
            }

            public ISmartRangeFloat SmartRange
            {
                get;
                private set;
            }
        }

        class SmartRangeDoubleMethodInfo : SmartRangeBaseMethodInfo<double>
        {
            public SmartRangeDoubleMethodInfo(int classID, int methodID, ISmartRangeDouble smartRange, IIxsalinMessageSender messageSender)
                : base(classID, methodID, messageSender)
            {
                this.SmartRange = new SmartRangeDoubleHolder(smartRange);
                Init(SmartRange);
            }

            public ISmartRangeDouble SmartRange
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Publishes a TimeSpan range's min, max and value, and accepts only a new value from the
        /// proxy side.
        /// </summary>
        class SmartRangeTimeSpanMethodInfo : BaseListener, IMethodInfo
        {
            int classID;
            int methodID;
            SmartRangeTimeSpanHolder smartRange;
            IIxsalinMessageSender messageSender;
            
            public SmartRangeTimeSpanMethodInfo(int classID, int methodID, ISmartRangeTimeSpan smartRange, IIxsalinMessageSender messageSender)
            {
                this.classID = classID;
                this.methodID = methodID;
                this.smartRange = new SmartRangeTimeSpanHolder(smartRange);
                this.messageSender = messageSender;

                // A change to any of min, max or value republishes all three.
                AddListen(smartRange.Min, Send, false);
                AddListen(smartRange.Max, Send, false);
                AddListen(smartRange.Value, Send, false);
                Send();
            }

            public bool Process(IIxsalinMessage message)
            {
                // The payload is a single TimeSpan value.
                smartRange.Value.Value = IxsalinMessageHelper.MultiRead<TimeSpan>(message);
                return true;
            }

            void Send()
            {
                var m = new IxsalinMessage<TimeSpan, TimeSpan, TimeSpan>(classID, methodID, smartRange.Min.Value, smartRange.Max.Value, smartRange.Value.Value);
                messageSender.Send(m);
            }

            public ISmartRangeTimeSpan SmartRange
            {
                get
                {
                    return smartRange;
                }
            }
        }

        /// <summary>
        /// Publishes the whole array on creation and on every change; the proxy side replaces its
        /// copy each time.
        /// </summary>
        class ArrayInfo<T> : BaseListener, IMethodInfo
        {
            int classID;
            int methodID;
            IIxsalinMessageSender messageSender;
            IArray<T> array;

            public ArrayInfo(int classID, int methodID, IIxsalinMessageSender messageSender, IArray<T> array)
            {
                this.classID = classID;
                this.methodID = methodID;
                this.messageSender = messageSender;
                this.array = array;
                
                AddListen(array, Send, false);
                Send();
            }

            void Send()
            {
                Console.WriteLine("Sending Array {0} {1}", methodID, array.Count);
                var m = new IxsalinMessageArray<T>(classID, methodID, array);
                messageSender.Send(m);
            }

            /// <summary>
            /// Returns false, so a message for this method ends routing in ProcessMessage as
            /// unhandled.
            /// </summary>
            public bool Process(IIxsalinMessage message)
            {
                return false;
            }
        }

        class ActionInfo<T1, T2> : BaseListener, IMethodInfo
        {
            int methodID;
            Action<T1, T2> action;

            public ActionInfo(int methodID, Action<T1, T2> action)
            {
                this.methodID = methodID;
                this.action = action;
            }

            /// <summary>
            /// Decodes T1 then T2 and calls the action synchronously on the caller of
            /// ProcessMessage; an exception from the action propagates out of ProcessMessage.
            /// </summary>
            public bool Process(IIxsalinMessage message)
            {
                T2 t2;
                T1 t1 = IxsalinMessageHelper.MultiRead<T1, T2>(message, out t2);
                action(t1, t2);
                return true;
            }
        }

        /// <summary>
        /// The Process result decides whether routing stops; a false from a matched record is final
        /// here.
        /// </summary>
        interface IMethodInfo
        {
            bool Process(IIxsalinMessage message);
        }
    }
}
