// Stand-in for the parts of the ASCOM local server (the host exe of the template) that its served
// driver classes use. There is no COM and no server process here: a client creates the classes itself.
using System;

namespace ASCOM
{
    /// <summary>The name under which the local server lists a served driver class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServedClassNameAttribute : Attribute
    {
        public ServedClassNameAttribute(string servedClassName)
        {
            DisplayName = servedClassName;
        }

        public string DisplayName { get; private set; }
    }

    /// <summary>Base of the served driver classes; the local server counts them to know when it may exit.</summary>
    public class ReferenceCountedObjectBase
    {
    }
}
