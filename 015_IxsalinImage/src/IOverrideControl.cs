/*
 * Describes the controls an override panel works with: a read-only flag for whether the override
 * is available, a settable master switch, a wave period range, groups of settable on/off switches
 * and eight double ranges. The view model here depends only on this contract, and
 * E2VOverrideControl implements it by forwarding each member to camera options.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IOverrideControl
    {
        /// <summary>
        /// Only readable here. In the shown implementation it tracks whether the camera reports the
        /// override option.
        /// </summary>
        ISmartHandler<bool> HasOverride { get; }

        ISetableSmartHandler<bool> Override { get; }

        ISmartRangeInt WavePeriod { get; }


        /// <summary>
        /// In the shown implementation these eleven are packed in this order into one bitmask, bit
        /// 0 first.
        /// </summary>
        ISetableSmartHandler<bool> OpAmpEn { get; }
        ISetableSmartHandler<bool> SubsEn { get; }
        ISetableSmartHandler<bool> V20En { get; }
        ISetableSmartHandler<bool> OGEn0 { get; }
        ISetableSmartHandler<bool> OGEn1 { get; }
        ISetableSmartHandler<bool> OdrainEn { get; }
        ISetableSmartHandler<bool> V32BoostEn { get; }
        ISetableSmartHandler<bool> DdrainEn { get; }
        ISetableSmartHandler<bool> RdrainEn { get; }
        ISetableSmartHandler<bool> OG2Gain { get; }
        ISetableSmartHandler<bool> Ddrain { get; }

        /// <summary>
        /// The VC, HC and CtrlIn switches are packed together, in this order, into a second 16-bit
        /// mask.
        /// </summary>
        ISetableSmartHandler<bool> VC0 { get; }
        ISetableSmartHandler<bool> VC1 { get; }
        ISetableSmartHandler<bool> VC2 { get; }
        ISetableSmartHandler<bool> VC3 { get; }

        ISetableSmartHandler<bool> HC0 { get; }
        ISetableSmartHandler<bool> HC1 { get; }
        ISetableSmartHandler<bool> HC2 { get; }
        ISetableSmartHandler<bool> HC3 { get; }
        ISetableSmartHandler<bool> HC4 { get; }
        ISetableSmartHandler<bool> HC5 { get; }


        ISetableSmartHandler<bool> CtrlIn0 { get; }
        ISetableSmartHandler<bool> CtrlIn1 { get; }
        ISetableSmartHandler<bool> CtrlIn2 { get; }
        ISetableSmartHandler<bool> CtrlIn3 { get; }
        ISetableSmartHandler<bool> CtrlIn4 { get; }
        ISetableSmartHandler<bool> CtrlIn5 { get; }


        /// <summary>
        /// Ranges of doubles. The implementation converts a chosen value back to an integer count
        /// before sending it.
        /// </summary>
        ISmartRangeDouble DAC0 { get; }
        ISmartRangeDouble DAC1 { get; }
        ISmartRangeDouble DAC2 { get; }
        ISmartRangeDouble DAC3 { get; }
        ISmartRangeDouble DAC4 { get; }
        ISmartRangeDouble DAC5 { get; }
        ISmartRangeDouble DAC6 { get; }
        ISmartRangeDouble DAC7 { get; }
    }
}
