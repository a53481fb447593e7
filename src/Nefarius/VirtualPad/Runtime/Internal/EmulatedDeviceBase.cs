/*
 * Shared base for emulated devices. Its constructor prepares the native allocator, and
 * PostSubmitActions interprets the status of a report submission. That method either throws
 * through HaltAndCatchFire, raises PacketIntegrityErrorOccurred, or reports through isNotReady
 * that the device could not take the report. It also records the status on a tracing activity.
 */
using System;
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Windows.Win32.Foundation;
using Nefarius.VirtualPad.Runtime.Internal.Telemetry;

namespace Nefarius.VirtualPad.Runtime.Internal
{
    internal abstract class EmulatedDeviceBase
    {
        protected EmulatedDeviceBase()
        {
            // Base constructors run before a derived constructor body, so the allocator is set up
            // before a subclass makes any other native call.
            NefariusVirtualPadRuntime.VPadRuntimeMemoryAllocatorInit();
        }

        /// <summary>
        /// Raised in place of an exception when a submission fails its integrity check. With no
        /// subscribers, nothing observes the failure.
        /// </summary>
        public event Action PacketIntegrityErrorOccurred;

        private void InvokePacketIntegrityErrorOccurred()
        {
            PacketIntegrityErrorOccurred?.Invoke();
        }

        protected void PostSubmitActions(
            out bool isNotReady,
            bool suppressThrowOnInvalidDeviceState,
            NefariusVirtualPadRuntime.VPADAPI_ERROR error) // ReSharper disable once IdentifierTypo
        {
            // StartActivity returns null when nothing listens to the source, hence the
            // null-conditional calls. The using disposes the activity even if an exception leaves
            // the method.
            using var activity = DiagnosticsConfig.ActivitySource.StartActivity("PostSubmitActions");
            
            activity?.SetTag("VPADAPI_ERROR", error);
            
            switch (error)
            {
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorWinApi:
                {
                    var winApiErrorCode = (WIN32_ERROR) Marshal.GetLastWin32Error();

                    activity?.SetTag("WIN32_ERROR", winApiErrorCode);
                    
                    // ReSharper disable once SwitchStatementMissingSomeCases
                    switch (winApiErrorCode)
                    {
                        // Kernel is busy, don't recurse
                        case WIN32_ERROR.ERROR_NOT_READY:
                            isNotReady = true;
                            return;
                        case WIN32_ERROR.ERROR_TRANSACTION_INTEGRITY_VIOLATED:
                            InvokePacketIntegrityErrorOccurred();
                            isNotReady = false;
                            return;
                        case WIN32_ERROR.ERROR_BAD_COMMAND:
                            if (suppressThrowOnInvalidDeviceState)
                            {
                                isNotReady = true;
                                return;
                            }
                            // HaltAndCatchFire reads the last Win32 error again and, having no
                            // dedicated case for ERROR_BAD_COMMAND, throws
                            // VirtualPadApiWinApiException. The next line only satisfies the
                            // out-parameter rule.
                            error.HaltAndCatchFire();
                            isNotReady = false;
                            break;
                        default:
                            // Other Win32 errors throw their mapped exception.
                            error.HaltAndCatchFire();
                            isNotReady = false;
                            break;
                    }

                    break;
                }
                case NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorRequestIntegrityFailure:
                    InvokePacketIntegrityErrorOccurred();
                    isNotReady = false;
                    break;
                default:
                    // Throw appropriate exception
                    error.HaltAndCatchFire();
                    isNotReady = false;
                    break;
            }
        }
    }
}
