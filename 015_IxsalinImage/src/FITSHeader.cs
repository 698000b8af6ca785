/*
 * Builds, parses and writes a FITS primary header made of 80-character cards. The constructor
 * creates a fixed list of typed items for the standard and camera keywords, and the second
 * constructor fills them from IImageDetails. TryAddLine takes one card at a time and hands it to
 * AddItem, which routes known keywords to their typed item and keeps any others in otherItems; it
 * reports End once the END card is seen. WriteTo emits every item that has a value, then END, then
 * spaces up to a multiple of 2880 bytes. The properties read and write the typed items directly.
 */
using System;
using System.IO;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FITSHeader : IFITSHeader
    {
        /// <summary>
        /// Used as BZERO for 16-bit images in the details constructor, the usual FITS offset for
        /// storing unsigned 16-bit pixels as signed values. 8-bit images and the parameterless
        /// constructor use 0 instead.
        /// </summary>
        private const int BZeroDefault = 32768;
        private const int BScaleDefault = 1;

        private const string FSimple = @"SIMPLE";
        private const string FBitPix = @"BITPIX";
        private const string FNAxis = @"NAXIS";
        private const string FNAxis1 = @"NAXIS1";
        private const string FNAxis2 = @"NAXIS2";
        private const string FNAxis3 = @"NAXIS3";
        private const string FBScale = @"BSCALE";
        private const string FBZero = @"BZERO";
        private const string FXPixSize = @"XPIXSZ";
        private const string FYPixSize = @"YPIXSZ";
        private const string FXBinning = @"XBINNING";
        private const string FYBinning = @"YBINNING";
        private const string FExposure = @"EXPTIME";
        private const string FIsColour = @"ISCOLOUR";
        private const string FDateObs = @"DATE-OBS";
        private const string FBayOffX = @"BAYOFFX";
        private const string FBayOffY = @"BAYOFFY";
        private const string FGain = @"GAIN";
        private const string FOffset = @"OFFSET";
        private const string FFilter = @"FILTER";
        private const string FSetTemp = @"SET-TEMP";
        private const string FCCDTemp = @"CCD-TEMP";

        private FITSHeaderItemBool isSimple;

        private FITSHeaderItemInt nDataBits;
        private FITSHeaderItemInt nAxes;
        private FITSHeaderItemInt width;
        private FITSHeaderItemInt height;
        /// <summary>
        /// Holds NAXIS3. It starts without a value, so it is not written unless set or read from a
        /// file.
        /// </summary>
        private FITSHeaderItemInt up;

        private FITSHeaderItemDouble bScale;
        private FITSHeaderItemDouble bZero;

        private FITSHeaderItemDouble xPixSize;
        private FITSHeaderItemDouble yPixSize;
        private FITSHeaderItemInt xBin;
        private FITSHeaderItemInt yBin;
        private FITSHeaderItemDouble exposure;
        private FITSHeaderItemBool isColour;
        private FITSHeaderItemDateTime dateObs;
        private FITSHeaderItemInt bayOffX;
        private FITSHeaderItemInt bayOffY;
        private FITSHeaderItemUShortNull gain;
        private FITSHeaderItemUShortNull offset;
        private FITSHeaderItemUShortNull filter;
        private FITSHeaderItemDoubleNull setTemp;
        private FITSHeaderItemDoubleNull ccdTemp;

        /// <summary>
        /// WriteTo walks this list, so it decides which typed items can be written. Items created
        /// without a value, such as NAXIS1 or XPIXSZ, are skipped until they get one.
        /// </summary>
        private SimpleArray<IFITSHeaderItemIO> standardHeaders; // the standard
        private SimpleArray<IFITSHeaderItemIO> otherItems;

        public FITSHeader()
        {
            standardHeaders = new SimpleArray<IFITSHeaderItemIO>();
            // Items built with a value are written even if never set. These are SIMPLE=T,
            // BITPIX=16, NAXIS=2, BSCALE=1, BZERO=0, XBINNING=1, YBINNING=1 and EXPTIME=0.
            isSimple = standardHeaders.Add(new FITSHeaderItemBool(FSimple, true), true);

            nDataBits = standardHeaders.Add(new FITSHeaderItemInt(FBitPix, 16), true);
            nAxes = standardHeaders.Add(new FITSHeaderItemInt(FNAxis, 2), true);
            width = standardHeaders.Add(new FITSHeaderItemInt(FNAxis1), true);
            height = standardHeaders.Add(new FITSHeaderItemInt(FNAxis2), true);

            up = standardHeaders.Add(new FITSHeaderItemInt(FNAxis3), true);

            bScale = standardHeaders.Add(new FITSHeaderItemDouble(FBScale, BScaleDefault), true);
            bZero = standardHeaders.Add(new FITSHeaderItemDouble(FBZero, 0), true);

            xPixSize = standardHeaders.Add(new FITSHeaderItemDouble(FXPixSize), true);
            yPixSize = standardHeaders.Add(new FITSHeaderItemDouble(FYPixSize), true);
            xBin = standardHeaders.Add(new FITSHeaderItemInt(FXBinning, 1), true);
            yBin = standardHeaders.Add(new FITSHeaderItemInt(FYBinning, 1), true);
            exposure = standardHeaders.Add(new FITSHeaderItemDouble(FExposure, 0), true);
            isColour = standardHeaders.Add(new FITSHeaderItemBool(FIsColour), true);
            dateObs = standardHeaders.Add(new FITSHeaderItemDateTime(FDateObs), true);
            bayOffX = standardHeaders.Add(new FITSHeaderItemInt(FBayOffX), true);
            bayOffY = standardHeaders.Add(new FITSHeaderItemInt(FBayOffY), true);
            gain = standardHeaders.Add(new FITSHeaderItemUShortNull(FGain), true);
            offset = standardHeaders.Add(new FITSHeaderItemUShortNull(FOffset), true);
            filter = standardHeaders.Add(new FITSHeaderItemUShortNull(FFilter), true);
            setTemp = standardHeaders.Add(new FITSHeaderItemDoubleNull(FSetTemp), true);
            ccdTemp = standardHeaders.Add(new FITSHeaderItemDoubleNull(FCCDTemp), true);

            otherItems = new SimpleArray<IFITSHeaderItemIO>();
        }

        /// <summary>
        /// Fills the header for an image being saved. The keyword values come from details, and
        /// is8Bit switches BITPIX and BZERO.
        /// </summary>
        public FITSHeader(IImageDetails details, bool? imageIsColour, bool is8Bit = false)
            : this()
        {
            if (is8Bit)
            {
                nDataBits.ActualValue = 8;
            }
            nAxes.ActualValue = 2;
            width.ActualValue = details.Width;
            height.ActualValue = details.Height;
            xPixSize.ActualValue = details.XPixelMicrons;
            yPixSize.ActualValue = details.YPixelMicrons;
            xBin.ActualValue = details.XBin;
            yBin.ActualValue = details.YBin;
            exposure.ActualValue = details.ExposureTime.TotalSeconds;
            // A null imageIsColour leaves ISCOLOUR without a value, so no ISCOLOUR card is
            // written.
            if (imageIsColour != null)
            {
                isColour.ActualValue = imageIsColour.Value;
            }
            dateObs.ActualValue = details.DateObs;
            bayOffX.ActualValue = details.XBayerOffset;
            bayOffY.ActualValue = details.YBayerOffset;
            // Null gain, offset, filter or temperatures keep those cards out of the output.
            gain.ActualValue = details.Gain;
            offset.ActualValue = details.Offset;
            filter.ActualValue = details.Filter;
            setTemp.ActualValue = details.SetTemp;
            ccdTemp.ActualValue = details.CCDTemp;
            // For example, a 16-bit image gets BITPIX 16, BZERO 32768 and BSCALE 1, while an 8-bit
            // one gets BITPIX 8, BZERO 0 and BSCALE 1.
            bZero.ActualValue = is8Bit ? 0 : BZeroDefault;
            bScale.ActualValue = BScaleDefault;
        }

        public FITSHeaderAddStatus TryAddLine(string line)
        {
            // Cards are fixed at 80 characters; any other length is rejected before any slicing,
            // so the Substring calls below cannot go out of range.
            if (line.Length != 80)
            {
                return FITSHeaderAddStatus.Error;
            }
            // keyword field    cols 0-7                        Keyword followed by optional "= "
            // value field      cols 10-29                      Value in right, text in single quotes
            // comment field    cols 31-79                      Comment
            string keyword = line.Substring(0, 8);
            if (keyword.StartsWith("END"))
            {
                return FITSHeaderAddStatus.End;
            }
            // The value area runs from column 10 to the end of the card, 70 characters in all,
            // including any comment.
            string value = line.Substring(10, 70);
            string comment = string.Empty;
            bool hasValue = false;
            // Without "= " in columns 8 and 9 the card has no value, and FITSHeaderItem then
            // stores an empty value.
            if (line[8] == '=' && line[9] == ' ')
            {
                hasValue = true;
            }
            // A '/' at index 0 is not taken as a comment start, because the test needs i > 0.
            int i = value.IndexOf('/');
            if (i > 0)
            {
                // extract comment
                comment = value.Substring(i + 1);
                // i - 1 also drops the character just before the slash. For example, for 18 spaces
                // then "16 / bits", i is 21, the value keeps its first 20 characters and the
                // comment becomes " bits", trimmed later.
                value = value.Substring(0, i - 1);
            }
            // FITSHeaderItem trims the keyword, so "NAXIS1  " becomes "NAXIS1" and matches the
            // case labels in AddItem.
            this.AddItem(new FITSHeaderItem(keyword, hasValue, value, comment));
            return FITSHeaderAddStatus.Added;
        }

        private void AddItem(FITSHeaderItem item)
        {
            //  Some parsers expect to find the SIMPLE keyword in columns 1-6 of the first header record (see [H2] ) - 
            switch (item.Keyword)
            {
                case FSimple:
                    isSimple.TryReadFrom(item.Value);
                    break;
                case FBitPix:
                    nDataBits.TryReadFrom(item.Value);
                    break;
                case FNAxis:
                    nAxes.TryReadFrom(item.Value);
                    break;
                case FNAxis1:
                    width.TryReadFrom(item.Value);
                    break;
                case FNAxis2:
                    height.TryReadFrom(item.Value);
                    break;
                case FNAxis3:
                    up.TryReadFrom(item.Value);
                    break;
                case FXBinning:
                    xBin.TryReadFrom(item.Value);
                    break;

                case FYBinning:
                    yBin.TryReadFrom(item.Value);
                    break;

                case FBScale:
                    bScale.TryReadFrom(item.Value);
                    break;

                case FBZero:
                    bZero.TryReadFrom(item.Value);
                    break;

                case FXPixSize:
                    xPixSize.TryReadFrom(item.Value);
                    break;

                case FYPixSize:
                    yPixSize.TryReadFrom(item.Value);
                    break;

                case FExposure:
                    exposure.TryReadFrom(item.Value);
                    break;

                case FIsColour:
                    isColour.TryReadFrom(item.Value);
                    break;

                case FDateObs:
                    dateObs.TryReadFrom(item.Value);
                    break;

                case FBayOffX:
                    bayOffX.TryReadFrom(item.Value);
                    break;

                case FBayOffY:
                    bayOffY.TryReadFrom(item.Value);
                    break;

                case FGain:
                    gain.TryReadFrom(item.Value);
                    break;

                case FOffset:
                    offset.TryReadFrom(item.Value);
                    break;

                case FFilter:
                    filter.TryReadFrom(item.Value);
                    break;

                case FSetTemp:
                    setTemp.TryReadFrom(item.Value);
                    break;

                case FCCDTemp:
                    ccdTemp.TryReadFrom(item.Value);
                    break;

                default:
                    // Unknown keywords, including cards without a value, are kept here. WriteTo
                    // emits only those whose HasValue is true.
                    otherItems.Add(item, true);
                    break;
            }
        }

        /// <summary>
        /// Writes the cards in order: standard items, then other items, then END, then padding. The
        /// padding count assumes every card written is 80 characters.
        /// </summary>
        public void WriteTo(StreamWriter writer)
        {
            // we need to count the header cards until we write the End keyword, 
            // at this point we'll then know the number of bytes was have written
            int nhdr = 1;
            // Each typed value string is 70 characters and the keyword string is 10, giving one
            // 80-character card.
            foreach (IFITSHeaderItemIO item in standardHeaders)
            {
                if (item.HasValue)
                {
                    string keyword = FITSHeaderItem.GetKeywordString(item.Keyword);
                    string value = item.GetValueString();
                    writer.Write("{0}{1}", keyword, value);
                    nhdr++;
                }
            }
            foreach (IFITSHeaderItemIO item in otherItems)
            {
                if (item.HasValue)
                {
                    string keyword = FITSHeaderItem.GetKeywordString(item.Keyword);
                    string value = item.GetValueString();
                    writer.Write("{0}{1}", keyword, value);
                    nhdr++;
                }
            }

            // End header unit
            writer.Write(EndString);

            // FITS Primary header uint is modulo 2880 size, 
            // so pad with spaces
            int size = ((nhdr + 35) / 36) * 2880;
            // 36 cards of 80 bytes fill one 2880-byte block, so the card count is rounded up to
            // whole blocks. For example, 10 cards (nhdr includes END) give size 2880, hdrlen 800
            // and npad 2080, and 37 cards give 5760.
            int hdrlen = nhdr * 80;
            int npad = size - hdrlen;
            writer.Write(FITSHeaderItem.CreateBlank(npad));
            // The flush ensures the header bytes reach the stream before the caller writes pixel
            // data after them.
            writer.Flush();
        }

        public void AddHeader(string title, string value)
        {
            // The added card is written after all standard cards as a quoted string. A title
            // longer than 8 characters is cut to 8 on write.
            otherItems.Add(new FITSHeaderItemString(title, value), true);
        }

        //  Required keywords    cols. 1-8   `SIMPLE','BITPIX','NAXIS','END '
        public bool IsSimple
        {
            // Typed getters return the stored value even when the card is absent, so an unset
            // integer reads as 0 and an unset bool as false.
            get { return this.isSimple.ActualValue; }
            set { this.isSimple.ActualValue = value; }
        }

        public int NmrDataBits
        {
            get { return this.nDataBits.ActualValue; }
            set { this.nDataBits.ActualValue = value; }
        }

        public int NmrAxes
        {
            get { return this.nAxes.ActualValue; }
            set { this.nAxes.ActualValue = value; }
        }

        public int Width
        {
            // Width and Height read 0 until NAXIS1 or NAXIS2 is set or parsed.
            get { return this.width.ActualValue; }
            set { this.width.ActualValue = value; }
        }

        public int Height
        {
            get { return this.height.ActualValue; }
            set { this.height.ActualValue = value; }
        }

        public int Up
        {
            get { return this.up.ActualValue; }
            set { this.up.ActualValue = value; }
        }

        public double BScale
        {
            get { return this.bScale.ActualValue; }
            set { this.bScale.ActualValue = value; }
        }

        public double BZero
        {
            get { return this.bZero.ActualValue; }
            set { this.bZero.ActualValue = value; }
        }

        public double XPixSize
        {
            get { return this.xPixSize.ActualValue; }
            set { this.xPixSize.ActualValue = value; }
        }

        public double YPixSize
        {
            get { return this.yPixSize.ActualValue; }
            set { this.yPixSize.ActualValue = value; }
        }

        public int XBinning
        {
            get { return this.xBin.ActualValue; }
            set { this.xBin.ActualValue = value; }
        }

        public int YBinning
        {
            get { return this.yBin.ActualValue; }
            set { this.yBin.ActualValue = value; }
        }

        public double ExposureSecs
        {
            get { return this.exposure.ActualValue; }
            set { this.exposure.ActualValue = value; }
        }

        public bool HasColourValue
        {
            // This distinguishes an absent ISCOLOUR card from one that says F, since IsColour
            // returns false in both cases.
            get { return this.isColour.HasValue; }
        }

        public bool IsColour
        {
            get { return this.isColour.ActualValue; }
            set { this.isColour.ActualValue = value; }
        }

        public DateTime DateObs
        {
            get { return this.dateObs.ActualValue; }
            set { this.dateObs.ActualValue = value; }
        }

        public int BayOffX
        {
            get { return this.bayOffX.ActualValue; }
            set { this.bayOffX.ActualValue = value; }
        }

        public int BayOffY
        {
            get { return this.bayOffY.ActualValue; }
            set { this.bayOffY.ActualValue = value; }
        }

        public ushort? Gain
        {
            // Null means the GAIN card is absent, both after reading and for writing.
            get { return this.gain.ActualValue; }
            set { this.gain.ActualValue = value; }
        }

        public ushort? Offset
        {
            get { return this.offset.ActualValue; }
            set { this.offset.ActualValue = value; }
        }

        public ushort? Filter
        {
            get { return this.filter.ActualValue; }
            set { this.filter.ActualValue = value; }
        }

        public double? SetTemp
        {
            get { return this.setTemp.ActualValue; }
            set { this.setTemp.ActualValue = value; }
        }

        public double? CCDTemp
        {
            get { return this.ccdTemp.ActualValue; }
            set { this.ccdTemp.ActualValue = value; }
        }

        public IArray<IFITSHeaderItemIO> OtherItems
        {
            // These are reserved terms to be used with standard units, when appropriate. 
            // Some are standard to describe the format of the file and are not used for the interpretation of the data,
            // e.g., SIMPLE, NAXIS, NEXTEND, EXTENSION, while others should be used to describe the data in any FITS file, 
            // e.g., BITPIX, EXTLEVEL, EXTVER (for complete lists see [H1]-[H3]). 

            // [H1]  H. Bond, P. Grosbol, D. Wells, B. Warnock and E.W. Greisen, 
            // Definition of the Flexible Image Transport System (FITS) Proceedings of 
            // NOST MegaFITS Meeting, ed. P. Grosbol and R Hanisch, ESO (1988).
            get { return this.otherItems; }
        }
        /// <summary>
        /// "END" followed by 77 spaces forms an 80-character card, which is counted in nhdr's
        /// starting value of 1.
        /// </summary>
        private static string EndString = String.Format("{0}{1}", "END", FITSHeaderItem.CreateBlank(77));
    }
}
