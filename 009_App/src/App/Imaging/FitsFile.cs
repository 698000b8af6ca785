/*
 * Builds an in-memory FITS header as an ordered list of typed key/value cards. FitsHeaderWriter
 * creates one card per standard keyword in the order the FITS format expects and keeps a typed
 * field for each. Every field is exposed through a property that reads or writes that card's
 * Value, and a second constructor fills the cards from an ICameraFrame. The bool, int, double and
 * string-value cards each store a trimmed key, a has-value flag, a value and a comment, and give
 * empty ValueText while unset. Cards beyond the standard set go in the separate ExtraCards list.
 */
namespace App.Imaging
{
    using System;

    /// <summary>
    /// Header model whose cards list holds the fixed keywords and whose extraCards list starts
    /// empty; each property maps onto exactly one fixed card.
    /// </summary>
    public class FitsHeaderWriter : IImageStatistics
    {
        /// <summary>
        /// UnsignedOffset equals the 32768 BZERO that the frame constructor writes. With BITPIX 16,
        /// the FITS convention stores unsigned values 0..65535 as signed shorts shifted by this
        /// offset, so pixel 0 is stored as -32768.
        /// </summary>
        private const int UnsignedOffset = 0x8000;
        private const int DefaultScale = 1;
        // Typical Headers
        private const string SimpleKey = "SIMPLE";
        /// <summary>
        /// The constructor passes the same keyword strings as literals rather than these constants,
        /// so renaming a constant does not change the key that is written.
        /// </summary>
        private const string BitPixKey = "BITPIX";
        private const string AxisCountKey = "NAXIS";

        private const string Axis1Key = "NAXIS1";

        private const string Axis2Key = "NAXIS2";

        private const string Axis3Key = "NAXIS3";

        // Used when BitPix = 16 [unsigned]
        // ref http://heasarc.gsfc.nasa.gov/docs/fcg/standard_dict.html#TABLE-BIT
        private const string BScaleKey = "BSCALE";

        private const string BZeroKey = "BZERO";

        // Further information
        private const string XPixelSizeKey = "XPIXSZ";

        private const string YPixelSizeKey = "YPIXSZ";

        private const string XBinKey = "XBINNING";

        private const string YBinKey = "YBINNING";
        private const string ExposureTimeKey = "EXPTIME";

        // Ixsalin Talon Specific Headers
        private const string ColourKey = "ISCOLOUR";

        /// <summary>
        /// Typed handles on the cards in the cards list; the properties below read and write
        /// through them.
        /// </summary>
        private FitsBoolCard simple;
        private FitsIntCard bitPix;
        private FitsIntCard axisCount;
        private FitsIntCard width;
        private FitsIntCard height;
        private FitsIntCard depth;
        private FitsDoubleCard bScale;
        private FitsDoubleCard bZero;
        private FitsDoubleCard xPixelSize;
        private FitsDoubleCard yPixelSize;
        private FitsIntCard xBin;
        private FitsIntCard yBin;
        private FitsDoubleCard exposureTime;
        private FitsBoolCard colourFlag;

        /// <summary>
        /// cards holds the fixed keywords in write order; extraCards is kept apart for additional
        /// cards.
        /// </summary>
        private ExtendedList<IStarIdentifier> cards;
        private ExtendedList<IStarIdentifier> extraCards;

