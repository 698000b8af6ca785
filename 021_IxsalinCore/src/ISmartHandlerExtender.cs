/*
 * Extension methods for smart handlers. One turns a handler's value into display text, and the
 * rest write to setable handlers: directly, from another handler's current value, or by parsing
 * text. The typed TryParse overloads each pass the matching framework TryParse into one private
 * helper. That helper assigns the handler only when parsing succeeds, so a failed parse leaves the
 * value untouched.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public static class ISmartHandlerExtender
    {
        public static string GetDescription<T>(this ISmartHandler<T> handler)
        {
            // A null value gives an empty string; for value types such as int the ToString branch
            // is always taken.
            return handler.Value == null ? string.Empty : handler.Value.ToString();
        }
    }
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public static class ISetableSmartHandlerExtender
    {
        public static void SetValue<T>(this ISetableSmartHandler<T> host, T value)
        {
            host.Value = value;
        }

        public static void SetValue<T>(this ISetableSmartHandler<T> host, ISmartHandler<T> value)
        {
            // Copies the other handler's current value once; later changes to it are not followed.
            host.Value = value.Value;
        }

        public static void SetTrue(this ISetableSmartHandler<bool> handler)
        {
            handler.Value = true;
        }

        public static void SetFalse(this ISetableSmartHandler<bool> handler)
        {
            handler.Value = false;
        }

        public static bool TryParse(this ISetableSmartHandler<string> handler, string text)
        {
            // Any string, null included, is accepted as is, so this overload always returns true.
            handler.Value = text;
            return true;
        }

        public static bool TryParse(this ISetableSmartHandler<bool> handler, string text)
        {
            return TryParse(handler, text, bool.TryParse);
        }

        public static bool TryParse(this ISetableSmartHandler<int> handler, string text)
        {
            return TryParse(handler, text, int.TryParse);
        }

        public static bool TryParse(this ISetableSmartHandler<double> handler, string text)
        {
            return TryParse(handler, text, double.TryParse);
        }

        public static bool TryParse(this ISetableSmartHandler<DateTime> handler, string text)
        {
            // The framework DateTime.TryParse without a format provider reads the text in the
            // current culture.
            return TryParse(handler, text, DateTime.TryParse);
        }

        public static bool TryParse(this ISetableSmartHandler<TimeSpan> handler, string text)
        {
            return TryParse(handler, text, TimeSpan.TryParse);
        }

        private delegate bool TryParseFunction<T>(string text, out T value);

        private static bool TryParse<T>(ISetableSmartHandler<T> handler, string text, TryParseFunction<T> function)
        {
            T value;
            // For example, "abc" on an int handler fails here and returns false without writing to
            // the handler.
            if (!function(text, out value)) { return false; }
            handler.Value = value;
            return true;
        }
    }
}
