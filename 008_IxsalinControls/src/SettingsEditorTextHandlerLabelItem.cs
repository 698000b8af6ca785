/*
 * Read-only text label for any value type T, shown through the label base, which turns the
 * handler's value into a string.
 */
namespace Ixsalin.Controls
{
    using Ixsalin.Core;

    public class SettingsEditorTextHandlerLabelItem<T> : SettingsEditorItemHandlerLabelBase<T>, ISettingsEditorTextItem
    {
        public SettingsEditorTextHandlerLabelItem(string id, string title, ISmartHandler<T> value)
            : base(id, SettingsEditorItemType.Text, title, value)
        {
        }
    }
}
