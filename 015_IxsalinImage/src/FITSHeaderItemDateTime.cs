using System;
using System.Globalization;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A FITS header item holding a date and time (e.g. DATE-OBS), written as a quoted ISO 8601 string.
    /// </summary>
    public class FITSHeaderItemDateTime : IFITSHeaderItemIO, IFITSHeaderItem
    {
        /// <summary>
        /// The forms of date/time read besides <see cref="FITSHeaderItem.DateTimeFormat"/> (which is what is written):
        /// the ISO forms the FITS standard allows, with any number of fraction digits, and the date alone.
        /// </summary>
        private static readonly string[] ReadFormats = new string[]
        {
            FITSHeaderItem.DateTimeFormat,
            "yyyy-MM-ddTHH:mm:ss",
            "yyyy-MM-ddTHH:mm:ss.f",
            "yyyy-MM-ddTHH:mm:ss.ff",
            "yyyy-MM-ddTHH:mm:ss.ffff",
            "yyyy-MM-ddTHH:mm:ss.fffff",
            "yyyy-MM-ddTHH:mm:ss.ffffff",
            "yyyy-MM-ddTHH:mm:ss.fffffff",
            "yyyy-MM-dd",
        };

        private string keyword;
        private bool hasValue;
        private DateTime value;
        private string comment;

        public FITSHeaderItemDateTime(string keyword)
        {
            this.keyword = keyword.Trim();
            this.hasValue = false;
            this.value = default(DateTime);
            this.comment = string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", keyword, this.Value);
        }

        public void SetActualValue(DateTime value)
        {
            this.hasValue = true;
            this.value = value;
        }

        public bool TryReadFrom(string text)
        {
            DateTime d;
            if (FITSHeaderItem.TryGetDateTime(text, out d) || TryGetDateTimeAnyFormat(text, out d))
            {
                this.hasValue = true;
                this.value = d;
                return true;
            }
            return false;
        }

        public string GetValueString()
        {
            return FITSHeaderItem.GetDateTimeString(this.value);
        }

        private static bool TryGetDateTimeAnyFormat(string text, out DateTime value)
        {
            if (text == null)
            {
                value = default(DateTime);
                return false;
            }
            text = text.Trim().Trim('\'').Trim();
            return DateTime.TryParseExact(text, ReadFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        public string Keyword
        {
            get { return keyword; }
        }

        public bool HasValue
        {
            get { return hasValue; }
        }

        public DateTime ActualValue
        {
            get { return this.value; }
            set { SetActualValue(value); }
        }

        public string Value
        {
            get
            {
                if (!hasValue)
                {
                    return string.Empty;
                }
                return this.value.ToString(FITSHeaderItem.DateTimeFormat, CultureInfo.InvariantCulture);
            }
        }

        public string Comment
        {
            get { return comment; }
        }
    }
}
