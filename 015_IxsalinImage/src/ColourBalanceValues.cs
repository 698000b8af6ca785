/*
 * Holds colour balance numbers in two forms: plain doubles and observable ranges.
 * ColourBalanceDetails keeps six doubles, an offset and a stretch for each of red, green and blue,
 * and the auto calculators inherit it. ColourBalance exposes the same six values as observable
 * ranges and picks a calculator from ColourBalanceType and UseOriginalCB. It runs that calculator
 * on a supplied or latest colour image and writes the results into the ranges while a flag mutes
 * its own change handler. A range edit that no longer matches the calculator's last result
 * switches the type to Manual, after which images stop changing the values.
 */
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Holds the details of a colour balance calculation
    /// </summary>
    public class ColourBalanceDetails : IColourBalanceDetails
    {
        public ColourBalanceDetails()
        {
            this.Reset();
        }

        /// <summary>
        /// Reset runs first through this(), then the values are copied. SetFrom reads .Value.Value
        /// on every range, so a null colourBalance or a null range throws.
        /// </summary>
        public ColourBalanceDetails(IColourBalance colourBalance)
            : this()
        {
            this.SetFrom(colourBalance);
        }

        public ColourBalanceDetails(IColourBalanceDetails details)
            : this()
        {
            this.SetFrom(details);
        }

        /// <summary>
        /// Create a new colour balance based on the values provided
        /// </summary>
        /// <param name="redOffset"></param>
        /// <param name="redStretch"></param>
        /// <param name="greenOffset"></param>
        /// <param name="greenStretch"></param>
        /// <param name="blueOffset"></param>
        /// <param name="blueStretch"></param>
        public ColourBalanceDetails(double redOffset, double redStretch, double greenOffset, double greenStretch, double blueOffset, double blueStretch)
        {         
            // This constructor does not chain to this(). That works only because it assigns all
            // six properties; a new property would start at its type default here.
            this.RedOffset = redOffset;
            this.RedStretch = redStretch;
            this.GreenOffset = greenOffset;
            this.GreenStretch = greenStretch;
            this.BlueOffset = blueOffset;
            this.BlueStretch = blueStretch;
        }

        /// <summary>
        /// Reset the balance to the default value
        /// </summary>
        public void Reset()
        {
            // Offsets 0 and stretches 1.0 are the neutral values. AutoColourBalanceCalculatorNone
            // returns exactly these, and the stretch calculator keeps a channel at 1.0 when its
            // peak is zero.
            this.RedOffset = 0;
            this.RedStretch = 1.0;
            this.GreenOffset = 0;
            this.GreenStretch = 1.0;
            this.BlueOffset = 0;
            this.BlueStretch = 1.0;
        }

        /// <summary>
        /// Set from another balance
        /// </summary>
        /// <param name="colourBalance"></param>
        public void SetFrom(IColourBalance colourBalance)
        {
            // Fields are assigned in order. An exception while reading a later channel leaves the
            // earlier channels already overwritten.
            this.RedOffset = colourBalance.RedOffset.Value.Value;
            this.RedStretch = colourBalance.RedStretch.Value.Value;
            this.GreenOffset = colourBalance.GreenOffset.Value.Value;
            this.GreenStretch = colourBalance.GreenStretch.Value.Value;
            this.BlueOffset = colourBalance.BlueOffset.Value.Value;
            this.BlueStretch = colourBalance.BlueStretch.Value.Value;
        }

        /// <summary>
        /// Set from the detail
        /// </summary>
        /// <param name="details"></param>
        public void SetFrom(IColourBalanceDetails details)
        {
            // A null details throws on the first read, before any field is changed.
            this.RedOffset = details.RedOffset;
            this.RedStretch = details.RedStretch;
            this.GreenOffset = details.GreenOffset;
            this.GreenStretch = details.GreenStretch;
            this.BlueOffset = details.BlueOffset;
            this.BlueStretch = details.BlueStretch;
        }

        /// <summary>
        /// Get or Set the Red Offset
        /// </summary>
        public double RedOffset { get; set; }

        /// <summary>
        /// Get or Set the Red Stretch
        /// </summary>
        public double RedStretch { get; set; }

        /// <summary>
        /// Get or Set the Green Offset
        /// </summary>
        public double GreenOffset { get; set; }

        /// <summary>
        /// Get or Set the Green Stretch
        /// </summary>
        public double GreenStretch { get; set; }

        /// <summary>
        /// Get or Set the Blue Offset
        /// </summary>
        public double BlueOffset { get; set; }

        /// <summary>
        /// Get or Set the Blue Stretch
        /// </summary>
        public double BlueStretch { get; set; }
    }
       
    /// <summary>
    /// Represents the colour balance for a colour camera
    /// </summary>
    public class ColourBalance : BaseSimpleUpdatable, IColourBalance
    {
        /// <summary>
        /// A public, non-readonly static that every new ColourBalance reads when it creates
        /// ColourBalanceType. Changing it affects only instances built afterwards.
        /// </summary>
        public static AutoColourBalanceCalculatorType ColourBalanceTypeDefault = AutoColourBalanceCalculatorType.AutoAdjust;
        /// <summary>
        /// Holds one of the shared static calculators from AutoColourBalanceCalculators. Its result
        /// fields therefore reflect the last SetFrom by any ColourBalance using that calculator. It
        /// starts as the stretch calculator, which fits the default AutoAdjust with UseOriginalCB
        /// false.
        /// </summary>
        private IAutoColourBalanceCalculator autoBalanceCalculator;

        /// <summary>
        /// Read only when the calculator changes, so the new calculator can be applied at once to
        /// the last image seen.
        /// </summary>
        private ISmartFireAndForget<IPreFilteredImage> latestImage;

        /// <summary>
        /// Constructor
        /// </summary>
        public ColourBalance(ISmartFireAndForget<IPreFilteredImage> latestImage)
        {
            this.latestImage = latestImage;

            //create a linear scale from -60000 to 60000
            this.RedOffset = SmartRangeDouble.CreateLinear(-60000, 60000, 0, 2.0);
            // Stretches span 0.1 to 5.0 with 1.0, Reset's neutral value, as the third argument. A
            // calculated stretch can exceed this span: green peak 600 and red peak 100 give 6.0.
            this.RedStretch = SmartRangeDouble.CreateLinear(0.1, 5.0, 1.0, 0.01);

            this.GreenOffset = SmartRangeDouble.CreateLinear(-60000, 60000, 0, 2.0);
            this.GreenStretch = SmartRangeDouble.CreateLinear(0.1, 5.0, 1.0, 0.01);

            this.BlueOffset = SmartRangeDouble.CreateLinear(-60000, 60000, 0, 2.0);
            this.BlueStretch = SmartRangeDouble.CreateLinear(0.1, 5.0, 1.0, 0.01);

            this.UseOriginalCB = new SmartHandler<bool>(false);
            this.ColourBalanceType = new SmartHandler<AutoColourBalanceCalculatorType>(ColourBalanceTypeDefault);
            this.autoBalanceCalculator = AutoColourBalanceCalculators.AdjustStretch;

            // CheckValues is attached to each of the six values. AssertAutoBalance raises
            // isUpdating around its own writes so they are not taken for hand edits.
            AddListen(this.RedOffset.Value, CheckValues);
            AddListen(this.RedStretch.Value, CheckValues);
            AddListen(this.GreenOffset.Value, CheckValues);
            AddListen(this.GreenStretch.Value, CheckValues);
            AddListen(this.BlueOffset.Value, CheckValues);
            AddListen(this.BlueStretch.Value, CheckValues);

            // Changing the type or the original-balance flag re-picks the calculator. CheckValues
            // setting the type to Manual also reaches here, but no case matches Manual, so the
            // calculator stays as it was.
            AddListen(this.UseOriginalCB, AssertAutoColourBalance);
            AddListen(this.ColourBalanceType, AssertAutoColourBalance);
        }

        /// <summary>
        /// True only during AssertAutoBalance's six writes.
        /// </summary>
        private bool isUpdating = false;

        /// <summary>
        /// Compares each range with the calculator's last result using exact double equality, and
        /// any difference counts as a hand edit.
        /// </summary>
        private void CheckValues()
        {
            if (isUpdating == true)
            {
                return;
            }
            bool wasChanged = false;

            if (this.RedOffset.Value.Value != this.autoBalanceCalculator.RedOffset)
            {
                wasChanged = true;
            }
            if (this.RedStretch.Value.Value != this.autoBalanceCalculator.RedStretch)
            {
                wasChanged = true;
            }

            if (this.GreenOffset.Value.Value != this.autoBalanceCalculator.GreenOffset)
            {
                wasChanged = true;
            }
            if (this.GreenStretch.Value.Value != this.autoBalanceCalculator.GreenStretch)
            {
                wasChanged = true;
            }

            if (this.BlueOffset.Value.Value != this.autoBalanceCalculator.BlueOffset)
            {
                wasChanged = true;
            }
            if (this.BlueStretch.Value.Value != this.autoBalanceCalculator.BlueStretch)
            {
                wasChanged = true;
            }

            // Example: the calculator gave RedStretch 1.25 and a user sets 1.30, so the type
            // becomes Manual and one update fires. Setting it back to 1.25 later compares equal
            // and raises nothing from here.
            if (wasChanged == true)
            {
                //mark this as manual since someone changed the values directly
                this.ColourBalanceType.Value = AutoColourBalanceCalculatorType.Manual;

                this.FireUpdated();
            }
        }

        private void AssertAutoColourBalance()
        {
            // There is no case for Manual. Choosing Manual keeps the current calculator, and
            // AssertAutoBalance's early return stops automatic updates.
            switch (this.ColourBalanceType.Value)
            {
                case AutoColourBalanceCalculatorType.None:
                    SetAutoColourBalanceCalculator(AutoColourBalanceCalculators.None);
                    break;

                case AutoColourBalanceCalculatorType.AutoAdjust:
                    //determine which to use: the original balance adjusts offset, otherwise adjust stretch
                    if (this.UseOriginalCB.Value == true)
                    {
                        // Offset mode shifts red and blue so their histogram peak positions line
                        // up with green's. Peaks of green 800, red 500 and blue 900 give RedOffset
                        // 300 and BlueOffset -100.
                        SetAutoColourBalanceCalculator(AutoColourBalanceCalculators.AdjustOffset);
                    }
                    else
                    {
                        // Stretch mode scales instead: a green peak of 800 and a red peak of 400
                        // give RedStretch 2.0. A red peak at 0 leaves RedStretch at Reset's 1.0.
                        SetAutoColourBalanceCalculator(AutoColourBalanceCalculators.AdjustStretch);
                    }
                    break;
            }
        }

        /// <summary>
        /// A non-colour image becomes null through the as cast, and AssertAutoBalance ignores it.
        /// </summary>
        public void SetImage(IImage image)
        {
            this.AssertAutoBalance(image as IColourImage);
        }

        /// <summary>
        /// A null calculator falls back to None. The chosen calculator is then applied straight
        /// away to the latest image, if any, rather than waiting for the next SetImage.
        /// </summary>
        private void SetAutoColourBalanceCalculator(IAutoColourBalanceCalculator calculator)
        {
            if (calculator == null)
            {
                this.autoBalanceCalculator = AutoColourBalanceCalculators.None;
            }
            else
            {
                this.autoBalanceCalculator = calculator;
            }

            this.latestImage.PerformOnLatest(image =>
                {
                    if (image != null)
                    {
                        this.AssertAutoBalance(image.Image as IColourImage);
                    }
                });
            
        }

        /// <summary>
        /// Manual mode or a null image returns before anything is touched. Otherwise the calculator
        /// computes, its six results are written, and one FireUpdated covers the whole batch.
        /// </summary>
        private void AssertAutoBalance(IColourImage colourImage)
        {
            //only automatically update the colour balance if automatic
            if (this.ColourBalanceType.Value == AutoColourBalanceCalculatorType.Manual)
            {
                return;
            }

            if (colourImage == null)
            {
                return;
            }

            this.autoBalanceCalculator.SetFrom(colourImage);

            // Raised so CheckValues returns at once instead of comparing half-written values
            // against the calculator and switching the type to Manual.
            isUpdating = true;
            this.RedOffset.Value.Value = this.autoBalanceCalculator.RedOffset;
            this.RedStretch.Value.Value = this.autoBalanceCalculator.RedStretch;

            this.GreenOffset.Value.Value = this.autoBalanceCalculator.GreenOffset;
            this.GreenStretch.Value.Value = this.autoBalanceCalculator.GreenStretch;

            this.BlueOffset.Value.Value = this.autoBalanceCalculator.BlueOffset;
            this.BlueStretch.Value.Value = this.autoBalanceCalculator.BlueStretch;
            isUpdating = false;

            this.FireUpdated();
        }

        #region IColourBalance Members

        /// <summary>
        /// Assigned once in the constructor. Callers change the values inside, not the range
        /// objects, so the listeners added there stay attached.
        /// </summary>
        public ISmartRangeDouble RedOffset { get; private set; }
        public ISmartRangeDouble RedStretch { get; private set; }
        
        public ISmartRangeDouble GreenOffset { get; private set; }
        public ISmartRangeDouble GreenStretch { get; private set; }
        
        public ISmartRangeDouble BlueOffset { get; private set; }
        public ISmartRangeDouble BlueStretch { get; private set; }

        public ISetableSmartHandler<AutoColourBalanceCalculatorType> ColourBalanceType { get; private set; }
        public ISetableSmartHandler<bool> UseOriginalCB { get; private set; }
        #endregion
    }
    
}
