/*
 * Presents cooler settings with an on/off toggle, cooling availability, status text, temperature
 * and delta, combining the settings and simple-update roles.
 */
using System;
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude=true, Feature="renaming")]
    public interface ICoolerSettings : ISettings, ISimpleUpdatable
    {
        ISmartToggle OnOffSwitch { get; }
        ISmartHandler<bool> HasCooling { get; }
        ISmartHandler<String> Status { get; }
        ISmartHandler<double> Temperature { get; }
        ISmartHandler<double> Delta { get; }
    }
}
