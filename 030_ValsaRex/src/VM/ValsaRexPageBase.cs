/*
 * Base for the wizard pages: it tracks whether this page is the current one and lets a page move
 * to another through the shared page selector.
 */
using ValsaRex.Core;
using Ixsalin.Core;
using Ixsalin.WPF;

namespace ValsaRex.VM
{
  public class ValsaRexPageBase : VMBase {
    protected IValsaRexApp app;
    bool isOnPage;

    IValsaRexPageSelector pageSelector;
    public ValsaRexPageBase(IValsaRexApp app, IValsaRexPageSelector pageSelector)
      : base(null)
    {
      this.app = app;
      this.pageSelector = pageSelector;
      this.isOnPage = false;
    }

    public void Load(object state)
    {
      // The flag is set before DoLoad runs, so an override already sees IsOnPage as true.
      this.isOnPage = true;
      DoLoad(state);
    }
    protected virtual void DoLoad(object state) { }

    public void Close()
    {
      this.isOnPage = false;
      DoClose();
    }
    protected virtual void DoClose()
    {
    }
    
    protected void GoToPage(ValsaRexPage page)
    {
      pageSelector.SetPage(page);
    }
    /// <summary>
    /// The state given here reaches the target page's DoLoad through SetPage.
    /// </summary>
    protected void GoToPage(ValsaRexPage page, object state)
    {
      pageSelector.SetPage(page, state);
    }

    protected bool IsOnPage { get { return isOnPage; } }
  }
}
