/*
 * Boolean settings item whose value lives in a settable smart handler, passed to the handler base
 * as Bool type.
 */
namespace Ixsalin.Controls
{
    using Ixsalin.Core;

    public class SettingsEditorBoolHandlerItem : SettingsEditorItemHandlerBase<bool>, ISettingsEditorBoolItem
    {
        public SettingsEditorBoolHandlerItem(string id, string title, ISetableSmartHandler<bool> value)
            : base(id, SettingsEditorItemType.Bool, title, value)
        {
        }
    }
}
