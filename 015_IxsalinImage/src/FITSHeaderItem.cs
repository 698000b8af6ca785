/*
 * A generic header card holding raw keyword, value and comment text, used for parsed cards that
 * FITSHeader does not map to a typed item. The file also holds the shared static helpers that
 * format values into the 70-character value area and parse them back. The write helpers place
 * numbers and the bool letter so they end in column 30, then fill with spaces. The read helpers
 * return false instead of throwing.
 */
using System;
using System.Globalization;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FITSHeaderItem : IFITSHeaderItemIO, IFITSHeaderItem
    {
        private string keyword;
        private bool hasValue;
        private string value;
        private string comment;

        /// <summary>
        /// Dates are written and parsed with milliseconds and no time-zone suffix.
        /// </summary>
        public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fff";

        public FITSHeaderItem(string keyword, bool hasValue, string value, string comment)
        {
            this.keyword = keyword.Trim();
            this.hasValue = hasValue;
            // A card without "= " loses its text here, keeping only the keyword and comment.
            this.value = hasValue
                ? value.Trim()
                : string.Empty;
            this.comment = comment.Trim();
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", keyword, this.value);
        }

        public bool TryReadFrom(string text)
        {
            hasValue = true;
            value = text;
            return true;
        }

        public string GetValueString()
        {
            // The text is returned trimmed and not padded to 70 characters.
            return value;
        }

        #region Helpers for writing content
        /// <summary>
        /// The result is always 10 characters: the keyword is cut or padded to 8, then "= " is
        /// added. For example, "GAIN" becomes "GAIN    = ".
        /// </summary>
        public static string GetKeywordString(string keyword)
        {
            int nChar = keyword.Length;
            if (nChar > 8)
            {
                keyword = keyword.Substring(0, 8);
                nChar = 8;
            }
            return String.Format("{0}{1}= ", keyword, CreateBlank(8-nChar));
        }

        public static string GetBoolString(bool value)
        {
            // It is left justified up to 70 chars
            // value left justified from char 11
            string s1 = CreateBlank(19);

            string s3 = CreateBlank(50);
            // The 19 blanks, the letter and the 50 blanks total 70, with T or F in column 30.
            return String.Format("{0}{1}{2}", s1, (value) ? 'T' : 'F', s3);
        }

        public static string GetUShortNullString(ushort? value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            string vs = value.ToString();
            // A ushort needs at most 5 characters, so the left padding is never negative.
            string s1 = CreateBlank(20-vs.Length);

            string s3 = CreateBlank(50);
            return String.Format("{0}{1}{2}", s1, vs, s3);
        }
        
        public static string GetIntString(int value)
        {
            string vs = value.ToString();
            // An int needs at most 11 characters, including the sign; for example, 16 gives 18
            // blanks, "16" and 50 blanks.
            string s1 = CreateBlank(20-vs.Length);

            string s3 = CreateBlank(50);
            return String.Format("{0}{1}{2}", s1, vs, s3);
        }
        
        public static string GetDoubleString(double value)
        {
            // The invariant culture keeps '.' as the decimal separator whatever the machine
            // culture is.
            string vs = value.ToString(CultureInfo.InvariantCulture);
            string s1 = CreateBlank(Math.Max(0, 20-vs.Length));
            // The trailing pad is computed from the first two parts, so the total stays 70; for
            // example, "0.5" gives 17 blanks, "0.5" and 50 blanks.
            string s3 = CreateBlank(70 - s1.Length - vs.Length);
            return String.Format("{0}{1}{2}", s1, vs, s3);
        }

        public static string GetDoubleNullString(double? value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            string vs = value.Value.ToString(CultureInfo.InvariantCulture);
            string s1 = CreateBlank(20-vs.Length);
            string s3 = CreateBlank(50);
            return String.Format("{0}{1}{2}", s1, vs, s3);
        }
        
        public static string GetStringString(string value)
        {
            // Quotes are doubled before truncation. Trimming trailing quotes after the
            // 58-character cut avoids leaving half of a doubled pair, so the quoted text is at
            // most 60 characters.
            string vs = (value ?? string.Empty).Replace("'", "''");
            if (vs.Length > 58) vs = vs.Substring(0, 58).TrimEnd('\'');
            vs = string.Format("'{0}'", vs);
            string s1 = CreateBlank(10);
            // 10 blanks, the quoted text and the remaining blanks add up to 70; for example, "abc"
            // gives 10 blanks, "'abc'" and 55 blanks.
            string s3 = CreateBlank(60-vs.Length);
            return String.Format("{0}{1}{2}", s1, vs, s3);
        }

        public static string GetDateTimeString(DateTime value)
        {
            string vs = value.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            // The 23-character date inside its two quotes, plus 45 blanks, makes the 70-character
            // value field.
            string s3 = CreateBlank(68-vs.Length);
            return String.Format("'{0}'{1}", vs, s3);
        }
        #endregion

        public static string CreateBlank(int n)
        {
            return new string(' ', n);
        }

        #region Helpers for reading content
        public static bool TryGetBool(string text, out bool value)
        {
            // The match is exact and case-sensitive, so "t" or " T" fail.
            switch (text)
            {
                case "T":
                    value = true;
                    return true;
                case "F":
                    value = false;
                    return true;
                default:
                    value = false;
                    return false;
            }
        }

        public static bool TryGetUShortNull(string text, out ushort? value)
        {
            ushort val;
            if (UInt16.TryParse(text, out val))
            {
                value = val;
                return true;
            }
            value = null;
            return false;
        }
        
        public static bool TryGetInt(string text, out int value)
        {
            return Int32.TryParse(text, out value);
        }
        
        public static bool TryGetDouble(string text, out double value)
        {
            // The invariant culture is tried first, and the current culture is used as a fallback
            // only when that fails.
            return Double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || Double.TryParse(text, out value);
        }

        public static bool TryGetDateTime(string text, out DateTime value)
        {
            text = text.Trim();
            // One quote at each end is removed after trimming, so a value written by
            // GetDateTimeString reads back.
            if (text.StartsWith("'"))
            {
                text = text.Substring(1);
            }
            if (text.EndsWith("'"))
            {
                text = text.Substring(0, text.Length - 1);
            }
            return DateTime.TryParseExact(text, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }
        #endregion

        public string Keyword
        {
            get { return keyword; }
        }

        public bool HasValue
        {
            get { return hasValue; }
        }

        public string Value
        {
            get { return this.value; }
        }

        public string Comment
        {
            get { return comment; }
        }
    }
}
