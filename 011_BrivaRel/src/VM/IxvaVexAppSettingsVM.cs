/*
 * Wraps the app settings in the shared settings base view model and adds one flag that is always
 * false.
 */
using Ixsalin.Core.VM;
using BrivaRel.Model;

namespace BrivaRel.VM
{
public class IxvaVexAppSettingsVM : SettingsVMBase
{
    public IxvaVexAppSettingsVM(IIxvaVexAppSettings settings)
        : base(settings, true)
    {
    }

    //since this is a demo app, we never want a user to see that they can hide the stats page
    public bool ShowShowStats
    {
        get { return false; }
    }
}
}
