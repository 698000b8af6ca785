using System;

namespace Ixsalin.Core.Control
{
    /// <summary>
    /// Int value item
    /// </summary>
    public class SettingsEditorSmartRangeIntValueItem : SettingsEditorSmartItemBase, ISettingsEditorSmartRangeIntValueItem
    {
        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="id">A unique control identifier</param>
        /// <param name="title">A title for the control</param>
        /// <param name="range">A smart range set</param>
        /// <param name="canEdit">Can the user edit this control</param>
        /// <param name="isVisible">Is the control visible</param>
        public SettingsEditorSmartRangeIntValueItem(string id, string title, ISmartRangeInt range, bool canEdit = true, bool isVisible = true) :
            base(id, SettingsEditorItemType.SmartRangeInt, title)
        {
            this.CanEdit = canEdit;
            this.IsVisible = isVisible;

            this.Range = range;
        }

        #region ISettingsEditorSmartRangeIntValueItem

        /// <summary>
        /// Smart range
        /// </summary>
        public ISmartRangeInt Range { get; private set; }

        #endregion
    }
}
