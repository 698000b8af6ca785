namespace Ixsalin.Image
{
    public interface IControllableCamera : ICamera
    {
        bool Connect();
        void Disconnect();

        void TakeImage(IExposureParams exposureSettings);

        void CancelImage();
    }
}
