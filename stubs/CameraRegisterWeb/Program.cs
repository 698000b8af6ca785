/*
 * Stand-in for the maker's two web endpoints that camera registration calls; neither can be had.
 * The service is pointed at it with the environment variable IXSALIN_REGISTER_SERVER
 * (e.g. http://127.0.0.1:8080), which 013's CameraRegisterApp and 021's LocationInfo put in front
 * of the paths they ask for:
 * - GET /CameraRegister/Location.php (LocationInfo.GetLocal) is answered with the text between
 *   "DataStart" and "DataEnd" that LocationInfo reads: one line a value, the key, a backslash and
 *   one character (which LocationInfo drops), then the value;
 * - GET /CameraRegister/index.php?FirstName=..&..&Date=.. (CameraRegisterApp.DoRegisterCameras),
 *   whose thirteen values are encrypted with the maker's public key and written in hex, so they are
 *   checked for being there and in hex only. It is answered with "CameraRegister - Success", or,
 *   when a value is missing or when the program was given a refusal text, with
 *   "CameraRegister - Failed <reason>" and a tab, the form CameraRegisterApp reads the reason from.
 * Usage: CameraRegisterWeb.exe <port> [refusal text]   (listens on 127.0.0.1 only)
 * It writes the path and query of each request it takes on a line of its own.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;

namespace CameraRegisterWeb
{
    static class Program
    {
        static readonly string[] Fields =
        {
            "FirstName", "LastName", "Email", "CameraName", "CameraSerial", "IP", "CountryName",
            "Region", "City", "Latitude", "Longitude", "SignUp", "Date"
        };

        const string Location = "DataStart\nIP\\t127.0.0.1\nCountryName\\tStand-in Country\nRegion\\tStand-in Region\n" +
            "City\\tStand-in City\nLatitude\\t51.5\nLongitude\\t-0.1\nDataEnd";

        static void Main(string[] args)
        {
            string refusal = args.Length > 1 ? args[1] : null;
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", args[0]));
            listener.Start();
            Console.WriteLine("listening http://127.0.0.1:{0}/", args[0]);
            while (true)
            {
                var context = listener.GetContext();
                var request = context.Request;
                Console.WriteLine(request.Url.PathAndQuery);

                string answer;
                int status = 200;
                if (request.Url.AbsolutePath == "/CameraRegister/Location.php")
                {
                    answer = Location;
                }
                else if (request.Url.AbsolutePath == "/CameraRegister/index.php")
                {
                    string missing = Fields.FirstOrDefault(f => !IsHex(request.QueryString[f]));
                    if (missing != null)
                        answer = "CameraRegister - Failed " + missing + " is missing\t";
                    else if (refusal != null)
                        answer = "CameraRegister - Failed " + refusal + "\t";
                    else
                        answer = "CameraRegister - Success";
                }
                else
                {
                    answer = "Not found";
                    status = 404;
                }

                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/plain";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static bool IsHex(string value)
        {
            return !string.IsNullOrEmpty(value) && value.Length % 2 == 0 && value.All(Uri.IsHexDigit);
        }
    }
}
