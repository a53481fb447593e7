/*
 * Turns a status code returned by the native runtime into a thrown exception, or returns quietly
 * when the code does not count as a failure. It is an extension on the status enum, so call sites
 * read as error.HaltAndCatchFire() right after a native call. EmulatedDeviceBase.PostSubmitActions
 * handles some cases itself and forwards the rest here. For the generic Win32 status it reads the
 * thread's last Win32 error, so no other SetLastError import may run between the failing call and
 * this one.
 */
using System;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Nefarius.VirtualPad.Runtime.Internal;
using Nefarius.VirtualPad.Runtime.Internal.Telemetry;

namespace Nefarius.VirtualPad.Runtime.Exceptions
{
    internal static class VirtualPadApiErrorExtensions
    {
        /// <summary>
        /// Returns without throwing for None, NoMoreData, Aborted, NotReady and
        /// RequestSharingViolation, and every other listed code throws. message is used only by the
        /// generic Win32 exception.
        /// </summary>
        internal static void HaltAndCatchFire(
            this NefariusVirtualPadRuntime.VPADAPI_ERROR error,
            string message = null)
        {
            // ReSharper disable once IdentifierTypo
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (error)
            {
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorNone:
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorNoMoreData:
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorAborted:
                    break;
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorWinApi:
                    
                    // Marshal.GetLastWin32Error gives the value saved by the last SetLastError
                    // import on this thread. For example, a call that left ERROR_ACCESS_DENIED
                    // yields VirtualPadApiAccessDeniedException.
                    var winApiErrorCode = (WIN32_ERROR) Marshal.GetLastWin32Error();
                    Exception winApiException;
                    
                    switch (winApiErrorCode)
                    {
                        case WIN32_ERROR.ERROR_MORE_DATA:
                            winApiException = new VirtualPadApiBufferOverflowException();
                            break;
                        case WIN32_ERROR.ERROR_NO_MORE_ITEMS:
                            winApiException = new VirtualPadApiNoFreePortException();
                            break;
                        case WIN32_ERROR.ERROR_TRANSACTION_INTEGRITY_VIOLATED:
                            winApiException = new VirtualPadApiPacketIntegrityException();
                            break;
                        case WIN32_ERROR.ERROR_ACCESS_DENIED:
                            winApiException = new VirtualPadApiAccessDeniedException();
                            break;
                        default:
                            // All other errors are handled by this catch-all
                            winApiException = new VirtualPadApiWinApiException(winApiErrorCode, message);
                            break;
                    }

                    throw winApiException;
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorDriverNotFound:
                    throw new VirtualPadApiDriverNotFoundException();
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorDriverAccessFailed:
                    throw new VirtualPadApiDriverAccessFailedException();
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorDriverVersionMismatch:
                    throw new VirtualPadApiDriverVersionMismatchException();
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorInvalidParameter:
                    throw new VirtualPadApiInvalidParameterException();
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorOutOfMemory:
                    throw new VirtualPadApiOutOfMemoryException();
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorTimeout:
                    throw new VirtualPadApiTimeoutException();
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorBufferTooSmall:
                    throw new VirtualPadApiBufferTooSmallException();
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorLicenseExpired:
                    throw new VirtualPadApiDriverLicenseExpiredException();
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorNotReady:
                    // This error cannot be handled as it may signal a target transition
                    break;
                // Throws the same type as Win32 ERROR_TRANSACTION_INTEGRITY_VIOLATED, so callers
                // see one exception type for both.
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorRequestIntegrityFailure:
                    throw new VirtualPadApiPacketIntegrityException();
                // Returns normally, as the success codes do, so the caller sees no exception for
                // this status.
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorRequestSharingViolation:
                    break;
                // A value cast into the enum from an unlisted native code, such as 0xE0000013,
                // lands here and throws ArgumentOutOfRangeException carrying the raw value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(error), error, "Unknown error code");
            }
        }
    }
}
