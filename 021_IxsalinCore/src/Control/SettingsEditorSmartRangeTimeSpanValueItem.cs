using System;

namespace Ixsalin.Core.Control
{
    /// <summary>
    /// TmeSpan value item
    /// </summary>
    public class SettingsEditorSmartRangeTimeSpanValueItem : SettingsEditorSmartItemBase, ISettingsEditorSmartRangeTimeSpanValueItem
    {
        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="id">A unique control identifier</param>
        /// <param name="title">A title for the control</param>
        /// <param name="range">>A smart range set</param>
        /// <param name="canEdit">Can the user edit this control</param>
        /// <param name="isVisible">Is the control visible</param>
        public SettingsEditorSmartRangeTimeSpanValueItem(string id, string title, ISmartRangeTimeSpan range, bool canEdit = true, bool isVisible = true) :
            base(id, SettingsEditorItemType.SmartRangeTimeSpan, title)
        {
            this.CanEdit = canEdit;
            this.IsVisible = isVisible;

            this.Range = range;
        }

        #region ISettingsEditorSmartRangeTimeSpanValueItem

        /// <summary>
        /// Smart range
        /// </summary>
        public ISmartRangeTimeSpan Range { get; private set; }

        #endregion
    }
}
