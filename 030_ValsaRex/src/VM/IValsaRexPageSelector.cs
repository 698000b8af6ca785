/*
 * Declares page switching by ValsaRexPage, with an optional state object that defaults to null.
 */
namespace ValsaRex.VM
{
    public interface IValsaRexPageSelector
    {
        void SetPage(ValsaRexPage page, object state = null);
    }
}
