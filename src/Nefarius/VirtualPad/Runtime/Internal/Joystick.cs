/*
 * Declares the native entry points for a virtual joystick device. Create takes one of two subtypes
 * and returns an opaque handle, which the destroy, report-submit and force-feedback calls then
 * take as their first argument. Each returns the runtime status enum, which HaltAndCatchFire or
 * PostSubmitActions can turn into exceptions.
 */
using System;
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Windows.Win32.Foundation;

namespace Nefarius.VirtualPad.Runtime.Internal
{
    /// <summary>
    ///     Implements a virtual joystick bus device.
    /// </summary>
    internal class Joystick
    {
        #region Externals

        private const uint VIRTUAL_JOY_DEVSUBTYPE_VJOY = 1;
        private const uint VIRTUAL_JOY_DEVSUBTYPE_SDF = 2;

        /// <summary>
        /// nameof resolves the library name to NefariusVirtualPadRuntime. SetLastError keeps the
        /// Win32 code available to Marshal.GetLastWin32Error afterwards.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeJoystickDeviceCreate(
            [In] uint subType,
            out IntPtr deviceHandle);

        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeJoystickDeviceDestroy(
            [In] IntPtr deviceHandle);

        /// <summary>
        /// Native code receives a pointer to the array's bytes; bufferLength must match the array
        /// length.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeJoystickReportSubmit(
            [In] IntPtr deviceHandle,
            [In] byte[] buffer,
            [In] uint bufferLength);

        /// <summary>
        /// [In][Out] copies native writes back into buffer, and bytesWritten tells how many of its
        /// bytes are valid.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeJoystickForceFeedbackRequest(
            [In] IntPtr deviceHandle,
            [In] [Out] byte[] buffer,
            [In] uint bufferLength,
            out uint bytesWritten);

        #endregion
    }
}
