using System;
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Platform.Shared.Models;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces;
using Nefarius.VirtualPad.Runtime.Devices;
using Nefarius.VirtualPad.Runtime.Devices.DS;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Nefarius.VirtualPad.Runtime.Internal;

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

        /// <summary>
        ///     The driver's active license, read on each access.
        /// </summary>
        /// <exception cref="VirtualPadApiDriverLicenseMissingException">The driver holds no license block.</exception>
        public static ProductLicense License
        {
            get
            {
                var buffer = new byte[Marshal.SizeOf<LicenseDetailsBlock>()];
                var error = NefariusVirtualPadRuntime.VPadRuntimeLicenseDetailsBlockGet(buffer, (uint)buffer.Length);

                error.HaltAndCatchFire();

                if (error == NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorNoMoreData)
                    throw new VirtualPadApiDriverLicenseMissingException();

                var block = LicenseDetailsBlock.FromBytes(buffer);

                return new ProductLicense
                {
                    Issuer = block.LicenseIssuer,
                    Licensee = block.Licensee,
                    CreatedAt = block.CreatedAt().LocalDateTime,
                    ExpiresAt = block.ExpiresAt().LocalDateTime,
                    FeatureFlags = (VPadFeatureFlag)block.FeatureFlags
                };
            }
        }
    }
}
