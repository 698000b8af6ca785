/*
 * Lists the five pages that can be passed to IValsaRexPageSelector.SetPage.
 */
namespace ValsaRex.VM
{
    public enum ValsaRexPage
    {
        Home,
        ScanNetwork,
        SelectConnection,
        SetupWifi,
        Connecting,
    }
}
