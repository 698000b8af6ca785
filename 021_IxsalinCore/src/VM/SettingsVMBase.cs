using System.Collections.Generic;
using Ixsalin.Core.Control;
namespace Ixsalin.Core.VM
{
    public class SettingsVMBase : VMBaseCore
    {
        /// <summary>
        /// The settings editor.
        /// </summary>
        protected SettingsEditor settingsEditor;
        /// <summary>
        /// Initialize an instance of <see cref="Ixsalin.Core.VM.SettingsVMBase"/>.
        /// </summary>
        protected SettingsVMBase( object settings, bool autoGenerate = false, Dictionary<string, string> tooltips = null )
            : base( null )
        {
            settingsEditor = new SettingsEditor( settings, autoGenerate, tooltips );
        }
        /// <summary>
        /// Shutdown.
        /// </summary>
        public void Shutdown()
        {
            base.Shutdown();
            settingsEditor.Shutdown();
            DoShutdown();
        }
        /// <summary>
        /// Do not use it directly.
        /// Shutdown.
        /// </summary>
        protected virtual void DoShutdown()
        {
        }
        /// <summary>
        /// Get the settings editor.
        /// </summary>
        public SettingsEditor SettingsEditor
        {
            get
            {
                return settingsEditor;
            }
        }
    }
}
