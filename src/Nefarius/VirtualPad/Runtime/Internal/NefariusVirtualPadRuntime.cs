/*
 * Holds the runtime's status enum and the driver-wide native imports that are not tied to one
 * device type: the product ID list, driver and API versions, allocator setup and license details.
 * The device classes import from the same library name and return this enum.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Windows.Win32.Foundation;

namespace Nefarius.VirtualPad.Runtime.Internal
{
    internal class NefariusVirtualPadRuntime
    {
        /// <summary>
        /// The uint backing lets values above int.MaxValue, such as 0xE0000001, fit unchanged.
        /// HaltAndCatchFire treats the three 0x2000000x values as non-failures.
        /// </summary>
        internal enum VPADAPI_ERROR : uint
        {
            VPadApiErrorNone = 0x20000000,
            VPadApiErrorNoMoreData = 0x20000001,
            VPadApiErrorAborted = 0x20000002,
            VPadApiErrorWinApi = 0xE0000001,
            VPadApiErrorDriverNotFound = 0xE0000002,
            VPadApiErrorDriverAccessFailed = 0xE0000003,
            VPadApiErrorDriverVersionMismatch = 0xE0000004,
            VPadApiErrorInvalidParameter = 0xE0000005,
            VPadApiErrorOutOfMemory = 0xE0000006,
            VPadApiErrorTimeout = 0xE0000007,
            VPadApiErrorBufferTooSmall = 0xE0000008,
            VPadApiErrorLicenseExpired = 0xE0000009,
            VPadApiErrorNotReady = 0xE0000010,
            VPadApiErrorRequestIntegrityFailure = 0xE0000011,
            VPadApiErrorRequestSharingViolation = 0xE0000012
        }
        
        #region Externals

        /// <summary>
        /// This overload takes a caller-managed unmanaged buffer, while the one below takes a uint
        /// array that the marshaller passes in and copies back. Both report how many entries were
        /// written.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimePIDListRetrieve(
            [In] uint numEntries,
            [In] [Out] IntPtr pidList,
            out uint numEntriesWritten);

        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimePIDListRetrieve(
            [In] uint numEntries,
            [In] [Out] uint[] pidList,
            out uint numEntriesWritten);

        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDriverVersionRetrieve(
            out uint driverVersion,
            out uint apiVersion);

        /// <summary>
        /// Returns a plain int rather than the status enum, so its result cannot go through
        /// HaltAndCatchFire.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern int VPadRuntimeMemoryAllocatorInit();

        /// <summary>
        /// Copies the driver's license details block (a LicenseDetailsBlock) into buffer; returns
        /// VPadApiErrorNoMoreData when the driver holds none.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeLicenseDetailsBlockGet(
            [In] [Out] byte[] buffer,
            [In] uint bufferLength);

        #endregion
    }
}
