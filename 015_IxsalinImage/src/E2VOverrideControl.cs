/*
 * Mirrors a set of override settings onto the camera's specific options. Each public handler has a
 * listener that writes its value into a matching option. The boolean switches are grouped into two
 * ordered lists, and the states in each list are packed into one integer bitmask. The eight DAC
 * ranges are picked from a fixed table of scaled values and written back as integer counts. When
 * the camera reports whether the override option exists, HasOverride follows that report and the
 * current switch, wave period and both masks are written again.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public class E2VOverrideControl : BaseListener, IOverrideControl
    {
        private readonly ICamera2 camera;
        /// <summary>
        /// Follows the HasOption state of the camera's override option. Only the listener in the
        /// constructor sets it, and callers see it read-only through HasOverride.
        /// </summary>
        private readonly SmartHandler<bool> hasOverride = new SmartHandler<bool>(false);
        /// <summary>
        /// Bit order of the voltage-regulator mask is the order of insertion, so the first handler
        /// added is bit 0.
        /// </summary>
        private readonly SimpleArray<ISmartHandler<bool>> voltageRegulators = new SimpleArray<ISmartHandler<bool>>();
        /// <summary>
        /// The wave-enable mask follows the same rule: a handler's position in this list is its bit
        /// position in the written integer.
        /// </summary>
        private readonly SimpleArray<ISmartHandler<bool>> waveEn = new SimpleArray<ISmartHandler<bool>>();

        /// <summary>
        /// Step between neighbouring DAC table entries. The same factor divides a chosen value back
        /// into a count, so both directions of the conversion stay consistent.
        /// </summary>
        private readonly double mvPerVal = 1221.001221001221 / 1000;
        /// <summary>
        /// Holds one entry per count from 0 to 4095, so every count fits in 12 bits.
        /// </summary>
        private readonly double[] dacValues = new double[4096];

        public E2VOverrideControl(ICamera2 camera)
        {
            this.camera = camera;
            var cso = camera.CameraSpecificOptions;
            this.Override = new SmartHandler<bool>(false);
            // Each change of Override is copied straight into the camera's override flag.
            this.AddListen(this.Override, b => { cso.E2VOverride.Value.Value = b; }, false);


            this.WavePeriod = SmartRangeInt.CreateLinear(1, 10000, 100, 1);
            this.AddListen(this.WavePeriod.Value, i => { cso.E2VOverrideWavePeriod.Value.Value.Value = i; }, false);


            // Call order fixes bit positions: OpAmpEn is bit 0 and Ddrain is bit 10, so moving or
            // inserting a line here changes the mask the camera receives.
            this.OpAmpEn = AddVoltageReg();
            this.SubsEn = AddVoltageReg();
            this.V20En = AddVoltageReg();
            this.OGEn0 = AddVoltageReg();
            this.OGEn1 = AddVoltageReg();
            this.OdrainEn = AddVoltageReg();
            this.V32BoostEn = AddVoltageReg();
            this.DdrainEn = AddVoltageReg();
            this.RdrainEn = AddVoltageReg();
            this.OG2Gain = AddVoltageReg();
            this.Ddrain = AddVoltageReg();

            // The 16 wave enables use the same scheme: VC0-VC3 are bits 0-3, HC0-HC5 are bits 4-9
            // and CtrlIn0-CtrlIn5 are bits 10-15.
            this.VC0 = AddWaveEn();
            this.VC1 = AddWaveEn();
            this.VC2 = AddWaveEn();
            this.VC3 = AddWaveEn();

            this.HC0 = AddWaveEn();
            this.HC1 = AddWaveEn();
            this.HC2 = AddWaveEn();
            this.HC3 = AddWaveEn();
            this.HC4 = AddWaveEn();
            this.HC5 = AddWaveEn();

            this.CtrlIn0 = AddWaveEn();
            this.CtrlIn1 = AddWaveEn();
            this.CtrlIn2 = AddWaveEn();
            this.CtrlIn3 = AddWaveEn();
            this.CtrlIn4 = AddWaveEn();
            this.CtrlIn5 = AddWaveEn();


            // Filled before any CreateDAC call because each DAC's selectable list is built from
            // this array. Entry a is a * mvPerVal, so entry 1000 is about 1221.0.
            for (int a = 0; a < 4096; a++)
            {
                dacValues[a] = a * mvPerVal;
            }

            DAC0 = CreateDAC(cso.E2VDAC0);
            DAC1 = CreateDAC(cso.E2VDAC1);

            DAC2 = CreateDAC(cso.E2VDAC2);
            DAC3 = CreateDAC(cso.E2VDAC3);

            DAC4 = CreateDAC(cso.E2VDAC4);
            DAC5 = CreateDAC(cso.E2VDAC5);

            DAC6 = CreateDAC(cso.E2VDAC6);
            DAC7 = CreateDAC(cso.E2VDAC7);

            // When the option's availability changes, the flag, wave period and both masks are
            // pushed again, so the camera gets the current state even if it was set before the
            // option existed.
            this.AddListen(cso.E2VOverride.HasOption, b =>
                {
                    this.hasOverride.Value = b;

                    cso.E2VOverride.Value.Value = this.Override.Value;
                    cso.E2VOverrideWavePeriod.Value.Value.Value = this.WavePeriod.Value.Value;
                    UpdateVoltageReg();
                    UpdateWaveEn();
                }, true);
        }

        private ISetableSmartHandler<bool> AddVoltageReg()
        {
            var handler = this.voltageRegulators.Add(new SmartHandler<bool>(false), true);
            this.AddListen(handler, UpdateVoltageReg, false);
            return handler;
        }

        /// <summary>
        /// Rebuilds the whole mask from every handler on each change instead of flipping one bit,
        /// so the written value always matches all current states. For example, OpAmpEn and V20En
        /// on with the rest off gives 1 + 4 = 5.
        /// </summary>
        private void UpdateVoltageReg()
        {
            int num = 0;
            int count = this.voltageRegulators.Count;
            int power = 1;
            for (int a = 0; a < count; a++)
            {
                if (this.voltageRegulators[a].Value)
                {
                    num += power;
                }
                // power doubles per entry, so entry a contributes 2^a. With 11 entries the mask is
                // at most 2047.
                power <<= 1;
            }
            camera.CameraSpecificOptions.E2VOverrideVoltageReg.Value.Value.Value = num;
        }

        private ISetableSmartHandler<bool> AddWaveEn()
        {
            var handler = this.waveEn.Add(new SmartHandler<bool>(false), true);
            this.AddListen(handler, UpdateWaveEn, false);
            return handler;
        }

        /// <summary>
        /// Same packing for the wave enables. For example, VC1 and HC0 on gives 2 + 16 = 18, and
        /// all 16 on gives 65535.
        /// </summary>
        private void UpdateWaveEn()
        {
            int num = 0;
            int count = this.waveEn.Count;
            int power = 1;
            for (int a = 0; a < count; a++)
            {
                if (this.waveEn[a].Value)
                {
                    num += power;
                }
                power <<= 1;
            }
            camera.CameraSpecificOptions.E2VOverrideWaveEn.Value.Value.Value = num;
        }

        /// <summary>
        /// Each DAC offers the values of dacValues as its choices. A selection is divided by
        /// mvPerVal and rounded to the nearest integer, so picking entry 1000 (about 1221.0) writes
        /// 1000 to the option.
        /// </summary>
        private ISmartRangeDouble CreateDAC(ICameraSpecificOptionUShortRange option)
        {
            var handler = SmartRangeDouble.CreateList(this.dacValues);
            this.AddListen(handler.Value, () =>
            {
                option.Value.Value.Value = Equation.ClosestInt(handler.Value.Value / this.mvPerVal);
            }, false);
            return handler;
        }


        /// <summary>
        /// Read-only view of the availability flag, which the view model watches.
        /// </summary>
        public ISmartHandler<bool> HasOverride
        {
            get { return this.hasOverride; }
        }

        public ISetableSmartHandler<bool> Override { get; private set; }
        public ISmartRangeInt WavePeriod { get; private set; }


        public ISetableSmartHandler<bool> OpAmpEn { get; private set; }
        public ISetableSmartHandler<bool> SubsEn { get; private set; }
        public ISetableSmartHandler<bool> V20En { get; private set; }
        public ISetableSmartHandler<bool> OGEn0 { get; private set; }
        public ISetableSmartHandler<bool> OGEn1 { get; private set; }
        public ISetableSmartHandler<bool> OdrainEn { get; private set; }
        public ISetableSmartHandler<bool> V32BoostEn { get; private set; }
        public ISetableSmartHandler<bool> DdrainEn { get; private set; }
        public ISetableSmartHandler<bool> RdrainEn { get; private set; }
        public ISetableSmartHandler<bool> OG2Gain { get; private set; }
        public ISetableSmartHandler<bool> Ddrain { get; private set; }

        public ISetableSmartHandler<bool> VC0 { get; private set; }
        public ISetableSmartHandler<bool> VC1 { get; private set; }
        public ISetableSmartHandler<bool> VC2 { get; private set; }
        public ISetableSmartHandler<bool> VC3 { get; private set; }

        public ISetableSmartHandler<bool> HC0 { get; private set; }
        public ISetableSmartHandler<bool> HC1 { get; private set; }
        public ISetableSmartHandler<bool> HC2 { get; private set; }
        public ISetableSmartHandler<bool> HC3 { get; private set; }
        public ISetableSmartHandler<bool> HC4 { get; private set; }
        public ISetableSmartHandler<bool> HC5 { get; private set; }


        public ISetableSmartHandler<bool> CtrlIn0 { get; private set; }
        public ISetableSmartHandler<bool> CtrlIn1 { get; private set; }
        public ISetableSmartHandler<bool> CtrlIn2 { get; private set; }
        public ISetableSmartHandler<bool> CtrlIn3 { get; private set; }
        public ISetableSmartHandler<bool> CtrlIn4 { get; private set; }
        public ISetableSmartHandler<bool> CtrlIn5 { get; private set; }


        public ISmartRangeDouble DAC0 { get; private set; }
        public ISmartRangeDouble DAC1 { get; private set; }
        public ISmartRangeDouble DAC2 { get; private set; }
        public ISmartRangeDouble DAC3 { get; private set; }
        public ISmartRangeDouble DAC4 { get; private set; }
        public ISmartRangeDouble DAC5 { get; private set; }
        public ISmartRangeDouble DAC6 { get; private set; }
        public ISmartRangeDouble DAC7 { get; private set; }
    }
}
