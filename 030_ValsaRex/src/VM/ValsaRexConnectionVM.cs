/*
 * Read-only list entry for a device found by a network scan: its host and its connection type.
 */
using System;
using Ixsalin.WPF;
using ValsaRex.Core;
using Ixsalin.Core;
using System.Windows.Controls;

namespace ValsaRex.VM
{
    public class ValsaRexConnectionVM : VMBase
    {
        public ValsaRexConnectionVM(string host, ValsaRexConnectionType type) : base(null)
        {
            this.Host = host;
            this.Type = type;
        }

        public string Host { get; private set; }

        public ValsaRexConnectionType Type { get; private set; }
    }
}
