/*
 * Text settings item whose string value lives in a settable smart handler, passed to the handler
 * base as Text type.
 */
namespace Ixsalin.Controls
{
    using Ixsalin.Core;

    public class SettingsEditorTextHandlerItem : SettingsEditorItemHandlerBase<string>, ISettingsEditorTextItem
    {
        public SettingsEditorTextHandlerItem(string id, string title, ISetableSmartHandler<string> value)
            : base(id, SettingsEditorItemType.Text, title, value)
        {
        }
    }
}