        public FitsHeaderWriter()
        {
            this.cards = new ExtendedList<IStarIdentifier>();

            

            // Mandatory FITS keywords come first in the required order: SIMPLE, BITPIX, NAXIS,
            // then the axis lengths. BITPIX 16 (0x10) means 16-bit integer pixels.
            this.simple = this.cards.Append2<FitsBoolCard>(new FitsBoolCard("SIMPLE", true));
            this.bitPix = this.cards.Append2<FitsIntCard>(new FitsIntCard("BITPIX", 0x10));
            this.axisCount = this.cards.Append2<FitsIntCard>(new FitsIntCard("NAXIS", 2));

            // Axis length cards are created without a value, so HasValue is false and ValueText is
            // empty for them at this point.
            this.width = this.cards.Append2<FitsIntCard>(new FitsIntCard("NAXIS1"));
            this.height = this.cards.Append2<FitsIntCard>(new FitsIntCard("NAXIS2"));
            this.depth = this.cards.Append2<FitsIntCard>(new FitsIntCard("NAXIS3"));

            
            // Scale 1 and zero 0 leave stored values unchanged, since physical = BZERO + BSCALE ×
            // stored; the frame constructor later switches BZERO to 32768.
            this.bScale = this.cards.Append2<FitsDoubleCard>(new FitsDoubleCard("BSCALE", 1.0));
            this.bZero = this.cards.Append2<FitsDoubleCard>(new FitsDoubleCard("BZERO", 0.0));
            
            this.xPixelSize = this.cards.Append2<FitsDoubleCard>(new FitsDoubleCard("XPIXSZ"));
            this.yPixelSize = this.cards.Append2<FitsDoubleCard>(new FitsDoubleCard("YPIXSZ"));
            
            // Binning defaults to 1 on both axes, and exposure time to 0 seconds.
            this.xBin = this.cards.Append2<FitsIntCard>(new FitsIntCard("XBINNING", 1));
            this.yBin = this.cards.Append2<FitsIntCard>(new FitsIntCard("YBINNING", 1));
            
            this.exposureTime = this.cards.Append2<FitsDoubleCard>(new FitsDoubleCard("EXPTIME", 0.0));

            // ISCOLOUR is created without a value, so HasColourFlag starts false.
            this.colourFlag = this.cards.Append2<FitsBoolCard>(new FitsBoolCard("ISCOLOUR"));

            this.extraCards = new ExtendedList<IStarIdentifier>();
        }

        /// <summary>
        /// Fills the header from a camera frame after the default constructor has built every card.
        /// Width, height, pixel sizes and binning are copied as given, and the TimeSpan exposure
        /// becomes seconds, so 2.5 s gives 2.5. When isColour is null, the colour card keeps its
        /// unset state.
        /// </summary>
        public FitsHeaderWriter(ICameraFrame hdr, bool? isColour) : this()
        {
            // NAXIS is written as 2 again explicitly, so a header built from a frame describes a
            // two-axis image.
            this.axisCount.Value = 2;

            this.width.Value = hdr.Width;
            this.height.Value = hdr.Height;

            this.xPixelSize.Value = hdr.XPixelMicrons;
            this.yPixelSize.Value = hdr.YPixelMicrons;

            this.xBin.Value = hdr.BinX;
            this.yBin.Value = hdr.BinY;

            this.exposureTime.Value = hdr.ExposureTime.TotalSeconds;

            if (isColour.HasValue)
            {
                this.colourFlag.Value = isColour.Value;
            }

            // BZERO 32768 with BSCALE 1 marks the 16-bit data as unsigned: a stored -32768 reads
            // back as 0, and a stored 32767 as 65535.
            this.bZero.Value = 32768.0;
            this.bScale.Value = 1.0;
        }



        /// <summary>
        /// IsColour and ColourFlag both read and write the same ISCOLOUR card, so either can be
        /// used.
        /// </summary>
        public bool IsColour
        {
            get
            {
                return this.colourFlag.Value;
            }
            set
            {
                this.colourFlag.Value = value;
            }
        }

        /// <summary>
        /// BitDepth is the BITPIX card; changing it does not adjust BZERO or BSCALE.
        /// </summary>
        public int BitDepth
        {
            get
            {
                return this.bitPix.Value;
            }
            set
            {
                this.bitPix.Value = value;
            }
        }
        public int AxisCount
        {
            get
            {
                return this.axisCount.Value;
            }
            set
            {
                this.axisCount.Value = value;
            }
        }
        public int Width2
        {
            get
            {
                return this.width.Value;
            }
            set
            {
                this.width.Value = value;
            }
        }
        public int Height2
        {
            get
            {
                return this.height.Value;
            }
            set
            {
                this.height.Value = value;
            }
        }
        public int Depth
        {
            get
            {
                return this.depth.Value;
            }
            set
            {
                this.depth.Value = value;
            }
        }
        public double BScale
        {
            get
            {
                return this.bScale.Value;
            }
            set
            {
                this.bScale.Value = value;
            }
        }
        public double BZero
        {
            get
            {
                return this.bZero.Value;
            }
            set
            {
                this.bZero.Value = value;
            }
        }
        
