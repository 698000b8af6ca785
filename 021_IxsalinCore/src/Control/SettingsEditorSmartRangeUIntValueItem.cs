using System;

namespace Ixsalin.Core.Control
{
    /// <summary>
    /// UInt value item
    /// </summary>
    public class SettingsEditorSmartRangeUIntValueItem : SettingsEditorSmartItemBase, ISettingsEditorSmartRangeUIntValueItem
    {
        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="id">A unique control identifier</param>
        /// <param name="title">A title for the control</param>
        /// <param name="range">A smart range set</param>
        /// <param name="canEdit">Can the user edit this control</param>
        /// <param name="isVisible">Is the control visible</param>
        public SettingsEditorSmartRangeUIntValueItem(string id, string title, ISmartRangeUInt range, bool canEdit = true, bool isVisible = true) :
            base(id, SettingsEditorItemType.SmartRangeUInt, title)
        {
            this.CanEdit = canEdit;
            this.IsVisible = isVisible;

            this.Range = range;
        }

        #region ISettingsEditorSmartRangeUIntValueItem

        /// <summary>
        /// Smart range
        /// </summary>
        public ISmartRangeUInt Range { get; private set; }
        #endregion
    }
}
