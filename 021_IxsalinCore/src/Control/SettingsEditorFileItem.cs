/*
 * Settings item for a file: Value shows the file's short name and writes into the file's path
 * handler, while OpenDialog runs the file's edit action. The constructor subscribes
 * FireValueChanged to the path's Updated event and DoShutdown removes it, so a path change from
 * anywhere reaches this item until shutdown runs.
 */
namespace Ixsalin.Core.Control
{
    using System;
    using System.Windows.Input;
    using Ixsalin.Core;

    public class SettingsEditorFileItem : SettingsEditorItemBase, ISettingsEditorFileItem
    {
        private IIxsalinFile file;
        private SimpleCommand openDialog;

        public SettingsEditorFileItem(string id, string title, EventHandler valueChangedHandler, 
            IIxsalinFile file, bool canEdit, bool isVisible)
            : base(id, SettingsEditorItemType.File, title, valueChangedHandler)
        {
            this.file = file;
            this.CanEdit = canEdit;
            this.IsVisible = isVisible;
            this.openDialog = new SimpleCommand(this.OnOpenDialog, true);

            this.file.Path.Updated += this.FireValueChanged;
        }

        protected override void DoShutdown()
        {
            this.file.Path.Updated -= this.FireValueChanged;
        }

        private void OnOpenDialog()
        {
            this.file.Edit.Perform();
        }

        public string Value
        {
            get
            {
                // Reads GetShortFileName, not Path.Value, so a path written through the setter may
                // read back shortened.
                return this.file.GetShortFileName();
            }
            set
            {
                this.file.Path.Value = value;
            }
        }

        public ICommand OpenDialog
        {
            get
            {
                return this.openDialog;
            }
        }
    }
}