        public double XPixelSize
        {
            get
            {
                return this.xPixelSize.Value;
            }
            set
            {
                this.xPixelSize.Value = value;
            }
        }
        public double YPixelSize
        {
            get
            {
                return this.yPixelSize.Value;
            }
            set
            {
                this.yPixelSize.Value = value;
            }
        }
        public int XBin
        {
            get
            {
                return this.xBin.Value;
            }
            set
            {
                this.xBin.Value = value;
            }
        }
        public int YBin
        {
            get
            {
                return this.yBin.Value;
            }
            set
            {
                this.yBin.Value = value;
            }
        }
        public double ExposureTime
        {
            get
            {
                return this.exposureTime.Value;
            }
            set
            {
                this.exposureTime.Value = value;
            }
        }
        /// <summary>
        /// True only when the ISCOLOUR card holds a value. Check it before trusting ColourFlag,
        /// since an unset card reports false.
        /// </summary>
        public bool HasColourFlag
        {
            get
            {
                return this.colourFlag.HasValue;
            }
        }
        public bool ColourFlag
        {
            get
            {
                return this.colourFlag.Value;
            }
            set
            {
                this.colourFlag.Value = value;
            }
        }
        
        /// <summary>
        /// Returns the list object itself, so callers see cards added later; these cards are kept
        /// apart from the fixed ones.
        /// </summary>
        public IItemList<IStarIdentifier> ExtraCards
        {
            get
            {
                return this.extraCards;
            }
        }
    }

    /// <summary>
    /// Read-only card whose key, value and comment are trimmed on construction; unlike the other
    /// card types, it has no ValueText.
    /// </summary>
    public class FitsStringCard : IStarIdentifier, IStarInfo
    {
        private string key;
        private bool hasValue;
        private string value;
        private string comment;

        /// <summary>
        /// name and description must not be null, since both are trimmed. logicalValue is trimmed
        /// only when hasLogicalValue is true, so it may be null otherwise, and the value then
        /// becomes an empty string. For example, (" EXPTIME ", true, " 1.5 ", "") gives key EXPTIME
        /// and value 1.5.
        /// </summary>
        public FitsStringCard(string name, bool hasLogicalValue, string logicalValue, string description)
        {
            this.key = name.Trim();
            this.hasValue = hasLogicalValue;
            this.value = hasLogicalValue ? logicalValue.Trim() : string.Empty;
            this.comment = description.Trim();
        }

        /// <summary>
        /// Formats as key, colon and value; a card without a value prints an empty value after the
        /// colon.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: {1}", this.key, this.value);
        }



        public string Key
        {
            get
            {
                return this.key;
            }
        }
        public bool HasValue
        {
            get
            {
                return this.hasValue;
            }
        }
        public string Value
        {
            get
            {
                return this.value;
            }
        }
        
