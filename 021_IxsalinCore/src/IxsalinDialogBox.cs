/*
 * Dialog shown through ShowDialog; its result enum defaults to OK, which is 0.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinDialogBox
    {
        IxsalinDialogBoxResult ShowDialog();
    }

    public enum IxsalinDialogBoxResult
    {
      OK,
      Cancel,
    }
}
