/*
 * Presents the camera's cooling control as a settings object. Temp and SetPoint return the
 * control's own temperature and set-point handlers, so this class holds no values of its own.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;


namespace SysaRex.Model
{
    public interface ICoolerSettings : ISettings
    {
        ISmartHandler<double> Temp { get; }

        ISmartRangeInt SetPoint { get; }
    }

    public class CoolerSettings : SettingsBase<ICoolerSettings>, ICoolerSettings
    {
        private ICoolingControl cooling;

        public CoolerSettings(ICoolingControl cooling)
        {
            this.cooling = cooling;
        }

        public ISmartHandler<double> Temp
        {
            get { return cooling.Temperature; }
        }

        public ISmartRangeInt SetPoint
        {
            get { return cooling.SetPoint; }
        }
    }
}
