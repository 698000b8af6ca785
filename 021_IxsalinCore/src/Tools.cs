using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixsalin.Core
{
    /// <summary>
    /// General helpers of the suite: raising events and running callbacks without letting a
    /// subscriber's exception escape, updating fields with change notification, reflection and
    /// text helpers, and the application's folders and files.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Set to a folder to keep every application folder (data, local data, documents) under it
        /// instead of the user's profile, e.g. so that tests write into a temporary folder.
        /// </summary>
        public const string DataDirVariable = "IXSALIN_DATA_DIR";

        private static readonly Regex EmailRegex = new Regex(
            @"^[^@\s]+@[^@\s]+\.[^@\s.]{2,}$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly string[] DateTimeFormats =
        {
            "o",
            "s",
            "yyyy-MM-dd HH:mm:ss.FFFFFFF",
            "yyyy-MM-dd_HH-mm-ss-fff",
            "yyyy-MM-dd_HH-mm-ss",
            "yyyy-MM-dd",
        };

        /// <summary>
        /// The company whose folders the application uses (set by the application at start up).
        /// </summary>
        public static Company Company { get; set; } = Company.Ixsalin;

        #region Events and actions

        /// <summary>
        /// Calls every subscriber of the handler; does nothing when it is null. A subscriber that
        /// throws is reported and the others are still called.
        /// </summary>
        public static void FireHandler(this SimpleHandler handler)
        {
            if (handler == null)
            {
                return;
            }

            foreach (SimpleHandler h in handler.GetInvocationList())
            {
                try
                {
                    h();
                }
                catch (Exception e)
                {
                    CrashReporter.WriteException("Tools-FireHandler", e);
                }
            }
        }

        public static void FireHandler<T>(SimpleHandler<T> handler, T t)
        {
            if (handler == null)
            {
                return;
            }

            foreach (SimpleHandler<T> h in handler.GetInvocationList())
            {
                try
                {
                    h(t);
                }
                catch (Exception e)
                {
                    CrashReporter.WriteException("Tools-FireHandler", e);
                }
            }
        }

        public static void FireHandler<T1, T2>(SimpleHandler<T1, T2> handler, T1 t1, T2 t2)
        {
            if (handler == null)
            {
                return;
            }

            foreach (SimpleHandler<T1, T2> h in handler.GetInvocationList())
            {
                try
                {
                    h(t1, t2);
                }
                catch (Exception e)
                {
                    CrashReporter.WriteException("Tools-FireHandler", e);
                }
            }
        }

        /// <summary>
        /// Calls every subscriber with the sender and empty event arguments.
        /// </summary>
        public static void FireHandler(EventHandler handler, object sender)
        {
            if (handler == null)
            {
                return;
            }

            foreach (EventHandler h in handler.GetInvocationList())
            {
                try
                {
                    h(sender, EventArgs.Empty);
                }
                catch (Exception e)
                {
                    CrashReporter.WriteException("Tools-FireHandler", e);
                }
            }
        }

        /// <summary>
        /// Runs the action when it is not null; an exception from it is reported, not thrown.
        /// </summary>
        public static void PerformAction(Action action)
        {
            if (action == null)
            {
                return;
            }

            try
            {
                action();
            }
            catch (Exception e)
            {
                CrashReporter.WriteException("Tools-PerformAction", e);
            }
        }

        public static void PerformAction<T>(Action<T> action, T t)
        {
            if (action == null)
            {
                return;
            }

            try
            {
                action(t);
            }
            catch (Exception e)
            {
                CrashReporter.WriteException("Tools-PerformAction", e);
            }
        }

        public static void PerformAction<T1, T2>(Action<T1, T2> action, T1 t1, T2 t2)
        {
            if (action == null)
            {
                return;
            }

            try
            {
                action(t1, t2);
            }
            catch (Exception e)
            {
                CrashReporter.WriteException("Tools-PerformAction", e);
            }
        }

        #endregion

        #region Updating values

        /// <summary>
        /// Null-safe equality.
        /// </summary>
        public static bool AreTheSame<T>(T one, T two)
        {
            return EqualityComparer<T>.Default.Equals(one, two);
        }

        /// <summary>
        /// Stores the value and fires the handler when it differs from the current one.
        /// </summary>
        /// <returns>true when the value changed</returns>
        public static bool UpdateStruct<T>(ref this T current, T value, SimpleHandler handler)
            where T : struct
        {
            if (current.Equals(value))
            {
                return false;
            }

            current = value;
            FireHandler(handler);
            return true;
        }

        public static bool UpdateStruct<T>(ref T current, T value, EventHandler handler, object sender)
            where T : struct
        {
            if (current.Equals(value))
            {
                return false;
            }

            current = value;
            FireHandler(handler, sender);
            return true;
        }

        public static bool UpdateString(ref string current, string value, SimpleHandler handler)
        {
            if (string.Equals(current, value, StringComparison.Ordinal))
            {
                return false;
            }

            current = value;
            FireHandler(handler);
            return true;
        }

        public static bool Update<T>(ref T current, T value, SimpleHandler handler)
        {
            if (AreTheSame(current, value))
            {
                return false;
            }

            current = value;
            FireHandler(handler);
            return true;
        }

        public static void SwapClasses<T>(ref T one, ref T two)
        {
            T temp = one;
            one = two;
            two = temp;
        }

        /// <summary>
        /// Moves the handler from the sub item of the current owner to that of the new owner, and
        /// stores the new owner in current. When fireNow is set the handler is called at once so it
        /// sees the new sub item's value.
        /// </summary>
        /// <returns>true when the owner changed</returns>
        public static bool SwapSubHandlers<T>(ref T current, T value, Func<T, ISimpleUpdatable> getSub, SimpleHandler handler, bool fireNow)
            where T : class
        {
            if (ReferenceEquals(current, value))
            {
                return false;
            }

            if (current != null)
            {
                var oldSub = getSub(current);
                if (oldSub != null)
                {
                    oldSub.Updated -= handler;
                }
            }

            current = value;

            if (current != null)
            {
                var newSub = getSub(current);
                if (newSub != null)
                {
                    newSub.Updated += handler;
                }
            }

            if (fireNow)
            {
                FireHandler(handler);
            }

            return true;
        }

        #endregion

        #region Reflection

        /// <summary>
        /// The name of the property (or field) in an expression such as () => this.Exposure.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            return GetMemberName(expression);
        }

        /// <summary>
        /// The name of the property in an expression such as (Settings s) => s.Exposure.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T, object>> expression)
        {
            return GetMemberName(expression);
        }

        private static string GetMemberName(LambdaExpression expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            Expression body = expression.Body;
            while (body is UnaryExpression unary &&
                (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked || unary.NodeType == ExpressionType.TypeAs))
            {
                body = unary.Operand;
            }

            if (body is MemberExpression member)
            {
                return member.Member.Name;
            }

            if (body is MethodCallExpression call)
            {
                return call.Method.Name;
            }

            throw new ArgumentException(string.Format("'{0}' does not name a property", expression), "expression");
        }

        public static bool TypeImplementsInterface<T>(Type type)
        {
            return type != null && typeof(T).IsAssignableFrom(type);
        }

        /// <summary>
        /// The index'th type argument of the type, or of the nearest generic base class or generic
        /// interface when the type itself is not generic; null when there is none.
        /// </summary>
        public static Type GetGenericArgument(Type type, int index)
        {
            if (type == null || index < 0)
            {
                return null;
            }

            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType)
                {
                    var arguments = t.GetGenericArguments();
                    return index < arguments.Length ? arguments[index] : null;
                }
            }

            foreach (var i in type.GetInterfaces())
            {
                if (i.IsGenericType)
                {
                    var arguments = i.GetGenericArguments();
                    if (index < arguments.Length)
                    {
                        return arguments[index];
                    }
                }
            }

            return null;
        }

        #endregion

        #region Text

        /// <summary>
        /// A private field name for a property: Exposure -> _exposure.
        /// </summary>
        public static string MakeFieldName(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return "_";
            }

            return "_" + char.ToLowerInvariant(propertyName[0]) + propertyName.Substring(1);
        }

        /// <summary>
        /// Joins the words of a title into one name, each word starting upper case:
        /// "country_name" or "country name" -> CountryName. Null gives an empty string.
        /// </summary>
        public static string MakeCamelCase(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var result = new StringBuilder(text.Length);
            bool startWord = true;
            foreach (char c in text)
            {
                if (char.IsWhiteSpace(c) || c == '_' || c == '-')
                {
                    startWord = true;
                    continue;
                }

                result.Append(startWord ? char.ToUpperInvariant(c) : c);
                startWord = false;
            }

            return result.ToString();
        }

        /// <summary>
        /// Splits a camel case name into words: ExposureTime -> Exposure Time, HDRMode -> HDR Mode.
        /// Text without such names (numbers, dates, sentences) is returned unchanged.
        /// </summary>
        public static string RemoveCamelCase(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text ?? string.Empty;
            }

            var result = new StringBuilder(text.Length + 8);
            result.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                char c = text[i];
                char previous = text[i - 1];
                if (char.IsUpper(c))
                {
                    bool afterLower = char.IsLower(previous);
                    bool endOfAcronym = char.IsUpper(previous) && i + 1 < text.Length && char.IsLower(text[i + 1]);
                    if (afterLower || endOfAcronym)
                    {
                        result.Append(' ');
                    }
                }

                result.Append(c);
            }

            return result.ToString();
        }

        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }

            return EmailRegex.IsMatch(email.Trim());
        }

        /// <summary>
        /// The text between the first start marker and the end marker after it, with the markers
        /// when includeMarkers is set; empty when either marker is missing.
        /// </summary>
        public static string GetStringBetween(string text, string start, string end, bool includeMarkers)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end))
            {
                return string.Empty;
            }

            int startIndex = text.IndexOf(start, StringComparison.Ordinal);
            if (startIndex < 0)
            {
                return string.Empty;
            }

            int contentIndex = startIndex + start.Length;
            int endIndex = text.IndexOf(end, contentIndex, StringComparison.Ordinal);
            if (endIndex < 0)
            {
                return string.Empty;
            }

            return includeMarkers
                ? text.Substring(startIndex, endIndex + end.Length - startIndex)
                : text.Substring(contentIndex, endIndex - contentIndex);
        }

        /// <summary>
        /// UTF-8 bytes of the text (the inverse of BytesToString).
        /// </summary>
        public static byte[] StringToBytes(string text)
        {
            return Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        public static string BytesToString(byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }

            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Two upper case hex digits a byte: {0x0A, 0xFF} -> "0AFF".
        /// </summary>
        public static string BytesToHexString(byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }

            var result = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                result.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }

            return result.ToString();
        }

        /// <summary>
        /// The bytes of a hex string, either case; spaces, dashes and colons between bytes and a
        /// leading 0x are ignored.
        /// </summary>
        public static byte[] HexStringToBytes(string hex)
        {
            if (string.IsNullOrEmpty(hex))
            {
                return new byte[0];
            }

            hex = hex.Trim();
            if (hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                hex = hex.Substring(2);
            }

            var digits = new StringBuilder(hex.Length);
            foreach (char c in hex)
            {
                if (char.IsWhiteSpace(c) || c == '-' || c == ':')
                {
                    continue;
                }

                if (HexValue(c) < 0)
                {
                    throw new FormatException(string.Format("'{0}' is not a hex digit", c));
                }

                digits.Append(c);
            }

            if (digits.Length % 2 != 0)
            {
                throw new FormatException("A hex string needs two digits a byte");
            }

            var bytes = new byte[digits.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)((HexValue(digits[2 * i]) << 4) | HexValue(digits[2 * i + 1]));
            }

            return bytes;
        }

        private static int HexValue(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }

        #endregion

        #region Dates and versions

        /// <summary>
        /// A sortable time stamp usable in file names: 2024-03-01_21-05-09-123.
        /// </summary>
        public static string GetDateTimeStringForFile(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd_HH-mm-ss-fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a date and time written by DateTime.ToString (in this or the invariant culture),
        /// in ISO 8601, or by GetDateTimeStringForFile.
        /// </summary>
        public static bool TryParseDateTime(string text, out DateTime value)
        {
            value = DateTime.MinValue;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            text = text.Trim().Trim('"', '\'');

            return DateTime.TryParseExact(text, DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        /// <summary>
        /// The entry application's name and version, e.g. "Dusk v1.2.3".
        /// </summary>
        public static string GetApplicationVersionDescription()
        {
            return GetApplicationVersionDescription(GetApplicationName());
        }

        /// <summary>
        /// The given name with the entry application's version, e.g. "Infinity v1.2.3".
        /// </summary>
        public static string GetApplicationVersionDescription(string name)
        {
            var version = GetApplicationAssembly().GetName().Version ?? new Version(0, 0);
            string text = version.Revision > 0
                ? version.ToString(4)
                : version.ToString(version.Build >= 0 ? 3 : 2);

            return string.IsNullOrEmpty(name) ? "v" + text : string.Format("{0} v{1}", name, text);
        }

        private static Assembly GetApplicationAssembly()
        {
            return Assembly.GetEntryAssembly() ?? typeof(Tools).Assembly;
        }

        private static string GetApplicationName()
        {
            var assembly = GetApplicationAssembly();
            var product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            if (product != null && !string.IsNullOrWhiteSpace(product.Product))
            {
                return product.Product;
            }

            return assembly.GetName().Name;
        }

        #endregion

        #region Application folders

        /// <summary>
        /// The application's data folder: [roaming application data]/[company]/[appName].
        /// </summary>
        public static string GetDataDir(string appName, bool create = true)
        {
            return GetAppDir(Environment.SpecialFolder.ApplicationData, appName, create);
        }

        /// <summary>
        /// The application's folder in the user's documents: [documents]/[company]/[appName].
        /// </summary>
        public static string GetUserDir(string appName, bool create = true)
        {
            return GetAppDir(Environment.SpecialFolder.MyDocuments, appName, create);
        }

        /// <summary>
        /// The application's folder in the machine's local (non-roaming) application data.
        /// </summary>
        public static string GetLocalAppDataDir(string appName, bool create = true)
        {
            return GetAppDir(Environment.SpecialFolder.LocalApplicationData, appName, create);
        }

        /// <summary>
        /// Where CrashReporter writes the application's error reports.
        /// </summary>
        public static string GetErrorDir(string appName)
        {
            return Path.Combine(GetDataDir(appName, false), "Errors");
        }

        /// <summary>
        /// Where DebugReporter writes the application's debug log.
        /// </summary>
        public static string GetDebugDir(string appName)
        {
            return Path.Combine(GetDataDir(appName, false), "Debug");
        }

        private static string GetAppDir(Environment.SpecialFolder folder, string appName, bool create)
        {
            string dir = GetRootDir(folder);

            if (Company != Company.None)
            {
                dir = Path.Combine(dir, Company.ToString());
            }

            if (!string.IsNullOrEmpty(appName))
            {
                dir = Path.Combine(dir, NormaliseSeparators(appName));
            }

            if (create)
            {
                CreateDirectory(dir, false);
            }

            return dir;
        }

        /// <summary>
        /// The root of one kind of application folder; the only place that reads IXSALIN_DATA_DIR.
        /// </summary>
        private static string GetRootDir(Environment.SpecialFolder folder)
        {
            string overrideDir = Environment.GetEnvironmentVariable(DataDirVariable);
            if (!string.IsNullOrWhiteSpace(overrideDir))
            {
                string kind;
                switch (folder)
                {
                    case Environment.SpecialFolder.ApplicationData:
                        kind = "AppData";
                        break;
                    case Environment.SpecialFolder.LocalApplicationData:
                        kind = "LocalAppData";
                        break;
                    default:
                        kind = "Documents";
                        break;
                }

                return Path.Combine(Path.GetFullPath(overrideDir.Trim()), kind);
            }

            string root = Environment.GetFolderPath(folder);
            if (string.IsNullOrEmpty(root))
            {
                // e.g. a service account or a Mono host without a home folder.
                root = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }

            if (string.IsNullOrEmpty(root))
            {
                root = Path.GetTempPath();
            }

            return root;
        }

        /// <summary>
        /// A shorter form of a long path for display: C:\...\Parent\Name.
        /// </summary>
        public static string GetShortDirPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            char separator = path.IndexOf('\\') >= 0 ? '\\' : '/';
            var parts = path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= 3)
            {
                return path;
            }

            string root = parts[0];
            if (path[0] == separator)
            {
                root = separator + root;
            }

            return string.Join(separator.ToString(), root, "...", parts[parts.Length - 2], parts[parts.Length - 1]);
        }

        /// <summary>
        /// [dir]/[name]_[time stamp]; the name may hold sub folders.
        /// </summary>
        public static string GetDirectoryName(string dir, string name, DateTime dateTime)
        {
            return Path.Combine(dir ?? string.Empty,
                string.Format("{0}_{1}", NormaliseSeparators(name ?? string.Empty), GetDateTimeStringForFile(dateTime)));
        }

        public static string GetDirectoryNameNow(string dir, string name)
        {
            return GetDirectoryName(dir, name, DateTime.Now);
        }

        private static string NormaliseSeparators(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }

        #endregion

        #region Files and directories

        /// <summary>
        /// Creates the directory (and its parents) unless it exists. A failure throws, or with
        /// throwOnError false is reported and gives false.
        /// </summary>
        public static bool CreateDirectory(string path, bool throwOnError = true)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    throw new ArgumentException("No directory given", "path");
                }

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                return true;
            }
            catch (Exception e)
            {
                if (throwOnError)
                {
                    throw;
                }

                CrashReporter.WriteException(string.Format("Tools-CreateDirectory: {0}", path), e);
                return false;
            }
        }

        /// <summary>
        /// Creates the folder that the file goes in and gives back the file path.
        /// </summary>
        public static string CreateDirectoryForFile(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return file;
            }

            try
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(file));
                if (!string.IsNullOrEmpty(dir))
                {
                    CreateDirectory(dir, false);
                }
            }
            catch (Exception e)
            {
                CrashReporter.WriteException(string.Format("Tools-CreateDirectoryForFile: {0}", file), e);
            }

            return file;
        }

        /// <summary>
        /// Creates the file (and its folder) and lets write fill it. Without overwrite an existing
        /// file is an error. Throws when the file cannot be created.
        /// </summary>
        public static void CreateFile(string path, bool overwrite, Action<Stream> write = null)
        {
            CreateDirectoryForFile(path);
            using (var stream = new FileStream(path, overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                if (write != null)
                {
                    write(stream);
                }
            }
        }

        /// <summary>
        /// Deletes the file when it exists; a failure is reported and gives false.
        /// </summary>
        public static bool DeleteFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return true;
            }

            try
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }

                return true;
            }
            catch (Exception e)
            {
                CrashReporter.WriteException(string.Format("Tools-DeleteFile: {0}", path), e);
                return false;
            }
        }

        /// <summary>
        /// Deletes the directory with everything in it, leaving whatever is in use; never throws.
        /// </summary>
        /// <returns>true when the directory is gone</returns>
        public static bool DeleteDirectoryAndSubDirectories(string dir)
        {
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return true;
            }

            try
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    try
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                        File.Delete(file);
                    }
                    catch (Exception)
                    {
                        // in use (e.g. memory mapped by another process): left behind
                    }
                }

                foreach (string sub in Directory.GetDirectories(dir))
                {
                    DeleteDirectoryAndSubDirectories(sub);
                }

                Directory.Delete(dir, false);
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("Tools-DeleteDirectoryAndSubDirectories: {0}: {1}", dir, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Copies the files of source into destination, creating it, with the sub directories
        /// when recursive. Existing files are replaced only with overwrite.
        /// </summary>
        public static void CopyDirectory(string source, string destination, bool overwrite, bool recursive)
        {
            var sourceDir = new DirectoryInfo(source);
            if (!sourceDir.Exists)
            {
                throw new DirectoryNotFoundException(string.Format("No directory {0}", source));
            }

            CreateDirectory(destination);

            foreach (FileInfo file in sourceDir.GetFiles())
            {
                string target = Path.Combine(destination, file.Name);
                if (!overwrite && File.Exists(target))
                {
                    continue;
                }

                file.CopyTo(target, overwrite);
            }

            if (!recursive)
            {
                return;
            }

            foreach (DirectoryInfo sub in sourceDir.GetDirectories())
            {
                CopyDirectory(sub.FullName, Path.Combine(destination, sub.Name), overwrite, true);
            }
        }

        #endregion
    }
}
