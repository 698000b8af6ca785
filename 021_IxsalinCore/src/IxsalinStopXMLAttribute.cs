/*
 * Attribute carrying a settable StopXML flag, which is false unless set.
 */
using System;

namespace Ixsalin.Core
{
    public class IxsalinStopXMLAttribute : Attribute
    {
        public bool StopXML { get; set; }
        public IxsalinStopXMLAttribute() { }
    }
}
