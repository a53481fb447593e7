using System;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces;
using Nefarius.VirtualPad.Runtime.Devices;
using Nefarius.VirtualPad.Runtime.Devices.DS;

namespace Nefarius.VirtualPad.Runtime
{
    /// <summary>
    ///     Plugs virtual controllers into the bus.
    /// </summary>
    public static class VirtualPadRuntime
    {
        /// <summary>
        ///     Plugs in a new virtual DualShock 4; dispose it to unplug.
        /// </summary>
        public static IDualShock4Controller CreateDualShock4Controller(DualShock4ControllerSubType subType) =>
            new DualShock4Controller(subType);

        /// <summary>
        ///     Plugs in a new virtual DualSense, with the options <paramref name="configure" /> sets; dispose it to unplug.
        /// </summary>
        public static IDualSenseController CreateDualSenseController(DualSenseControllerSubType subType,
            Action<DualSenseControllerOptions>? configure = null)
        {
            var options = new DualSenseControllerOptions();
            configure?.Invoke(options);
            return new DualSenseController(subType, options);
        }
    }
}
