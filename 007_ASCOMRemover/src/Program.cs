/*
 * Removes two filter wheel driver registrations from the ASCOM profile. Main lists the registered
 * FilterWheel devices, matches each ProgID against two known names and calls Unregister for each
 * match. For one driver it also deletes its DLL from the shared ASCOM FilterWheel folder. Any
 * exception in Main is swallowed, so the program ends silently.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using ASCOM.Utilities;
using Ixsalin.Core;
using Microsoft.Win32;

namespace ASCOMRemover
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // The folder is computed once, before the loop, and is only used to delete the
                // second driver's DLL.
                string PathPlatformImpl = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "ASCOM", "FilterWheel");
                using (var profile = new Profile())
                {
                    // Each key is a device ProgID; devices matching neither name fall to default
                    // and are left untouched.
                    foreach (KeyValuePair kv in profile.RegisteredDevices("FilterWheel"))
                    {
                        switch (kv.Key)
                        {
                            case "ASCOM.Ixsalin.FilterWheel":
                                Unregister("ASCOM.Ixsalin.FilterWheel", "Ixsalin FilterWheel");
                                break;
                            case "ASCOM.SelmeZa.FilterWheel":
                                Unregister("ASCOM.SelmeZa.FilterWheel", "Ixsalin FilterWheel EFW2");
                                Ixsalin.Core.Tools.DeleteFile(Path.Combine(PathPlatformImpl, "ASCOM.SelmeZa.FilterWheel.dll"));
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception error)
            {

            }
        }

        private static void Unregister(string name, string description)
        {
            try
            {
                ASCOM.Helper.Profile profile = new ASCOM.Helper.Profile();
                // DeviceTypeV is set before Register and Unregister so both calls act on
                // FilterWheel entries.
                profile.DeviceTypeV = "FilterWheel";
                profile.Register(name, description);
                profile.Unregister(name);
                // Any failure while releasing the COM object is ignored, so it never reaches the
                // error output below.
                try { Marshal.ReleaseComObject(profile); } catch (Exception) { }
                profile = null;
            }
            catch (Exception e)
            {
                // The error is printed but not rethrown, so Main goes on with the remaining
                // devices.
                Console.WriteLine("Error!!");
                Console.WriteLine(e.ToString());
                Console.WriteLine(e.Message);
            }
        }
    }
}
