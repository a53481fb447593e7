/*
 * Turns the result of a virtual pad submit into an is-not-ready flag. Access-denied raises the
 * packet-integrity event, and other failures go to the error's HaltAndCatchFire extension.
 */
using System;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Nefarius.VirtualPad.Runtime.Internal;

namespace Nefarius.ViGEm.Runtime.Internal;

internal abstract class EmulatedDeviceBase
{
    protected EmulatedDeviceBase()
    {
        // Runs on every device construction, before any derived constructor body.
        NefariusVirtualPadRuntime.VPadRuntimeMemoryAllocatorInit();
    }

    public event Action? PacketIntegrityErrorOccurred;

    private void InvokePacketIntegrityErrorOccurred()
    {
        PacketIntegrityErrorOccurred?.Invoke();
    }

    protected void PostSubmitActions(out bool isNotReady,
        bool suppressThrowOnInvalidDeviceState,
        NefariusVirtualPadRuntime.VPADAPI_ERROR error)
    {
        if (error == NefariusVirtualPadRuntime.VPADAPI_ERROR.VPadApiErrorWinApi)
        {
            // Reads the calling thread's last Win32 error, so this must run right after the
            // failing submit, before other interop calls overwrite it.
            switch ((WIN32_ERROR) Marshal.GetLastWin32Error())
            {
                case WIN32_ERROR.ERROR_NOT_READY:
                    isNotReady = true;
                    break;
                case WIN32_ERROR.ERROR_ACCESS_DENIED:
                    InvokePacketIntegrityErrorOccurred();
                    isNotReady = false;
                    break;
                case WIN32_ERROR.ERROR_BAD_COMMAND:
                    // When suppression is on, an invalid device state is reported as not ready
                    // instead of reaching HaltAndCatchFire.
                    if (suppressThrowOnInvalidDeviceState)
                    {
                        isNotReady = true;
                    }
                    else
                    {
                        error.HaltAndCatchFire();
                        isNotReady = false;
                    }

                    break;
                // Any other Win32 code throws its mapped exception.
                default:
                    error.HaltAndCatchFire();
                    isNotReady = false;
                    break;
            }
        }
        else
        {
            error.HaltAndCatchFire();
            // The out parameter must get a value on every path.
            isNotReady = false;
        }
    }
}
