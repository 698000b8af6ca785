/*
 * Enum settings item backed by a settable smart handler of Enum, carrying the list of selectable
 * options given at construction; Options cannot be replaced afterwards.
 */
namespace Ixsalin.Core.Control
{
    using System;
    using Ixsalin.Core;

    public class SettingsEditorEnumHandlerItem : SettingsEditorItemHandlerBase<Enum>, ISettingsEditorSimpleEnumItem
    {
        public SettingsEditorEnumHandlerItem(string id, string title, ISetableSmartHandler<Enum> value, IArray<Enum> options)
            : base(id, SettingsEditorItemType.Enum, title, value)
        {
            this.Options = options;
        }

        public IArray<Enum> Options
        {
            get;
            private set;
        }
    }
}
