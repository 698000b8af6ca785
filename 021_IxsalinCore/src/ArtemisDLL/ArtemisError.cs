namespace Ixsalin.Core
{
    /// <summary>
    /// Result of a call into the camera SDK; the native functions return these as int.
    /// </summary>
    public enum ArtemisError
    {
        OK = 0,
        InvalidParameters = 1,
        NotConnected = 2,
        NotImplemented = 3,
        NoCamera = 4,
        OperationFailed = 5,
    }
}
