/*
 * View model for a dialog with a fixed title. Its visibility is a single bool handler that starts
 * hidden; the Open and Close actions set it to true or false, and AddFireChange links that handler
 * to the IsVisible property.
 */
using System;

namespace Ixsalin.Core
{
    public class IxsalinDialogVM :
        VMBaseCore
    {
        SmartHandler<bool> isVisible;

        public IxsalinDialogVM(String title)
            :
        base(null)
        {
            Title = title;
            isVisible = new SmartHandler<bool>(false);

            Open = new SmartAction(() =>
            {
                isVisible.Value = true;
            });

            Close = new SmartAction(() =>
            {
                isVisible.Value = false;
            });
            
            AddFireChange(isVisible, () => IsVisible);
        }

        public String Title { get; private set; }
        public bool IsVisible { get { return isVisible.Value; } }

        public ISmartAction Open { get; private set; }
        public ISmartAction Close { get; private set; }
    }

}
