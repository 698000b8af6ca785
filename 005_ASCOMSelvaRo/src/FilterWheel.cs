using System;
using System.Runtime.InteropServices;
using ASCOM;
using ASCOM.Interface;
using ASCOM.Helper;

namespace ASCOM.SelvaRo
{
    /// <summary>
    /// The C# Class for wrapping the DLL in ASCOM, note that the wrapper is terminally constrained and shouldn't need additional alteration.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("A3E09AC8-A743-4a26-9F34-320A0E2BC54D")]
    public class FilterWheel : Ixsalin.Efw.Driver.FilterWheelBase, IFilterWheel
    {
        // Our driver identifier

        /// <summary>
        /// Driver identifier string
        /// </summary>
        private static string s_csDriverID = "ASCOM.SelvaRo.FilterWheel";
        /// <summary>
        /// Driver description that displays in the ASCOM Chooser.
        /// </summary>
        private static string s_csDriverDescription = "SelvaRo Driver";

        /// <summary>
        /// Default constructor with no functionality attached
        /// </summary>
        public FilterWheel()
        {
        }

       

        /// <summary>
        /// Handles the connection state.
        /// </summary>
        public new bool Connected
        {
            set
            {
                try
                {
                    base.Connected = value;
                }
                catch
                {
                    throw new Exception("Unable to communicate with Ixsalin filter wheel: is it installed, connected and switched on?");
                }
            }

            get
            {
                return base.Connected;
            }
        }

        /// <summary>
        /// Handles the position.
        /// </summary>
        public new short Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                try
                {
                    base.Position = value;
                } 
                catch
                {
                    throw new Exception("Position " + value.ToString() + " Must be between 0 and the number of filters-1");
                }      
            }
        }

        // Register/Unregister ASCOM

        /// <summary>
        /// Handles the registration with ASCOM.
        /// </summary>
        /// <param name="bRegister">Switches between registration and unregistration.</param>
        private static void RegUnregASCOM(bool bRegister)
        {
            try
            {
                Profile P = new Profile();

                P.DeviceTypeV = "FilterWheel";

                if (bRegister)
                    P.Register(s_csDriverID, s_csDriverDescription);
                else
                    P.Unregister(s_csDriverID);

                try { Marshal.ReleaseComObject(P); }
                catch (Exception) { }
                P = null;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error!!");
                System.Console.WriteLine(e.ToString());
                System.Console.WriteLine(e.Message);
                throw;
            }
            return;
        }

        #region ASCOM Registration
        // This function registers the driver with the ASCOM Chooser and
        // is called automatically whenever this class is registered for COM Interop.
        // Do NOT edit or remove this registration code or there is a risk that ASCOM will
        // not work! It is best to ignore this region - it is simply a way to register
        // the class for COM Interop with ASCOM.

        /// <summary>
        /// Activates the ASCOM Registration
        /// </summary>
        /// <param name="t">The type to register</param>
        [ComRegisterFunction]
        public static void RegisterASCOM(Type t)
        {
            RegUnregASCOM(true);
        }

        /// <summary>
        /// Activates the ASCOM unregistration.
        /// </summary>
        /// <param name="t">The type to unregister</param>
        [ComUnregisterFunction]
        public static void UnregisterASCOM(Type t)
        {
            RegUnregASCOM(false);
        }
        void IFilterWheel.SetupDialog()
        {
            base.SetupDialog();
        }
        int[] IFilterWheel.FocusOffsets
        {
            get { return base.FocusOffsets; }
        }

        string[] IFilterWheel.Names
        {
            get { return base.Names; }
        }
        #endregion
    }
}
