/*
 * Keeps a long-lived copy of a camera's specific options, with one holder object per option, and
 * exposes those holders through the ICameraSpecificOptions properties. Set walks every holder and
 * either fills it from the matching property of a source options object or, when the source is
 * null, clears it. Clear is just Set(null), so both actions share one list of fields. The holder
 * fields are created once at construction and never reassigned here. A reference a caller takes
 * from any property therefore stays the same object across later Set and Clear calls and sees what
 * the next call puts into it.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image 
{
    /// <summary>
    /// Implements the same interface it reads from, so Set accepts any ICameraSpecificOptions,
    /// including another instance of this class.
    /// </summary>
    public class CameraSpecificOptionsHolder : ICameraSpecificOptions
    {
        /// <summary>
        /// Firmware version holders, filled in Set from the source's FX3Version and FPGAVersion.
        /// Like every field here, the instance is made once and only its contents change.
        /// </summary>
        private CameraSpecificOptionVersionHolder fx3Version = new CameraSpecificOptionVersionHolder();
        private CameraSpecificOptionVersionHolder fpgaVersion = new CameraSpecificOptionVersionHolder();

        /// <summary>
        /// The three gain/offset presets are filled with SetFrom rather than Set, unlike the other
        /// holders. The preset mode has its own settable holder, so the presets and the selected
        /// mode are copied independently.
        /// </summary>
        private CameraSpecificOptionGainOffsetPresetHolder goPresetLow = new CameraSpecificOptionGainOffsetPresetHolder();
        private CameraSpecificOptionGainOffsetPresetHolder goPresetMed = new CameraSpecificOptionGainOffsetPresetHolder();
        private CameraSpecificOptionGainOffsetPresetHolder goPresetHigh = new CameraSpecificOptionGainOffsetPresetHolder();
        /// <summary>
        /// Exposed as GOPresetMode and filled from options.GOPresetMode. The field name and the
        /// property name differ, so trace it by the property name.
        /// </summary>
        private CameraSpecificOptionSettableUShortHolder ixsalinHorizonGOPresetMode = new CameraSpecificOptionSettableUShortHolder();

        /// <summary>
        /// Range holders for the general custom gain and offset. They are separate objects from the
        /// DORVILIA custom gain and offset further down, and each pair is copied from its own
        /// source property.
        /// </summary>
        private CameraSpecificOptionUShortRangeHolder customGain = new CameraSpecificOptionUShortRangeHolder();
        private CameraSpecificOptionUShortRangeHolder customOffset = new CameraSpecificOptionUShortRangeHolder();
        private CameraSpecificOptionBoolHolder alternative = new CameraSpecificOptionBoolHolder();

        /// <summary>
        /// Unlike the option holders, gain and offset are SmartHandlerHolder instances. In Set they
        /// are handed the source's handler through SetHandler instead of having a value passed to
        /// Set.
        /// </summary>
        private SmartHandlerHolder<UInt16?> gain = new SmartHandlerHolder<UInt16?>();
        private SmartHandlerHolder<UInt16?> offset = new SmartHandlerHolder<UInt16?>();

        private CameraSpecificOptionBoolHolder evenIllumination = new CameraSpecificOptionBoolHolder();

        private CameraSpecificOptionBoolHolder padData = new CameraSpecificOptionBoolHolder();

        private CameraSpecificOptionSettableUShortHolder exposureSpeed = new CameraSpecificOptionSettableUShortHolder();
        /// <summary>
        /// Generic holder typed by the option's value type. The same
        /// CameraSpecificOptionHolder&lt;T&gt; shape serves the HDR mode, the supply mode and the
        /// DORVILIA modes below.
        /// </summary>
        private CameraSpecificOptionHolder<CameraSpecificOptionsBitSendMode> bitSendMode = new CameraSpecificOptionHolder<CameraSpecificOptionsBitSendMode>();

        private CameraSpecificOptionBoolHolder powerSaveDuringLongExposure = new CameraSpecificOptionBoolHolder();

        private CameraSpecificOptionUShortHolder sensorTemp = new CameraSpecificOptionUShortHolder();

        private CameraSpecificOptionBoolHolder windowHeater = new CameraSpecificOptionBoolHolder();

        private CameraSpecificOptionHolder<CameraSpecificOptionsHDRMode> hdrMode = new CameraSpecificOptionHolder<CameraSpecificOptionsHDRMode>();

        /// <summary>
        /// Four debug IO line holders, each cleared and copied on its own. A fifth line would need
        /// a field, a Clear call, a Set call and a getter, like any other option here.
        /// </summary>
        private CameraSpecificOptionsDebugIOLineHolder debugIOLine0 = new CameraSpecificOptionsDebugIOLineHolder();
        private CameraSpecificOptionsDebugIOLineHolder debugIOLine1 = new CameraSpecificOptionsDebugIOLineHolder();
        private CameraSpecificOptionsDebugIOLineHolder debugIOLine2 = new CameraSpecificOptionsDebugIOLineHolder();
        private CameraSpecificOptionsDebugIOLineHolder debugIOLine3 = new CameraSpecificOptionsDebugIOLineHolder();

        /// <summary>
        /// Supply mode plus start and end exposure delay ranges, each copied from the source
        /// property of the same name.
        /// </summary>
        private CameraSpecificOptionHolder<CameraSpecificOptionsSonyIMXA3V3SupplyMode> sonyIMXA3V3SupplyMode = new CameraSpecificOptionHolder<CameraSpecificOptionsSonyIMXA3V3SupplyMode>();
        private CameraSpecificOptionUShortRangeHolder sonyIMXA3V3StartExposureDelay = new CameraSpecificOptionUShortRangeHolder();
        private CameraSpecificOptionUShortRangeHolder sonyIMXA3V3EndExposureDelay = new CameraSpecificOptionUShortRangeHolder();

        private CameraSpecificOptionBoolHolder sonyIMXSensorIsPowered = new CameraSpecificOptionBoolHolder();
        private CameraSpecificOptionBoolHolder e2vGainADC1 = new CameraSpecificOptionBoolHolder();
        private CameraSpecificOptionUShortRangeHolder e2vOffsetADC1 = new CameraSpecificOptionUShortRangeHolder();

        private CameraSpecificOptionSettableUShortHolder e2vReadoutMode = new CameraSpecificOptionSettableUShortHolder();

        /// <summary>
        /// This holder is filled from options.QSILEDIndicator and returned by the QSILEDIndicator
        /// getter. Its neighbours use DORVILIA-prefixed property names on both sides.
        /// </summary>
        private CameraSpecificOptionBoolHolder dorviliaLEDIndicator = new CameraSpecificOptionBoolHolder();
        private CameraSpecificOptionBoolHolder dorviliaSound = new CameraSpecificOptionBoolHolder();
        private CameraSpecificOptionHolder<DORVILIA_FanMode> dorviliaFanMode = new CameraSpecificOptionHolder<DORVILIA_FanMode>();
        private CameraSpecificOptionHolder<DORVILIA_GainMode> dorviliaGainMode = new CameraSpecificOptionHolder<DORVILIA_GainMode>();
        private CameraSpecificOptionUShortRangeHolder dorviliaCustomGain = new CameraSpecificOptionUShortRangeHolder();
        private CameraSpecificOptionUShortRangeHolder dorviliaCustomOffset = new CameraSpecificOptionUShortRangeHolder();
        private CameraSpecificOptionHolder<DORVILIA_ShutterPriority> dorviliaShutterPriority = new CameraSpecificOptionHolder<DORVILIA_ShutterPriority>();
        private CameraSpecificOptionHolder<DORVILIA_AntiBloom> dorviliaAntiBloom = new CameraSpecificOptionHolder<DORVILIA_AntiBloom>();
        private CameraSpecificOptionHolder<DORVILIA_PreExposureFlush> dorviliaPreExposureFlush = new CameraSpecificOptionHolder<DORVILIA_PreExposureFlush>();
        private CameraSpecificOptionHolder<DORVILIA_ReadoutSpeed> dorviliaReadoutSpeed = new CameraSpecificOptionHolder<DORVILIA_ReadoutSpeed>();
        private CameraSpecificOptionBoolHolder dorviliaEnablePixelMasking = new CameraSpecificOptionBoolHolder();
        /// <summary>
        /// Last holder in the list. Set and the getters handle it last as well, which keeps the
        /// three places in step for anyone adding an option after it.
        /// </summary>
        private CameraSpecificOptionHolder<DORVILIAPixelMasks> dorviliaPixelMasks = new CameraSpecificOptionHolder<DORVILIAPixelMasks>();

        #region ICameraSpecificOptions Members

        /// <summary>
        /// Clearing goes through Set so there is only one list of fields to maintain. A holder
        /// added only to the non-null branch of Set would keep its old contents after Clear.
        /// </summary>
        public void Clear()
        {
            Set(null);
        }

        /// <summary>
        /// Both branches visit the same holders in the same grouping. Any new option needs a line
        /// in each branch plus a field and a getter, or Clear and Set drift apart.
        /// </summary>
        public void Set(ICameraSpecificOptions options)
        {
            // A null source is the only way to clear through this method. There is no way here to
            // clear a single option while copying the rest.
            if (options == null)
            {
                fx3Version.Clear();
                fpgaVersion.Clear();

                goPresetLow.Clear();
                goPresetMed.Clear();
                goPresetHigh.Clear();
                ixsalinHorizonGOPresetMode.Clear();

                customGain.Clear();
                customOffset.Clear();
                alternative.Clear();

                evenIllumination.Clear();

                padData.Clear();

                exposureSpeed.Clear();
                bitSendMode.Clear();

                powerSaveDuringLongExposure.Clear();

                sensorTemp.Clear();

                windowHeater.Clear();

                hdrMode.Clear();

                // Gain and offset are cleared with the same Clear call as the other holders, even
                // though the other branch fills them with SetHandler.
                gain.Clear();
                offset.Clear();

                debugIOLine0.Clear();
                debugIOLine1.Clear();
                debugIOLine2.Clear();
                debugIOLine3.Clear();

                sonyIMXA3V3SupplyMode.Clear();
                sonyIMXA3V3StartExposureDelay.Clear();
                sonyIMXA3V3EndExposureDelay.Clear();

                sonyIMXSensorIsPowered.Clear();
                e2vGainADC1.Clear();
                e2vOffsetADC1.Clear();

                e2vReadoutMode.Clear();

                dorviliaLEDIndicator.Clear();
                dorviliaSound.Clear();
                dorviliaFanMode.Clear();
                dorviliaGainMode.Clear();
                dorviliaCustomGain.Clear();
                dorviliaCustomOffset.Clear();
                dorviliaShutterPriority.Clear();
                dorviliaAntiBloom.Clear();
                dorviliaPreExposureFlush.Clear();
                dorviliaReadoutSpeed.Clear();
                dorviliaEnablePixelMasking.Clear();
                dorviliaPixelMasks.Clear();
            }
            else
            {
                // From here each holder is handed the matching property of options. The holder
                // instances are updated in place and never replaced, so references already given
                // out stay live.
                fx3Version.Set(options.FX3Version);
                fpgaVersion.Set(options.FPGAVersion);

                // The presets use SetFrom rather than Set. Keep that call when adding another
                // preset holder, since the rest of the branch uses Set.
                goPresetLow.SetFrom(options.GOPresetLow);
                goPresetMed.SetFrom(options.GOPresetMed);
                goPresetHigh.SetFrom(options.GOPresetHigh);
                ixsalinHorizonGOPresetMode.Set(options.GOPresetMode);

                customGain.Set(options.CustomGain);
                customOffset.Set(options.CustomOffset);
                alternative.Set(options.Alternative);

                evenIllumination.Set(options.EvenIllumination);

                padData.Set(options.PadData);

                exposureSpeed.Set(options.ExposureSpeed);
                bitSendMode.Set(options.BitSendMode);

                powerSaveDuringLongExposure.Set(options.PowerSaveDuringLongExposure);

                sensorTemp.Set(options.SensorTemp);

                windowHeater.Set(options.WindowHeater);

                hdrMode.Set(options.HDRMode);

                // The source's gain and offset handlers are passed to the holders whole instead of
                // a value. These two are the only SetHandler calls in the branch.
                gain.SetHandler(options.Gain);
                offset.SetHandler(options.Offset);

                debugIOLine0.Set(options.DebugIOLine0);
                debugIOLine1.Set(options.DebugIOLine1);
                debugIOLine2.Set(options.DebugIOLine2);
                debugIOLine3.Set(options.DebugIOLine3);

                sonyIMXA3V3SupplyMode.Set(options.SonyIMXA3V3SupplyMode);
                sonyIMXA3V3StartExposureDelay.Set(options.SonyIMXA3V3StartExposureDelay);
                sonyIMXA3V3EndExposureDelay.Set(options.SonyIMXA3V3EndExposureDelay);

                sonyIMXSensorIsPowered.Set(options.SonyIMXSensorIsPowered);
                e2vGainADC1.Set(options.E2VGainADC1);
                e2vOffsetADC1.Set(options.E2VOffsetADC1);

                e2vReadoutMode.Set(options.E2VReadoutMode);

                // The LED indicator is the one option in the DORVILIA group read from a
                // QSI-prefixed source property. The getter below keeps that same name.
                dorviliaLEDIndicator.Set(options.QSILEDIndicator);
                dorviliaSound.Set(options.DORVILIASound);
                dorviliaFanMode.Set(options.DORVILIAFanMode);
                dorviliaGainMode.Set(options.DORVILIAGainMode);
                dorviliaCustomGain.Set(options.DORVILIACustomGain);
                dorviliaCustomOffset.Set(options.DORVILIACustomOffset);
                dorviliaShutterPriority.Set(options.DORVILIAShutterPriority);
                dorviliaAntiBloom.Set(options.DORVILIAAntiBloom);
                dorviliaPreExposureFlush.Set(options.DORVILIAPreExposureFlush);
                dorviliaReadoutSpeed.Set(options.DORVILIAReadoutSpeed);
                dorviliaEnablePixelMasking.Set(options.DORVILIAEnablePixelMasking);
                dorviliaPixelMasks.Set(options.DORVILIAPixelMasks);
            }
        }

        /// <summary>
        /// Every getter returns the field instance itself, typed as its read interface, so callers
        /// see later Set and Clear results through the reference they already hold.
        /// </summary>
        public ICameraSpecificOptionVersion FX3Version
        {
            get { return this.fx3Version; }
        }

        public ICameraSpecificOptionVersion FPGAVersion
        {
            get { return this.fpgaVersion; }
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetLow
        {
            get { return this.goPresetLow; }
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetMed
        {
            get { return this.goPresetMed; }
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetHigh
        {
            get { return this.goPresetHigh; }
        }

        public ICameraSpecificOptionSettableUShort GOPresetMode
        {
            get { return this.ixsalinHorizonGOPresetMode; }
        }

        public ICameraSpecificOptionUShortRange CustomGain
        {
            get { return this.customGain; }
        }

        public ICameraSpecificOptionUShortRange CustomOffset
        {
            get { return this.customOffset; }
        }

        public ICameraSpecificOptionBool Alternative
        {
            get { return this.alternative; }
        }

        public ICameraSpecificOptionBool EvenIllumination
        {
            get { return this.evenIllumination; }
        }

        public ICameraSpecificOptionBool PadData
        {
            get { return this.padData; }
        }

        public ICameraSpecificOptionSettableUShort ExposureSpeed
        {
            get { return this.exposureSpeed; }
        }

        public ICameraSpecificOption<CameraSpecificOptionsBitSendMode> BitSendMode
        {
            get { return this.bitSendMode; }
        }

        public ICameraSpecificOptionBool PowerSaveDuringLongExposure
        {
            get { return this.powerSaveDuringLongExposure; }
        }

        public ICameraSpecificOptionUShort SensorTemp
        {
            get { return this.sensorTemp; }
        }

        public ICameraSpecificOptionBool WindowHeater
        {
            get { return this.windowHeater; }
        }

        public ICameraSpecificOption<CameraSpecificOptionsHDRMode> HDRMode
        {
            get { return this.hdrMode; }
        }

        /// <summary>
        /// Returns the SmartHandlerHolder, not the handler most recently passed to SetHandler.
        /// </summary>
        public ISmartHandler<UInt16?> Gain
        {
            get { return this.gain; }
        }

        public ISmartHandler<UInt16?> Offset
        {
            get { return this.offset; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine0
        {
            get { return this.debugIOLine0; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine1
        {
            get { return this.debugIOLine1; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine2
        {
            get { return this.debugIOLine2; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine3
        {
            get { return this.debugIOLine3; }
        }

        public ICameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode
        {
            get { return this.sonyIMXA3V3SupplyMode; }
        }

        public ICameraSpecificOptionUShortRange SonyIMXA3V3StartExposureDelay
        {
            get { return this.sonyIMXA3V3StartExposureDelay; }
        }

        public ICameraSpecificOptionUShortRange SonyIMXA3V3EndExposureDelay
        {
            get { return this.sonyIMXA3V3EndExposureDelay; }
        }

        public ICameraSpecificOptionBool SonyIMXSensorIsPowered
        {
            get { return this.sonyIMXSensorIsPowered; }
        }

        public ICameraSpecificOptionBool E2VGainADC1
        {
            get { return this.e2vGainADC1; }
        }

        public ICameraSpecificOptionUShortRange E2VOffsetADC1
        {
            get { return this.e2vOffsetADC1; }
        }

        public ICameraSpecificOptionSettableUShort E2VReadoutMode
        {
            get { return this.e2vReadoutMode; }
        }

        /// <summary>
        /// Exposes dorviliaLEDIndicator under the QSILEDIndicator name, matching the source
        /// property Set fills it from.
        /// </summary>
        public ICameraSpecificOptionBool QSILEDIndicator
        {
            get { return this.dorviliaLEDIndicator; }
        }

        public ICameraSpecificOptionBool DORVILIASound
        {
            get { return this.dorviliaSound; }
        }

        public ICameraSpecificOption<DORVILIA_FanMode> DORVILIAFanMode
        {
            get { return this.dorviliaFanMode; }
        }

        public ICameraSpecificOption<DORVILIA_GainMode> DORVILIAGainMode
        {
            get { return this.dorviliaGainMode; }
        }

        public ICameraSpecificOptionUShortRange DORVILIACustomGain
        {
            get { return this.dorviliaCustomGain; }
        }

        public ICameraSpecificOptionUShortRange DORVILIACustomOffset
        {
            get { return this.dorviliaCustomOffset; }
        }

        public ICameraSpecificOption<DORVILIA_ShutterPriority> DORVILIAShutterPriority
        {
            get { return this.dorviliaShutterPriority; }
        }

        public ICameraSpecificOption<DORVILIA_AntiBloom> DORVILIAAntiBloom
        {
            get { return this.dorviliaAntiBloom; }
        }

        public ICameraSpecificOption<DORVILIA_PreExposureFlush> DORVILIAPreExposureFlush
        {
            get { return this.dorviliaPreExposureFlush; }
        }

        public ICameraSpecificOption<DORVILIA_ReadoutSpeed> DORVILIAReadoutSpeed
        {
            get { return this.dorviliaReadoutSpeed; }
        }

        public ICameraSpecificOptionBool DORVILIAEnablePixelMasking
        {
            get { return this.dorviliaEnablePixelMasking; }
        }

        public ICameraSpecificOption<DORVILIAPixelMasks> DORVILIAPixelMasks
        {
            get { return this.dorviliaPixelMasks; }
        }

        #endregion
    }
}
