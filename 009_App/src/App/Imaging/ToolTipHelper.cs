/*
 * Adds an attached string property that gives any FrameworkElement a tooltip built around a
 * TextBlock, tracking one ToolTipEntry per element in a static dictionary. Setting text creates or
 * updates the entry, and clearing it detaches and removes the entry. The static ShowToolTips
 * switch pushes its value to every tracked entry.
 */
using System.Collections.Generic;

namespace App.Imaging
{
    using System.Windows;
	using System.Windows.Controls;

	public partial class ToolTipHelper : DependencyObject {
		public ToolTipHelper() {
		}

		/// <summary>
		/// The registration name comes from EncodedResources. With string.Empty as the default, an
		/// element without the property reports empty text, and WPF calls OnToolTipChanged only
		/// when the value actually changes.
		/// </summary>
		public static readonly DependencyProperty SetToolTipProperty = DependencyProperty.RegisterAttached(EncodedResources.sp(7116), typeof(string), typeof(ToolTipHelper), new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(OnToolTipChanged)));

		// Get and Set, mandatory for attached properties
		public static void SetSetToolTip(UIElement element, string value)
		{
			element.SetValue(SetToolTipProperty, value);
		}
		public static string GetSetToolTip(UIElement element)
		{
			return (string)element.GetValue(SetToolTipProperty);
		}

		private static bool showToolTips = true;
		/// <summary>
		/// The dictionary is static and keyed by element, so each element gets at most one entry,
		/// and the dictionary holds strong references to the elements it tracks.
		/// </summary>
		private static Dictionary<FrameworkElement, ToolTipEntry> toolTips = new Dictionary<FrameworkElement, ToolTipEntry>();

		// React to changes to the Set tooltip
		private static void OnToolTipChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var fwe = obj as FrameworkElement;
			// Elements that are not FrameworkElement are ignored, so setting the property on them
			// has no effect.
			if (fwe == null) {
				return;
			}
			var text = (string)args.NewValue;
			// Null and empty text both mean removal. If no entry exists there is nothing to undo.
			if (string.IsNullOrEmpty(text)) {
				ToolTipEntry entry;
				if (!toolTips.TryGetValue(fwe, out entry)) {
					return;
				}
				entry.Detach();
				// Removal also drops the static reference that would otherwise keep the element
				// reachable.
				toolTips.Remove(fwe);
				return;
			}
			ToolTipEntry t;
			if (!toolTips.TryGetValue(fwe, out t)) {
				// A new entry takes the current global switch, so an element registered while
				// tooltips are off starts hidden.
				t = new ToolTipEntry(fwe, text, ToolTipHelper.showToolTips);
				ToolTipHelper.toolTips.Add(fwe, t);
				return;
			}
			// An existing entry only has its text replaced, and its shown state stays as it was.
			t.Text = text;
		}
		private static void SetShowToolTips(bool value) {
			// Returns early on an unchanged value, so repeated sets do not walk every entry.
			if (showToolTips == value) {
				return;
			}
			showToolTips = value;
			foreach (ToolTipEntry entry in toolTips.Values) {
				entry.IsShown = showToolTips;
			}
		}

		public static bool ShowToolTips
		{
			get
			{
				return showToolTips;
			}
			set {
				SetShowToolTips(value);
			}
		}

		private partial class ToolTipEntry {
			FrameworkElement element;
			ToolTip toolTip;
			TextBlock textBlock;
			bool isShown;

			public ToolTipEntry(FrameworkElement element, string text, bool show) {
				this.element = element;
				// isShown is set to false first, so the SetShown call always starts from the same
				// state.
				isShown = false;
				toolTip = new ToolTip();
				textBlock = new TextBlock();
				textBlock.Text = text;
				toolTip.Content = textBlock;
				SetShown(show);
			}

			public bool IsShown {
				get {
					return isShown;
				}
				set {
					SetShown(value);
				}
			}

			public string Text {
				get {
					return textBlock.Text;
				}
				set {
					textBlock.Text = value;
				}
			}
		}
	}
}
