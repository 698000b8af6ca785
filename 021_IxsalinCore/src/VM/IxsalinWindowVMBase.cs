namespace Ixsalin.Core.VM
{
    public class IxsalinWindowVMBase : VMBaseCore, IIxsalinWindow
    {
        private SmartToggle showHideToggle = null;
        /// <summary>
        /// Initialize an instance of <see cref="Ixsalin.Core.VM.IxsalinWindowVMBase"/>.
        /// </summary>
        public IxsalinWindowVMBase( string name, ITimingHelper timing = null, bool isVisible = false, ISmartHandler<bool> canExecute = null )
            : base( timing )
        {
            showHideToggle = new SmartToggle(
                new SmartAction( ToggleAction, canExecute ), name,
                new SmartAction( ToggleAction, canExecute ), name );
            if( isVisible )
            {
                ShowHideToggle.DoOn();
            }
        }
        /// <summary>
        /// Set the visibility value.
        /// </summary>
        public void SetIsVisible( bool isVisible )
        {
            showHideToggle.SetIsOn( isVisible );
        }

        private void ToggleAction()
        {          
        }

        /// <summary>
        /// The toggle handler to notify the window visibility.
        /// </summary>
        public ISmartToggle ShowHideToggle
        {
            get
            {
                return showHideToggle;
            }
        }
    }
}
