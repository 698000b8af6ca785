/*
 * Exposes the application's three version values as strings, read once when the model is built;
 * the window starts hidden with an empty title.
 */
namespace Dusk.Core.VM
{
    using Ixsalin.Core.VM;
    using Model;

    public class AboutWindowVM : IxsalinWindowVMBase
    {
        public AboutWindowVM(IDuskApp app)
            : base(string.Empty, isVisible:false)
        {
            this.DuskVersion = app.DuskVersion.Value;
            this.APIVersion = app.APIVersion.Value.ToString();
            this.DLLVersion = app.DLLVersion.Value.ToString();
        }

        public string DuskVersion { get; private set; }
        public string APIVersion { get; private set; }
        public string DLLVersion { get; private set; }
    }
}
