// Stand-in for the ASCOM platform (not a rebuild): own minimal profile store shared by
// ASCOM.Utilities.Profile and ASCOM.Helper.Profile. Everything lives in one XML file,
// $ASCOM_PROFILE_DIR/Profile.xml (default: <ApplicationData>/ASCOM-Stub/Profile.xml):
//   <Profile><Driver Type="Camera" Id="ASCOM.X.Camera" Registered="true">
//     <Value SubKey="" Name="">description</Value> ... </Driver></Profile>
// Names, ids and sub-keys compare without case, as registry keys do.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ASCOM.Utilities
{
    internal static class ProfileStore
    {
        static readonly object sync = new object();

        internal static string FilePath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("ASCOM_PROFILE_DIR");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ASCOM-Stub");
                }
                return Path.Combine(folder, "Profile.xml");
            }
        }

        /// <summary>The stored value, or null when there is none.</summary>
        internal static string GetValue(string deviceType, string driverId, string name, string subKey)
        {
            lock (sync)
            {
                XElement value = FindValue(FindDriver(Load(), deviceType, driverId), name, subKey);
                return value == null ? null : value.Value;
            }
        }

        internal static void WriteValue(string deviceType, string driverId, string name, string value, string subKey)
        {
            lock (sync)
            {
                XDocument doc = Load();
                SetValue(GetDriver(doc, deviceType, driverId), name, value, subKey);
                Save(doc);
            }
        }

        /// <summary>Registers a driver; its description becomes the driver's default value.</summary>
        internal static void Register(string deviceType, string driverId, string description)
        {
            lock (sync)
            {
                XDocument doc = Load();
                XElement driver = GetDriver(doc, deviceType, driverId);
                driver.SetAttributeValue("Registered", "true");
                SetValue(driver, "", description, "");
                Save(doc);
            }
        }

        /// <summary>Removes a driver with all its values.</summary>
        internal static void Unregister(string deviceType, string driverId)
        {
            lock (sync)
            {
                XDocument doc = Load();
                XElement driver = FindDriver(doc, deviceType, driverId);
                if (driver == null) return;
                driver.Remove();
                Save(doc);
            }
        }

        /// <summary>KeyValuePairs of the ProgIds of the registered drivers of one type.</summary>
        internal static ArrayList RegisteredDevices(string deviceType)
        {
            lock (sync)
            {
                var list = new ArrayList();
                foreach (XElement driver in Load().Root.Elements("Driver"))
                {
                    if (!Same((string)driver.Attribute("Type"), deviceType) || (string)driver.Attribute("Registered") != "true") continue;
                    list.Add(new KeyValuePair((string)driver.Attribute("Id")));
                }
                return list;
            }
        }

        static XDocument Load()
        {
            string path = FilePath;
            return File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("Profile"));
        }

        static void Save(XDocument doc)
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            doc.Save(path);
        }

        static XElement FindDriver(XDocument doc, string deviceType, string driverId)
        {
            return doc.Root.Elements("Driver").FirstOrDefault(d =>
                Same((string)d.Attribute("Type"), deviceType) && Same((string)d.Attribute("Id"), driverId));
        }

        static XElement GetDriver(XDocument doc, string deviceType, string driverId)
        {
            XElement driver = FindDriver(doc, deviceType, driverId);
            if (driver == null)
            {
                driver = new XElement("Driver", new XAttribute("Type", deviceType ?? ""), new XAttribute("Id", driverId ?? ""));
                doc.Root.Add(driver);
            }
            return driver;
        }

        static XElement FindValue(XElement driver, string name, string subKey)
        {
            if (driver == null) return null;
            return driver.Elements("Value").FirstOrDefault(v =>
                Same((string)v.Attribute("SubKey"), subKey) && Same((string)v.Attribute("Name"), name));
        }

        static void SetValue(XElement driver, string name, string value, string subKey)
        {
            XElement element = FindValue(driver, name, subKey);
            if (element == null)
            {
                element = new XElement("Value", new XAttribute("SubKey", subKey ?? ""), new XAttribute("Name", name ?? ""));
                driver.Add(element);
            }
            element.Value = value ?? "";
        }

        static bool Same(string a, string b)
        {
            return string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);
        }
    }
}
