/*
 * Holds version details for display. The library version is passed through as given, while the FX3
 * and FPGA versions are text handlers rebuilt from the camera option's major, minor and patch
 * values.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Core.VM;

namespace BrivaRel.Model
{
public class BrivaRelAppInfo : BaseListener, IBrivaRelAppInfo
{
    private SmartHandler<string> fx3Version;
    private SmartHandler<string> fpgaVersion;

    public BrivaRelAppInfo(ISmartHandler<int> dllVersion, ICameraSpecificOptions options)
    {
        this.DLLVersion = dllVersion;

        this.fx3Version = new SmartHandler<string>(string.Empty);
        this.fpgaVersion = new SmartHandler<string>(string.Empty);

        AddVersion(this.fx3Version, options.FX3Version);
        AddVersion(this.fpgaVersion, options.FPGAVersion);
    }

    /// <summary>
    /// Every part triggers a full rebuild, so the text is correct whatever order the parts change
    /// in; until the first change, the version stays empty.
    /// </summary>
    private void AddVersion(
        SmartHandler<string> version,
        ICameraSpecificOptionVersion option)
    {
        AddListen(option.Major, () => UpdateVersion(version, option), false);
        AddListen(option.Minor, () => UpdateVersion(version, option), false);
        AddListen(option.Patch, () => UpdateVersion(version, option), false);
    }

    private void UpdateVersion(
        SmartHandler<string> version,
        ICameraSpecificOptionVersion option)
    {
        // For example, parts 1, 4 and 12 give "1.4.12".
        version.Value = $"{option.Major.Value}.{option.Minor.Value}.{option.Patch.Value}";
    }

    public ISmartHandler<int> DLLVersion { get; }

    public ISmartHandler<string> FX3Version { get { return this.fx3Version; } }

    public ISmartHandler<string> FPGAVersion { get { return this.fpgaVersion; } }


}
}
