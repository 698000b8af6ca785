/*
 * Wraps the column-repair app settings in an editor view model and makes the ZoomLevel range
 * control display its value.
 */
using Ixsalin.Core.VM;
using SysaRex.Model;

namespace SysaRex.VM
{
    public class ColumnRepairAppSettingsVM : SettingsVMBase
    {
        public ColumnRepairAppSettingsVM(IColumnRepairAppSettings settings)
            : base(settings, true, null)
        {
            settingsEditor.SetRangeControlDisplayType("ZoomLevel", Ixsalin.Core.Control.RangeControlValueDisplayType.Value);
        }
    }
}
