namespace Ixsalin.Image
{
    public interface IControlableCamera : ICamera
    {
        bool Connect();
        void Disconnect();

        void TakeImage(IExposureParams exposureSettings);

        void CancelImage();
    }
}
