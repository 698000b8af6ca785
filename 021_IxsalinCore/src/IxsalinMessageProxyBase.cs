/*
 * Builds the client-side mirror of a remote object tree: each instance answers to one class ID and
 * keeps two tables, one mapping method IDs to records that decode incoming messages into local
 * smart values, and one of child proxies. Derived classes call the Add methods, normally while
 * being constructed, to register a method ID and get back the local handler, toggle, range or
 * array that incoming data will update. ProcessMessage routes a message by its header, either to a
 * matching class and method here or down through the children. Setable values, toggles and ranges
 * also hold the sender and turn local changes or commands into outgoing messages under the same
 * class and method IDs. Those records use an isUpdating flag so values that were just received are
 * not sent straight back.
 */
using System;
using System.Collections.Generic;

namespace Ixsalin.Core
{
    public class IxsalinMessageProxyBase : BaseListener
    {
        /// <summary>
        /// Class ID this proxy answers to; it is compared with message headers and stamped on every
        /// message its records send.
        /// </summary>
        int classID;
        IIxsalinMessageSender messageSender;
        /// <summary>
        /// Keyed by method ID; Dictionary.Add in the registration methods throws if the same method
        /// ID is registered twice on one proxy.
        /// </summary>
        Dictionary<int, IMethodInfo> methods;

        /// <summary>
        /// Child proxies keyed by their own class ID, searched when a message is not handled here.
        /// </summary>
        Dictionary<int, IxsalinMessageProxyBase> subClasses;

        protected IxsalinMessageProxyBase(int classID, IIxsalinMessageSender messageSender)
        {
            this.classID = classID;
            this.messageSender = messageSender;
            methods = new Dictionary<int, IMethodInfo>();
            subClasses = new Dictionary<int, IxsalinMessageProxyBase>();
        }

