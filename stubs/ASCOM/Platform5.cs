// Stand-in for the ASCOM platform (not a rebuild): own minimal Platform 5 types used by the
// in-process filter-wheel drivers: the IFilterWheel interface and the helper Profile, which
// registers drivers in the same store as ASCOM.Utilities.Profile.
using System.Runtime.InteropServices;
using ASCOM.Utilities;

namespace ASCOM.Interface
{
    public interface IFilterWheel
    {
        bool Connected { get; set; }
        int[] FocusOffsets { get; }
        string[] Names { get; }
        short Position { get; set; }
        void SetupDialog();
    }
}

namespace ASCOM.Helper
{
    /// <summary>Driver registration; `new Profile()` creates a ProfileClass.</summary>
    [ComImport]
    [Guid("90FE9BEB-CFD7-4873-B8AE-F18D047703F1")]
    [CoClass(typeof(ProfileClass))]
    public interface Profile
    {
        string DeviceTypeV { get; set; }
        void Register(string driverId, string description);
        void Unregister(string driverId);
    }

    [ComVisible(true)]
    [Guid("EDEBAAF9-E097-4D30-AA5F-6A4B0F17DC6D")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ProfileClass : Profile
    {
        public ProfileClass()
        {
            DeviceTypeV = "Telescope";
        }

        public string DeviceTypeV { get; set; }

        public void Register(string driverId, string description)
        {
            ProfileStore.Register(DeviceTypeV, driverId, description);
        }

        public void Unregister(string driverId)
        {
            ProfileStore.Unregister(DeviceTypeV, driverId);
        }
    }
}
