namespace Ixsalin.Image
{
    using System.Reflection;

    /// <summary>
    /// The mode that you choose when using GainOffset preset type
    /// </summary>
    [Obfuscation(Exclude=true, Feature="renaming")]
    public enum IxsalinHorizonGOPresetMode
    {
        /// <summary>
        /// The numbers are set explicitly and the enum is excluded from renaming, since these
        /// values may be saved or used by name.
        /// </summary>
        Custom = 0,
        Low = 1,
        Med = 2,
        High = 3
    }
}
