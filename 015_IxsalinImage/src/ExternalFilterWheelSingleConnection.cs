/*
 * Follows the manager's list and always exposes its first filter wheel through a holder, switching
 * it on automatically. When the list empties, the holder is cleared. Because the holder object
 * never changes, callers can keep using ExternalFilterWheel across device changes.
 */
namespace Ixsalin.Image
{
  using Ixsalin.Core;

  public class ExternalFilterWheelSingleConnection : BaseListener, IExternalFilterWheelConnection
  {
    private FilterWheelHolder efw;
    private IExternalFilterWheelManager efwManager;

    public ExternalFilterWheelSingleConnection(IExternalFilterWheelManager efwManager)
    {
      this.efwManager = efwManager;
      this.efw = new FilterWheelHolder();

      this.AddListen(this.efwManager, this.OnAssertExternalFilterWheel);
    }

    private void OnAssertExternalFilterWheel()
    {
      if (this.efwManager.Count == 0)
      {
        this.efw.Clear();
        return;
      }

      // Only index 0 is used, and DoOn is repeated on every manager update, even if the same wheel
      // is still first.
      this.efw.Set(this.efwManager[0]);
      this.efw.Connection.ConnectToggle.DoOn();
    }

    #region IExternalFilterWheelConnection Members

    public IFilterWheel ExternalFilterWheel
    {
      get { return this.efw; }
    }

    #endregion
  }
}
