/*
 * A settings editor item of type SmartRangeInt that carries an integer range together with edit
 * and visibility flags.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.Controls
{
	public class SettingsEditorSmartRangeIntValueItem : SettingsEditorSmartItemBase, ISettingsEditorSmartRangeIntValueItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SettingsEditorSmartRangeIntValueItem"/> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="title">The title.</param>
		/// <param name="range">The range.</param>
		/// <param name="canEdit">if set to <c>true</c> [can edit].</param>
		/// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        public SettingsEditorSmartRangeIntValueItem(string id, string title, ISmartRangeInt range, Boolean canEdit = true, Boolean isVisible = true)
            : base(id, SettingsEditorItemType.SmartRangeInt, title)
		{
			// These setters run after the base constructor's true defaults and replace them with
			// the caller's choices; Range has a private setter and is assigned only here.
			this.CanEdit = canEdit;
			this.IsVisible = isVisible;
			this.Range = range;
		}

        #region properties
		/// <summary>
		/// Gets the range.
		/// </summary>
		/// <value>The range.</value>
		public ISmartRangeInt Range { get; private set; }

		#endregion
	}
}
