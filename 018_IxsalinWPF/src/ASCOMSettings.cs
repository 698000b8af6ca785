using Ixsalin.Core;

namespace Ixsalin.WPF
{
    /// <summary>
    /// What is kept of the ASCOM focuser and telescope between runs: the chosen driver IDs.
    /// </summary>
    public interface IASCOMFocuserSettings
    {
        ISetableSmartHandler<string> FocuserID { get; }
    }

    public interface IASCOMTelescopeSettings
    {
        ISetableSmartHandler<string> TelescopeID { get; }
    }
}
