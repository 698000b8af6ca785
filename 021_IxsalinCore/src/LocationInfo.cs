/*
 * Fetches this machine's location over HTTP and parses it into a record of six strings. GetLocal
 * downloads a page from a register server and cuts out the block between the two marker constants.
 * It feeds each line to TabValueList, which turns lines of key, backslash and value into a
 * dictionary, and then reads the six fields from it by fixed key names. GetLocal returns either a
 * fully filled LocationInfo or null.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Ixsalin.Core
{
    public class LocationInfo : ILocationInfo
    {
        /// <summary>
        /// Only GetLocal calls this constructor, and every field it blanks is overwritten before
        /// the object is returned.
        /// </summary>
        private LocationInfo()
        {
            IP = String.Empty;
            CountryName = String.Empty;
            Region = String.Empty;
            City = String.Empty;
            Latitude = String.Empty;
            Longitude = String.Empty;
        }

        public LocationInfo(String ip, String countryName, String region, String city, String latitude, String longitude)
        {
            IP = ip;
            CountryName = countryName;
            Region = region;
            City = city;
            Latitude = latitude;
            Longitude = longitude;
        }

        public String IP { get; private set; }
        public String CountryName { get; private set; }
        public String Region { get; private set; }
        public String City { get; private set; }
        public String Latitude { get; private set; }
        public String Longitude { get; private set; }

        private const String DataStart = "DataStart";
        private const String DataEnd = "DataEnd";
        public static ILocationInfo GetLocal()
        {
            String text;
            using (WebClient client = new WebClient())
                text = client.DownloadString((Environment.GetEnvironmentVariable("IXSALIN_REGISTER_SERVER") ?? "http://register.example") + "/CameraRegister/Location.php");
            // Splitting on '\n' alone leaves any '\r' at the end of a line, and that character is
            // then kept in the stored value.
            String[] lines = Tools.GetStringBetween(text, DataStart, DataEnd, false).Split('\n');
            TabValueList valueList = new TabValueList();
            foreach (String line in lines)
                valueList.AddLine(line);
            LocationInfo info = new LocationInfo();
            String toSet;
            // Any one missing key makes the whole call return null instead of a partial record.
            if (!valueList.TryGetValue("IP", out toSet))
                return null;
            info.IP = toSet;
            if (!valueList.TryGetValue("CountryName", out toSet))
                return null;
            info.CountryName = toSet;
            if (!valueList.TryGetValue("Region", out toSet))
                return null;
            info.Region = toSet;
            if (!valueList.TryGetValue("City", out toSet))
                return null;
            info.City = toSet;
            if (!valueList.TryGetValue("Latitude", out toSet))
                return null;
            info.Latitude = toSet;
            if (!valueList.TryGetValue("Longitude", out toSet))
                return null;
            info.Longitude = toSet;
            return info;
        }
    }

    class TabValueList
    {
        private Dictionary<String, String> values;

        public TabValueList()
        {
            values = new Dictionary<String, String>();
        }

        /// <summary>
        /// A line is skipped unless it splits into exactly two parts, and the first character after
        /// the backslash is dropped, so "City", a backslash and " abc" give key "City" and value
        /// "abc". An empty value part makes Substring throw, and a repeated key makes
        /// Dictionary.Add throw.
        /// </summary>
        public void AddLine(String line)
        {
            String[] parts = line.Split('\\');
            if (parts.Length != 2)
                return;
            values.Add(parts[0], parts[1].Substring(1));
        }

        public Boolean TryGetValue(String id, out String value)
        {
            return values.TryGetValue(id, out value);
        }
    }
}
