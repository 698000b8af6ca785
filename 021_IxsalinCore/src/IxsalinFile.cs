/*
 * Wraps a file path in a settable handler with an isValid flag that the Path listener recomputes.
 * Valid only means the path is non-empty: the file's existence is not checked and nothing is
 * created. Edit passes this object to the installed file selector.
 */
using System;
using System.IO;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class IxsalinFile : PropertySettableBase<IIxsalinFile>, IIxsalinFile
    {
        SmartHandler<bool> isValid;

        public IxsalinFile()
            : this(string.Empty)
        {
        }
        public IxsalinFile(String path)
        {
            Path = new SmartHandler<String>(path);
            isValid = new SmartHandler<bool>(false);

            Edit = new SmartAction(OnEdit);

            AddListen(Path, AssertValid, true);
        }

        private void AssertValid()
        {
            isValid.Value = !String.IsNullOrEmpty(Path.Value);
        }


        public ISmartHandler<bool> IsValid { get { return isValid; } }
        public ISetableSmartHandler<String> Path { get; private set; }
        public ISmartAction Edit { get; private set; }
        
        public void OnEdit()
        {
            IxsalinFileSelector.App.SelectFile(this);
        }
    }
}
