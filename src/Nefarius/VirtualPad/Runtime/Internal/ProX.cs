/*
 * Declares the create and destroy imports for a virtual Pro X device in one of two subtypes; the
 * handle that create returns is the one destroy takes.
 */
using System;
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Windows.Win32.Foundation;

namespace Nefarius.VirtualPad.Runtime.Internal
{
    /// <summary>
    ///     Implements a virtual Pro X bus device.
    /// </summary>
    internal class ProX
    {
        #region Externals

        private const uint VIRTUAL_LPX_DEVSUBTYPE_MOUSE = 1;
        private const uint VIRTUAL_LPX_DEVSUBTYPE_DONGLE = 2;

        /// <summary>
        /// No CallingConvention is given, so the DllImport default, Winapi, applies, which is
        /// StdCall on Windows.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true)]
        private static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeProXDeviceCreate(
            [In] uint subType,
            out IntPtr deviceHandle);

        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true)]
        private static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeProXDeviceDestroy(
            [In] IntPtr deviceHandle);

        #endregion
    }
}
