/*
 * Forwards every IRangeValueControl call to a control it wraps, which can be swapped out, and
 * re-raises that control's Updated event as its own.
 */
namespace Ixsalin.Core
{
    public class RangeValueControlHolder : BaseSimpleUpdatable, IRangeValueControl
    {
        public RangeValueControlHolder(IRangeValueControl control)
        {
            SetControl(control);
        }

        /// <summary>
        /// Unsubscribes from the old control first, so its later updates no longer reach this
        /// holder's listeners. A null value becomes RangeValueControl.Empty, so the control is
        /// never null after construction. In the constructor the field is still null, so the
        /// unsubscribe is skipped. The final FireUpdated tells listeners to re-read from the new
        /// control.
        /// </summary>
        public void SetControl(IRangeValueControl value)
        {
            if (control != null)
            {
                control.Updated -= this.FireUpdated;
            }
            control = value;
            if (control == null)
            {
                control = RangeValueControl.Empty;
            }
            control.Updated += this.FireUpdated;
            FireUpdated();
        }

        #region IPropertySettable
        public void SetFrom(object toSet)
        {
            control.SetFrom(toSet);
        }
        #endregion

        #region IRangeValueControl 
        public void GoForward()
        {
            control.GoForward();
        }
        public void GoBack()
        {
            control.GoBack();
        }
        #endregion

        #region IRangeDetails
        public double Value
        {
            get
            {
                return control.Value;
            }
            set
            {
                control.Value = value;
            }
        }
        public bool CanGoForward
        {
            get { return control.CanGoForward; }
        }
        public bool CanGoBack
        {
            get { return control.CanGoBack; }
        }
        #endregion

        private IRangeValueControl control;
    }
}
