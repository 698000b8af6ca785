/*
 * Typed FITS header cards for bool, nullable ushort, int, double, nullable double and string
 * values, each holding a trimmed keyword, a value and a comment that stays empty. TryReadFrom
 * parses text through FITSHeaderItem's static TryGet helpers, and GetValueString formats through
 * its Get...String helpers, so reading and writing share one set of rules. For value types,
 * whether a value is present is tracked by a separate flag; for nullable types, null means absent.
 * Value returns empty text when nothing is present. FITSHeader keeps one instance per standard
 * keyword and fills it either from parsed lines or from its own setters.
 */
using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A bool card such as SIMPLE or ISCOLOUR. The keyword-only constructor leaves it without a
    /// value, so FITSHeader.WriteTo skips it until it is set or read.
    /// </summary>
    public class FITSHeaderItemBool : IFITSHeaderItemIO, IFITSHeaderItem
    {
        private string keyword;
        private bool hasValue;
        private bool value;
        private string comment;

        public FITSHeaderItemBool(string keyword)
        {
            // Trimming lets a padded 8-column keyword such as "SIMPLE  " match the unpadded
            // constant names; a null keyword throws here.
            this.keyword = keyword.Trim();
            this.hasValue = false;
            this.value = false;
            this.comment = string.Empty;
        }

        public FITSHeaderItemBool(string keyword, bool value)
        {
            this.keyword = keyword.Trim();
            this.hasValue = true;
            this.value = value;
            this.comment = string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", keyword, this.value);
        }

        /// <summary>
        /// Setting the value to false still marks it present, so a card with F is then written.
        /// </summary>
        public void SetActualValue(bool value)
        {
            this.hasValue = true;
            this.value = value;
        }

        /// <summary>
        /// Only the exact text "T" or "F" is accepted; text parsed by FITSHeader is already trimmed
        /// by FITSHeaderItem. On any other text the previous value and flag are kept.
        /// </summary>
        public bool TryReadFrom(string text)
        {
            bool b;
            if (FITSHeaderItem.TryGetBool(text, out b))
            {
                this.hasValue = true;
                this.value = b;
                return true;
            }
            return false;
        }

        /// <summary>
        /// This formats the stored value even when HasValue is false, so callers check HasValue
        /// first, as WriteTo does.
        /// </summary>
        public string GetValueString()
        {
            return FITSHeaderItem.GetBoolString(this.value);
        }

        public string Keyword
        {
            get { return keyword; }
        }

        public bool HasValue
        {
            get { return hasValue; }
        }

        public bool ActualValue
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
                // This gives the FITS letters, whereas ToString prints the .NET form True or
                // False.
                return (this.value) ? "T" : "F";
            }
        }

        public string Comment
        {
            get { return comment; }
        }
    }

    /// <summary>
    /// A ushort card where null means absent; there is no separate flag. FITSHeader uses it for
    /// GAIN, OFFSET and FILTER.
    /// </summary>
    public class FITSHeaderItemUShortNull : IFITSHeaderItemIO, IFITSHeaderItem
    {
        private string keyword;
        private ushort? value;
        private string comment;

        public FITSHeaderItemUShortNull(string keyword)
        {
            this.keyword = keyword.Trim();
            this.value = null;
            this.comment = string.Empty;
        }

        public FITSHeaderItemUShortNull(string keyword, ushort? value)
        {
            this.keyword = keyword.Trim();
            this.value = value;
            this.comment = string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", keyword, this.value);
        }

        public void SetActualValue(ushort? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Only text that parses as 0 to 65535 succeeds, so "-1" or "70000" fail. On failure
        /// this.value is left unchanged, because the null written to i is not copied.
        /// </summary>
        public bool TryReadFrom(string text)
        {
            ushort? i;
            if (FITSHeaderItem.TryGetUShortNull(text, out i))
            {
                this.value = i;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The helper returns an empty string for null, but WriteTo never calls this when HasValue
        /// is false.
        /// </summary>
        public string GetValueString()
        {
            return FITSHeaderItem.GetUShortNullString(this.value);
        }

        public string Keyword
        {
            get { return keyword; }
        }

        public bool HasValue
        {
            get { return value != null; }
        }

        public ushort? ActualValue
        {
            get { return this.value; }
            set { SetActualValue(value); }
        }

        public string Value
        {
            get 
            {
                if (value == null)
                {
                    return string.Empty;
                }
                else
                {
                    return value.ToString();
                }
            }
        }

        public string Comment
        {
            get { return comment; }
        }
    }

    /// <summary>
    /// An int card that starts at 0 with no value when built from a keyword alone. ToString still
    /// prints that 0.
    /// </summary>
    public class FITSHeaderItemInt : IFITSHeaderItemIO, IFITSHeaderItem
    {
        private string keyword;
        private bool hasValue;
        private int value;
        private string comment;

        public FITSHeaderItemInt(string keyword)
        {
            this.keyword = keyword.Trim();
            this.hasValue = false;
            this.value = default(int);
            this.comment = string.Empty;
        }

        public FITSHeaderItemInt(string keyword, int value)
        {
            this.keyword = keyword.Trim();
            this.hasValue = true;
            this.value = value;
            this.comment = string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", keyword, this.value);
        }

        public void SetActualValue(int value)
        {
            this.hasValue = true;
            this.value = value;
        }

        /// <summary>
        /// Int32.TryParse rejects decimals, so "16" gives 16 but "16.0" fails and keeps the old
        /// value.
        /// </summary>
        public bool TryReadFrom(string text)
        {
            int i;
            if (FITSHeaderItem.TryGetInt(text, out i))
            {
                this.hasValue = true;
                this.value = i;
                return true;
            }
            return false;
        }

        public string GetValueString()
        {
            return FITSHeaderItem.GetIntString(this.value);
        }

        public string Keyword
        {
            get { return keyword; }
        }

        public bool HasValue
        {
            get { return hasValue; }
        }

        public int ActualValue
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
                return this.value.ToString();
            }
        }

        public string Comment
        {
            get { return comment; }
        }
    }

    /// <summary>
    /// A double card with the same flag rules as the int card; parsing and writing use the
    /// invariant-culture helpers.
    /// </summary>
    public class FITSHeaderItemDouble : IFITSHeaderItemIO, IFITSHeaderItem
    {
        private string keyword;
        private bool hasValue;
        private double value;
        private string comment;

        public FITSHeaderItemDouble(string keyword)
        {
            this.keyword = keyword.Trim();
            this.hasValue = false;
            this.value = default(double);
            this.comment = string.Empty;
        }

        public FITSHeaderItemDouble(string keyword, double value)
        {
            this.keyword = keyword.Trim();
            this.hasValue = true;
            this.value = value;
            this.comment = string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", keyword, this.value);
        }

        public void SetActualValue(double value)
        {
            this.hasValue = true;
            this.value = value;
        }

        public bool TryReadFrom(string text)
        {
            double d;
            // TryGetDouble tries the invariant culture first, so "1.5E-3" reads as 0.0015 even
            // under a comma-decimal culture.
            if (FITSHeaderItem.TryGetDouble(text, out d))
            {
                this.hasValue = true;
                this.value = d;
                return true;
            }
            return false;
        }

        public string GetValueString()
        {
            return FITSHeaderItem.GetDoubleString(this.value);
        }

        public string Keyword
        {
            get { return keyword; }
        }

        public bool HasValue
        {
            get { return hasValue; }
        }

        public double ActualValue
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
                // This uses the current culture, unlike GetValueString, which writes with the
                // invariant culture.
                return this.value.ToString();
            }
        }

        public string Comment
        {
            get { return comment; }
        }
    }

    /// <summary>
    /// A nullable double card used for SET-TEMP and CCD-TEMP, where null keeps the card out of the
    /// written header.
    /// </summary>
    public class FITSHeaderItemDoubleNull : IFITSHeaderItemIO, IFITSHeaderItem
    {
        private string keyword;
        private double? value;
        private string comment;

        public FITSHeaderItemDoubleNull(string keyword)
        {
            this.keyword = keyword.Trim();
            this.value = null;
            this.comment = string.Empty;
        }

        /// <summary>
        /// This constructor takes a ushort? and widens it, so 5 becomes 5.0 and null stays null.
        /// </summary>
        public FITSHeaderItemDoubleNull(string keyword, ushort? value)
        {
            this.keyword = keyword.Trim();
            this.value = (value == null) ?
                     (double?)null :
                     (double?)value.GetValueOrDefault();
            this.comment = string.Empty;
        }

        public override string ToString()
        {
            // With f2, a value of -10 prints as "-10.00"; a null value prints as an empty string
            // after the keyword.
            return string.Format("{0} {1:f2}", keyword, this.value);
        }

        public void SetActualValue(double? value)
        {
            this.value = value;
        }

        public bool TryReadFrom(string text)
        {
            double d;
            // A parse failure leaves the current value, including null, unchanged.
            if (FITSHeaderItem.TryGetDouble(text, out d))
            {
                this.value = d;
                return true;
            }
            return false;
        }

        public string GetValueString()
        {
            return FITSHeaderItem.GetDoubleNullString(this.value);
        }

        public string Keyword
        {
            get { return keyword; }
        }

        public bool HasValue
        {
            get { return value != null; }
        }

        public double? ActualValue
        {
            get { return this.value; }
            set { SetActualValue(value); }
        }

        public string Value
        {
            get 
            {
                if (value == null)
                {
                    return string.Empty;
                }
                return value.ToString();
            }
        }

        public string Comment
        {
            get { return comment; }
        }
    }

    /// <summary>
    /// A quoted string card; FITSHeader.AddHeader creates these for extra keywords.
    /// </summary>
    public class FITSHeaderItemString : IFITSHeaderItemIO, IFITSHeaderItem
    {
        private string keyword;
        private bool hasValue;
        private string value;
        private string comment;

        public FITSHeaderItemString(string keyword)
        {
            this.keyword = keyword.Trim();
            this.hasValue = false;
            this.value = string.Empty;
            this.comment = string.Empty;
        }

        public FITSHeaderItemString(string keyword, string value)
        {
            this.keyword = keyword.Trim();
            this.hasValue = true;
            this.value = value;
            this.comment = string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", keyword, this.value);
        }

        public void SetActualValue(string value)
        {
            this.hasValue = true;
            this.value = value;
        }

        /// <summary>
        /// Any text is accepted as given, including any surrounding quote marks, and this never
        /// returns false.
        /// </summary>
        public bool TryReadFrom(string text)
        {
            this.hasValue = true;
            this.value = text;
            return true;
        }

        public string GetValueString()
        {
            // The helper wraps the value in single quotes and doubles any quote inside it, so
            // O'Neil is written as 'O''Neil'.
            return FITSHeaderItem.GetStringString(this.value);
        }

        public string Keyword
        {
            get { return keyword; }
        }

        public bool HasValue
        {
            get { return hasValue; }
        }

        public string ActualValue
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
                return this.value.ToString();
            }
        }

        public string Comment
        {
            get { return comment; }
        }
    }
}