        /// <summary>
        /// Returns true when some proxy in this subtree consumed the message. The local record is
        /// tried only if the class ID matches, the method ID is registered and its Process returns
        /// true; otherwise every child is tried in dictionary order, depth first, and the first
        /// true ends the search. Example: a root with class 1 and a child with class 5, receiving
        /// class 5 method 3, skips its own table and finds method 3 in the child. A message nobody
        /// registered yields false.
        /// </summary>
        public bool ProcessMessage(IIxsalinMessage message)
        {
            var classID = message.Header.ClassID;
            IMethodInfo methodInfo;
            if (this.classID == classID && methods.TryGetValue(message.Header.MethodID, out methodInfo) && methodInfo.Process(message))
            {
                return true;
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
        /// Registers a child proxy under classID so ProcessMessage can reach it, passes it through
        /// AddChild and returns the same instance for assignment; a repeated classID throws from
        /// Dictionary.Add.
        /// </summary>
        protected T AddClass<T>(int classID, T t) where T : IxsalinMessageProxyBase
        {
            subClasses.Add(classID, AddChild(t));
            return t;
        }

        /// <summary>
        /// Read-only mirror: the returned handler is overwritten by each incoming value and has no
        /// listener, so local changes are never sent.
        /// </summary>
        protected ISmartHandler<T> AddSmartHandler<T>(int methodID)
        {
            var info = new SmartHandlerMethodInfo<T>(methodID);
            methods.Add(methodID, info);
            return info.Handler;
        }

        /// <summary>
        /// Decodes the payload as the concrete type T but exposes it through the wider type IT, for
        /// values whose wire form is a specific implementation of that type.
        /// </summary>
        protected ISmartHandler<IT> AddSmartHandler<IT, T>(int methodID) where T : IT
        {
            var info = new SmartHandlerMethodInfo<IT, T>(methodID);
            methods.Add(methodID, info);
            return info.Handler;
        }

        /// <summary>
        /// Two-way value: incoming messages set the handler, and local assignments are sent to the
        /// other side under this class and method ID.
        /// </summary>
        protected ISetableSmartHandler<T> AddSetableSmartHandler<T>(int methodID)
        {
            var info = new SetableSmartHandlerMethodInfo<T>(classID, methodID, messageSender);
            methods.Add(methodID, info);
            return info.Handler;
        }

        protected ISmartToggle AddSmartToggle(int methodID)
        {
            var info = new SmartToggleMethodInfo(classID, methodID, messageSender);
            methods.Add(methodID, info);
            return info.Toggle;
        }

        /// <summary>
        /// Returns the record itself, which implements the range interface directly; the float and
        /// double variants below work the same way.
        /// </summary>
        protected ISmartRangeInt AddSmartRangeInt(int methodID)
        {
            var info = new SmartRangeIntMethodInfo(classID, methodID, messageSender);
            methods.Add(methodID, info);
            return info;
        }

        protected ISmartRangeFloat AddSmartRangeFloat(int methodID)
        {
            var info = new SmartRangeFloatMethodInfo(classID, methodID, messageSender);
            methods.Add(methodID, info);
            return info;
        }

        protected ISmartRangeDouble AddSmartRangeDouble(int methodID)
        {
            var info = new SmartRangeDoubleMethodInfo(classID, methodID, messageSender);
            methods.Add(methodID, info);
            return info;
        }

        /// <summary>
        /// Unlike the other ranges, the limits, start value and step are given here and build a
        /// local linear range; incoming messages later replace min, max and value but keep this
        /// increment.
        /// </summary>
        protected ISmartRangeTimeSpan AddSmartRangeTimeSpan(int methodID, TimeSpan min, TimeSpan max, TimeSpan initValue, TimeSpan increment)
        {
            var info = new SmartRangeTimeSpanMethodInfo(classID, methodID, min, max, initValue, increment, messageSender);
            methods.Add(methodID, info);
            return info.SmartRange;
        }
        
        /// <summary>
        /// The returned array is replaced as a whole each time a message for methodID arrives.
        /// </summary>
        protected IArray<T> AddArray<T>(int methodID)
        {
            var info = new ArrayInfo<T>(methodID);
            methods.Add(methodID, info);
            return info.Array;
        }

        /// <summary>
        /// Sends two arguments under this proxy's class ID; the stub side decodes T1 then T2 in the
        /// same order for a method registered with AddAction.
        /// </summary>
        protected void SendMessage<T1, T2>(int methodID, T1 t1, T2 t2)
        {
            messageSender.Send(new IxsalinMessage<T1, T2>(classID, methodID, t1, t2));
        }

        /// <summary>
        /// Handles a message carrying one value of type T by reading it from the start of the
        /// payload into a handler owned here.
        /// </summary>
        class SmartHandlerMethodInfo<T> : IMethodInfo
        {
            int methodID;
            SmartHandler<T> handler;

            public SmartHandlerMethodInfo(int methodID)
            {
                this.methodID = methodID;
                this.handler = new SmartHandler<T>();
            }

            public bool Process(IIxsalinMessage message)
            {
                var index = 0;
                handler.Value = IxsalinMessageHelper.Read<T>(message, ref index);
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

        /// <summary>
        /// Keeps a local handler in step with the remote value in both directions.
        /// </summary>
        class SetableSmartHandlerMethodInfo<T> : BaseListener, IMethodInfo
        {
            int methodID;
            SmartHandler<T> handler;
          
            /// <summary>
            /// True only while Process is writing a received value, so the listener does not send
            /// that value back.
            /// </summary>
            bool isUpdating;

            public SetableSmartHandlerMethodInfo(int classID, int methodID, IIxsalinMessageSender messageSender)
            {
                this.methodID = methodID;
                this.handler = new SmartHandler<T>();

                // Every local change to the handler is sent as a one-value message; changes made
                // by Process are skipped through isUpdating.
                AddListen(handler, delegate(T m)
                {
                    if (isUpdating)
                    {
                        return;
                    }
                    messageSender.Send(new IxsalinMessage<T>(classID, methodID, m));
                }, false);
            }

            public bool Process(IIxsalinMessage message)
            {
                var index = 0;
                var value = IxsalinMessageHelper.Read<T>(message, ref index);
                // The flag is set before and cleared after the assignment, so any change
                // notification raised by it is ignored by the listener above.
                isUpdating = true;
                handler.Value = value;
                isUpdating = false;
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

        class SmartHandlerMethodInfo<IT, T> : IMethodInfo where T : IT
        {
            int methodID;
            SmartHandler<IT> handler;

            public SmartHandlerMethodInfo(int methodID)
            {
                this.methodID = methodID;
                this.handler = new SmartHandler<IT>();
            }

            public bool Process(IIxsalinMessage message)
            {
                var index = 0;
                handler.Value = IxsalinMessageHelper.Read<T>(message, ref index);
                return true;
            }

            public ISmartHandler<IT> Handler
            {
                get
                {
                    return handler;
                }
            }
        }

        /// <summary>
        /// Mirrors a remote toggle: state messages update the local ToggleProxy, whose actions send
        /// On or Off commands back.
        /// </summary>
        class SmartToggleMethodInfo : BaseListener, IMethodInfo
        {
            int classID;
            int methodID;
            IIxsalinMessageSender messageSender;
            ToggleProxy toggle;

            public SmartToggleMethodInfo(int classID, int methodID, IIxsalinMessageSender messageSender)
            {
                this.classID = classID;
                this.methodID = methodID;

                toggle = new ToggleProxy(classID, methodID, messageSender);
                this.messageSender = messageSender;
            }

            void SendCommand(SmartToggleCommandID command)
            {
                messageSender.Send(new IxsalinMessage<SmartToggleCommandID>(classID, methodID, command));
            }

            public bool Process(IIxsalinMessage message)
            {
                string text;
                bool canToggle;
                // Payload order is isOn, canToggle, text, matching what the stub side writes;
                // MultiRead returns the first value and fills the rest through the out parameters.
                bool isOn = IxsalinMessageHelper.MultiRead<bool, bool, string>(message, out canToggle, out text);
                System.Console.WriteLine("ProcessToggle: {0} {1} {2} {3}", message.Header.MethodID, isOn, canToggle, text);
                toggle.Set(isOn, canToggle, text);

                return true;
            }

            public ISmartToggle Toggle
            {
                get
                {
                    return toggle;
                }
            }

            /// <summary>
            /// Local ISmartToggle whose state is set only from received messages and whose actions
            /// send commands instead of changing that state themselves.
            /// </summary>
            class ToggleProxy : BaseSimpleUpdatable, ISmartToggle
            {
                int classID;
                int methodID;
                IIxsalinMessageSender messageSender;
                SmartHandler<bool> isOn;
                SmartHandler<string> text;
                SmartHandler<bool> canToggle;

                public ToggleProxy(int classID, int methodID, IIxsalinMessageSender messageSender)
                {
                    this.classID = classID;
                    this.methodID = methodID;
                    this.messageSender = messageSender;

                    // All three start as off, empty and not toggleable until the first state
                    // message arrives.
                    this.isOn = new SmartHandler<bool>(false);
                    this.text = new SmartHandler<string>(string.Empty);
                    this.canToggle = new SmartHandler<bool>(false);

                    // On and Off only send a command; isOn changes when the remote side reports
                    // its new state. Each action is built with the canToggle handler, which Set
                    // updates from received messages.
                    this.On = new SmartAction(delegate
                    {
                        SendCommand(SmartToggleCommandID.On);
                    }, canToggle);

                    this.Off = new SmartAction(delegate
                    {
                        SendCommand(SmartToggleCommandID.Off);
                    }, canToggle);

                    this.Toggle = new SmartAction(OnToggle, canToggle);
                }

                public void Set(bool isOn, bool canToggle, string text)
                {
                    this.isOn.Value = isOn;
                    this.text.Value = text;
                    this.canToggle.Value = canToggle;
                }

                /// <summary>
                /// Chooses from the last reported state which command to send, e.g. isOn true
                /// performs Off; no Toggle command is sent from here.
                /// </summary>
                void OnToggle()
                {
                    if (isOn.Value)
                    {
                        Off.Perform();
                    }
                    else
                    {
                        On.Perform();
                    }
                }

                void SendCommand(SmartToggleCommandID command)
                {
                    messageSender.Send(new IxsalinMessage<SmartToggleCommandID>(classID, methodID, command));
                }

                #region ISmartToggle members

                public Ixsalin.Core.ISmartHandler<bool> IsOn
                {
                    get
                    {
                        return isOn;
                    }
                }

                public Ixsalin.Core.ISmartAction On
                {
                    get;
                    private set;
                }

                public Ixsalin.Core.ISmartAction Off
                {
                    get;
                    private set;
                }

                public Ixsalin.Core.ISmartHandler<string> Text
                {
                    get 
                    { 
                        return text; 
                    }
                }

                public Ixsalin.Core.ISmartAction Toggle
                {
                    get;
                    private set;
                }
                #endregion
            }
        }

        /// <summary>
        /// Shared mirror for numeric ranges: incoming state sets value, previous value and the
        /// forward and back flags, while local edits and the GoForward and GoBack actions become
        /// command messages.
        /// </summary>
        class SmartRangeBaseMethodInfo<T> : BaseListener, ISmartRangeBase<T>, IMethodInfo
        {
            int classID;
            int methodID;
            IIxsalinMessageSender messageSender;
            SmartHandler<bool> canGoForward;
            SmartHandler<bool> canGoBack;
            SmartHandler<T> value;
            bool isUpdating;

            protected SmartRangeBaseMethodInfo(int classID, int methodID, IIxsalinMessageSender messageSender)
            {
                this.classID = classID;
                this.methodID = methodID;
                this.messageSender = messageSender;

                this.canGoForward = new SmartHandler<bool>(false);
                this.canGoBack = new SmartHandler<bool>(false);

                // Min and Max start as empty handlers; Process does not write them.
                Min = new SmartHandler<T>();
                Max = new SmartHandler<T>();
                value = new SmartHandler<T>(default(T));
                Prev = default(T);
              
                // Each action sends only a command ID; any resulting value arrives later in a
                // state message. Each is built with its matching canGo flag.
                GoForward = new SmartAction(delegate
                {
                    SendCommand(SmartRangeCommandID.Forward);
                }, canGoForward);

                GoBack = new SmartAction(delegate
                {
                    SendCommand(SmartRangeCommandID.Back);
                }, canGoBack);

                isUpdating = false;
                AddListen(value, OnValueChanged, false);
            }

            /// <summary>
            /// Sends a SetValue command followed by the new value, the form the stub side reads
            /// before assigning its range value; skipped while Process is applying received state.
            /// </summary>
            void OnValueChanged()
            {
                if (isUpdating)
                {
                    return;
                }
                messageSender.Send(new IxsalinMessage<SmartRangeCommandID, T>(classID, methodID, SmartRangeCommandID.SetValue, value.Value));
            }

            public bool Process(IIxsalinMessage message)
            {
                bool canGoForward;
                bool canGoBack;
                T prev;
                // Payload order is value, previous value, canGoForward, canGoBack, mirroring what
                // the stub range sends.
                T value = IxsalinMessageHelper.MultiRead<T, T, bool, bool>(message, out prev, out canGoForward, out canGoBack);
                // Everything is assigned inside the isUpdating window; the listener is only on
                // value, and that assignment is suppressed.
                isUpdating = true;

                this.canGoForward.Value = canGoForward;
                this.canGoBack.Value = canGoBack;
                this.Prev = prev;
                this.value.Value = value;

                isUpdating = false;
                return true;
            }

            void SendCommand(SmartRangeCommandID command)
            {
                messageSender.Send(new IxsalinMessage<SmartRangeCommandID>(classID, methodID, command));
            }

            public ISmartAction GoForward
            {
                get;
                private set;
            }

            public ISmartAction GoBack
            {
                get;
                private set;
            }

            public ISetableSmartHandler<T> Value
            {
                get
                {
                    return value;
                }
            }

            public T Prev
            {
                get;
                private set;
            }

            public ISmartHandler<T> Min
            {
                get;
                private set;
            }

            public ISmartHandler<T> Max
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Binds the generic range to int; the float and double classes below do the same for their
        /// types.
        /// </summary>
        class SmartRangeIntMethodInfo : SmartRangeBaseMethodInfo<int>, ISmartRangeInt
        {
            public SmartRangeIntMethodInfo(int classID, int methodID, IIxsalinMessageSender messageSender)
                : base(classID, methodID, messageSender)
            {
            }
        }

        class SmartRangeFloatMethodInfo : SmartRangeBaseMethodInfo<float>, ISmartRangeFloat
        {
            public SmartRangeFloatMethodInfo(int classID, int methodID, IIxsalinMessageSender messageSender)
                : base(classID, methodID, messageSender)
            {
            }
        }

        class SmartRangeDoubleMethodInfo : SmartRangeBaseMethodInfo<double>, ISmartRangeDouble
        {
            public SmartRangeDoubleMethodInfo(int classID, int methodID, IIxsalinMessageSender messageSender)
                : base(classID, methodID, messageSender)
            {
            }
        }

        /// <summary>
        /// TimeSpan range kept locally as a linear range; only its value is sent out, and received
        /// messages rebuild its limits.
        /// </summary>
        class SmartRangeTimeSpanMethodInfo : BaseListener, IMethodInfo
        {
            int classID;
            int methodID;
            SmartRangeTimeSpan smartRange;
            IIxsalinMessageSender messageSender;
            /// <summary>
            /// Step size from registration; it is not carried in messages, so SetLinear reuses it.
            /// </summary>
            TimeSpan increment;
            bool isUpdating;

            public SmartRangeTimeSpanMethodInfo(int classID, int methodID, TimeSpan min, TimeSpan max, TimeSpan initValue, TimeSpan increment, IIxsalinMessageSender messageSender)
            {
                this.classID = classID;
                this.methodID = methodID;
                this.smartRange = SmartRangeTimeSpan.CreateLinear(min, max, initValue, increment);
                this.messageSender = messageSender;
                this.increment = increment;

                this.isUpdating = false;
                // Local changes to the range value are sent as a single TimeSpan.
                AddListen(smartRange.Value, Send, false);
            }

            void Send()
            {
                if (isUpdating)
                {
                    return;
                }
                var message = new IxsalinMessage<TimeSpan>(classID, methodID, smartRange.Value.Value);
                messageSender.Send(message);
            }

            public bool Process(IIxsalinMessage message)
            {
                // isUpdating is raised before SetLinear so value changes it causes are not sent
                // back.
                isUpdating = true;
                TimeSpan max, value;
                // Payload order is min, max, value.
                var min = IxsalinMessageHelper.MultiRead<TimeSpan, TimeSpan, TimeSpan>(message, out max, out value);
                smartRange.SetLinear(min, max, value, increment);
                isUpdating = false;
                return true;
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
        /// Receives a whole array in one message and replaces the local contents.
        /// </summary>
        class ArrayInfo<T> : BaseListener, IMethodInfo
        {
            int methodID;
            SimpleArray<T> array;
            IxsalinMessageReader reader;

            public ArrayInfo(int methodID)
            {
                this.methodID = methodID;
                this.array = new SimpleArray<T>();
                reader = new IxsalinMessageReader();
            }

            public bool Process(IIxsalinMessage message)
            {
                reader.Set(message);
                // The leading count is read through the reader only for the log line.
                var count = reader.Read<int>();
                System.Console.WriteLine("ProcessArray {0} {1} {2}", message.Header.ClassID, message.Header.MethodID, count);
                var index = 0;
                // The array is decoded by ReadArray from offset 0 of the payload bytes,
                // independently of the reader position above.
                array.SetFrom(IxsalinMessageHelper.ReadArray<T>(message.Bytes, ref index), true);
                return true;
            }

            public IArray<T> Array
            {
                get
                {
                    return array;
                }
            }
        }

        /// <summary>
        /// Implemented by each registration record; Process returns whether the message was
        /// consumed, which ProcessMessage uses to stop or keep searching.
        /// </summary>
        interface IMethodInfo
        {
            bool Process(IIxsalinMessage message);
        }
    }
}
