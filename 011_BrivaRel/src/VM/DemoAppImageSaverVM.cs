/*
 * Gives the image-saving dialog its title and exposes the saver's raw, dark and processed save
 * actions unchanged, so the dialog's buttons invoke them directly.
 */
using Ixsalin.Core;

namespace BrivaRel.VM
{
public class DemoAppImageSaverVM : IxsalinDialogVM
{
    public DemoAppImageSaverVM(DemoAppImageSaver imageSaver)
        : base("Demo App Image Saver")
    {
        this.SaveRaw = imageSaver.SaveRaw;
        this.SaveDark = imageSaver.SaveDark;
        this.SaveProcessed = imageSaver.SaveProcessed;
    }

    public ISmartAction SaveRaw { get; }


    public ISmartAction SaveDark { get; }


    public ISmartAction SaveProcessed { get; }
}
}
