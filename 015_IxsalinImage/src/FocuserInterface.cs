/*
 * Provides helpers around IFocuser. Extension methods test the connection and move to a position.
 * FocuserEmpty is an inert focuser with a shared App instance. FocuserHolder is an IFocuser whose
 * members are holder objects that Set can point at another focuser's members or clear.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class IFocuserExtender 
    {
        public static bool IsConnected(this IFocuser focuser) { return focuser.Connection.IsConnected(); }

        public static void GoToPosition(this IFocuser focuser, int position) 
        {
            focuser.TargetPosition.Value.Value = position;
            focuser.SetPosition.Perform();
        }
    }

    /// <summary>
    /// Each member is an empty action or range, an always-false IsMoving, or a fresh handler;
    /// ToString gives "None".
    /// </summary>
    public class FocuserEmpty : IFocuser
    {
        /// <summary>
        /// One shared instance, created when the class is first used.
        /// </summary>
        public static IFocuser App { get { return FocuserEmpty.app; } }

        private static IFocuser app = new FocuserEmpty();

        public FocuserEmpty()
        {
            this.ChooseFocuser = SmartAction.Empty;
            this.Position = new SmartHandler<int>();
            this.TargetPosition = SmartRangeInt.Empty;
            this.SetPosition = SmartAction.Empty;
            this.IsMoving = SmartHandler.AlwaysFalse;
            this.FocuserID = new SmartHandler<string>(string.Empty);
        }

        public override string ToString()
        {
            return "None";
        }

        public IDeviceConnection Connection { get { return DeviceConnection.Empty; } }

        public ISmartAction ChooseFocuser { get; private set; }
       
        public ISmartHandler<int> Position { get; private set; }
       
        public ISmartRangeInt TargetPosition { get; private set; }
        
        public ISmartAction SetPosition { get; private set; }
        
        public ISmartHandler<bool> IsMoving { get; private set; }
        
        public ISetableSmartHandler<string> FocuserID { get; private set; }        
    }


    public class FocuserHolder : IFocuser
    {
        private SmartActionHolder chooseFocuser;
        private DeviceConnectionHolder deviceConnection;
        private SmartHandlerHolder<int> position;
        private SmartRangeIntHolder targetPosition;
        private SmartActionHolder setPosition;
        private SmartHandlerHolder<bool> isMoving;

        public FocuserHolder()
        {
            this.chooseFocuser = new SmartActionHolder(null);
            this.deviceConnection = new DeviceConnectionHolder();
            this.position = new SmartHandlerHolder<int>();
            this.targetPosition = new SmartRangeIntHolder();
            this.setPosition = new SmartActionHolder(null);
            this.isMoving = new SmartHandlerHolder<bool>();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the holders exist before Set binds them.
        /// </summary>
        public FocuserHolder(IFocuser focuser)
            :
            this()
        {
            this.Set(focuser);
        }

        public void Clear() 
        {
            this.Set(null);
        }

        public void Set(IFocuser focuser) 
        {
            // Null clears every holder, the same path Clear takes.
            if (focuser == null)
            {
                this.chooseFocuser.Clear();
                this.deviceConnection.Clear();
                this.position.Clear();
                this.targetPosition.Clear();
                this.setPosition.Clear();
                this.isMoving.Clear();
            }
            else 
            {
                // Each holder is rebound to the matching member of the new focuser, so the holder
                // objects themselves never change.
                this.chooseFocuser.SetAction(focuser.ChooseFocuser);
                this.deviceConnection.Set(focuser.Connection);
                this.position.SetHandler(focuser.Position);
                this.targetPosition.SetFrom(focuser.TargetPosition);
                this.setPosition.SetAction(focuser.SetPosition);
                this.isMoving.SetHandler(focuser.IsMoving);
            }
        }

        public ISmartAction ChooseFocuser { get { return this.chooseFocuser; } }

        public IDeviceConnection Connection { get { return this.deviceConnection; } }

        public ISmartHandler<int> Position { get { return this.position; } }

        public ISmartRangeInt TargetPosition { get { return this.targetPosition; } }

        public ISmartAction SetPosition { get { return this.setPosition; } }

        public ISmartHandler<bool> IsMoving { get { return this.isMoving; } }
    }
}
