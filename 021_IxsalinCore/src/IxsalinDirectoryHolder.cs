/*
 * Stands in for an IIxsalinDirectory that can be swapped. Its IsValid, Path and Edit are fixed
 * holder objects, and Set points them at another directory's handlers and action, so bindings to
 * this object keep working while the target changes. Passing null, or calling Clear, empties all
 * three holders.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class IxsalinDirectoryHolder 
        :
        IIxsalinDirectory
    {
        SmartHandlerHolder<bool> isValid;
        SmartSettableHandlerHolder<String> path;
        SmartActionHolder edit;

        public IxsalinDirectoryHolder()
        {
            isValid = new SmartHandlerHolder<bool>();
            // The path and edit holders start with null targets until Set is called.
            path = new SmartSettableHandlerHolder<string>(null);
            edit = new SmartActionHolder(null);
        }

        public void Clear()
        {
            Set(default(IIxsalinDirectory));
        }

        public void Set(IIxsalinDirectory directory)
        {
            if (directory == null)
            {
                isValid.Clear();
                path.Clear();
                edit.Clear();
            }
            else
            {
                isValid.SetHandler(directory.IsValid);
                path.SetHandler(directory.Path);
                edit.SetAction(directory.Edit);
            }
        }

        public ISmartHandler<bool> IsValid { get { return isValid; } }
        public ISetableSmartHandler<String> Path { get { return path; } }
        public ISmartAction Edit { get { return edit; } }
    }
}
