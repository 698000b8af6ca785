using System;

namespace Ixsalin.Core.Control
{
    /// <summary>
    /// Double value item
    /// </summary>
    public class SettingsEditorSmartRangeDoubleValueItem : SettingsEditorSmartItemBase, ISettingsEditorSmartRangeDoubleValueItem
    {
        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="id">A unique control identifier</param>
        /// <param name="title">A title for the control</param>
        /// <param name="range">A smart range set</param>
        /// <param name="canEdit">Can the user edit this control</param>
        /// <param name="isVisible">Is the control visible</param>
        public SettingsEditorSmartRangeDoubleValueItem(string id, string title, ISmartRangeDouble range, bool canEdit = true, bool isVisible = true) :
            base (id, SettingsEditorItemType.SmartRangeDouble, title)
        {
            this.CanEdit = canEdit;
            this.IsVisible = isVisible;

            this.Range = range;
        }

        #region ISettingsEditorSmartRangeDoubleValueItem

        /// <summary>
        /// Smart range
        /// </summary>
        public ISmartRangeDouble Range { get; private set; }
        #endregion
    }
}