        public string Comment
        {
            get
            {
                return this.comment;
            }
        }
    }
    public partial class FitsBoolCard : IStarIdentifier, IStarInfo
    {
        private string key;
        private bool hasValue;
        private bool value;
        private string comment;

        /// <summary>
        /// Creates a card with no value: HasValue is false, Value reads false and ValueText is
        /// empty.
        /// </summary>
        public FitsBoolCard(string name)
        {
            this.key = name.Trim();
            this.hasValue = false;
            this.value = false;
            this.comment = string.Empty;
        }

        /// <summary>
        /// Creates a card that holds the given value, with HasValue true.
        /// </summary>
        public FitsBoolCard(string name, bool value)
        {
            this.key = name.Trim();
            this.hasValue = true;
            this.value = value;
            this.comment = string.Empty;
        }

        /// <summary>
        /// Prints the stored value even when HasValue is false, so an unset card shows False; use
        /// ValueText to tell unset apart from false.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: {1}", this.key, this.value);
        }



        public string Key
        {
            get
            {
                return this.key;
            }
        }
        public bool HasValue
        {
            get
            {
                return this.hasValue;
            }
        }
        public bool Value
        {
            get
            {
                return this.value;
            }
            set
            {
                SetValue(value);
            }
        }
        /// <summary>
        /// FITS logical values are written as T or F; an unset card yields an empty string.
        /// </summary>
        public string ValueText
        {
            get
            {
                if (!this.hasValue)
                    return string.Empty;
                return (this.value ? "T" : "F");
            }
        }

        public string Comment
        {
            get
            {
                return this.comment;
            }
        }
    }
    public partial class FitsIntCard : IStarIdentifier, IStarInfo
    {
        private string key;
        private bool hasValue;
        private int value;
        private string comment;

        /// <summary>
        /// Same pattern as FitsBoolCard: the one-argument constructor leaves Value 0 and ValueText
        /// empty, while the two-argument one marks the value present.
        /// </summary>
        public FitsIntCard(string name)
        {
            this.key = name.Trim();
            this.hasValue = false;
            this.value = 0;
            this.comment = string.Empty;
        }

        public FitsIntCard(string name, int value)
        {
            this.key = name.Trim();
            this.hasValue = true;
            this.value = value;
            this.comment = string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", this.key, this.value);
        }



        public string Key
        {
            get
            {
                return this.key;
            }
        }

        public bool HasValue
        {
            get
            {
                return this.hasValue;
            }
        }

        public int Value
        {
            get
            {
                return this.value;
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Decimal text of the value, so BITPIX 16 gives "16"; an unset card gives an empty string.
        /// </summary>
        public string ValueText
        {
            get
            {
                if (!this.hasValue)
                    return string.Empty;
                return this.value.ToString();
            }
        }

        public string Comment
        {
            get
            {
                return this.comment;
            }
        }
    }
    public partial class FitsDoubleCard : IStarIdentifier, IStarInfo
    {
        private string key;
        private bool hasValue;
        private double value;
        private string comment;

        public FitsDoubleCard(string name)
        {
            this.key = name.Trim();
            this.hasValue = false;
            this.value = 0.0;
            this.comment = string.Empty;
        }

        public FitsDoubleCard(string name, double value)
        {
            this.key = name.Trim();
            this.hasValue = true;
            this.value = value;
            this.comment = string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", this.key, this.value);
        }



        public string Key
        {
            get
            {
                return this.key;
            }
        }
        public bool HasValue
        {
            get
            {
                return this.hasValue;
            }
        }
        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                SetValue(value);
            }
        }
        /// <summary>
        /// The text comes from double.ToString() with no format or culture given, so it follows the
        /// current culture's number format; an unset card gives an empty string.
        /// </summary>
        public string ValueText
        {
            get
            {
                if (!this.hasValue)
                    return string.Empty;
                return this.value.ToString();
            }
        }
        public string Comment
        {
            get
            {
                return this.comment;
            }
        }
    }
    public partial class FitsStringValueCard : IStarIdentifier, IStarInfo
    {
        private string key;
        private bool hasValue;
        private string value;
        private string comment;

        /// <summary>
        /// Unlike FitsStringCard, the key is trimmed but the string value is kept exactly as given.
        /// </summary>
        public FitsStringValueCard(string name)
        {
            this.key = name.Trim();
            this.hasValue = false;
            this.value = string.Empty;
            this.comment = string.Empty;
        }

        public FitsStringValueCard(string name, string value)
        {
            this.key = name.Trim();
            this.hasValue = true;
            this.value = value;
            this.comment = string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", this.key, this.value);
        }



        public string Key
        {
            get
            {
                return this.key;
            }
        }
        public bool HasValue
        {
            get
            {
                return this.hasValue;
            }
        }
        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                SetValue(value);
            }
        }
        /// <summary>
        /// When HasValue is true the value must be non-null, since ToString is called on it; an
        /// unset card gives an empty string.
        /// </summary>
        public string ValueText
        {
            get
            {
                if (!this.hasValue)
                    return string.Empty;
                return this.value.ToString();
            }
        }
        public string Comment
        {
            get
            {
                return this.comment;
            }
        }
    }
}
