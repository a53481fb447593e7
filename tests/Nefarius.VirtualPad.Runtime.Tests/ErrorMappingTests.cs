/*
 * Checks how native VPADAPI_ERROR results become exceptions: HaltAndCatchFire lets success and a
 * few soft results pass, throws a dedicated exception for each other listed code, and for
 * VPadApiErrorWinApi reads the last P/Invoke error to pick one. PostSubmitActions, reached through
 * a small subclass of EmulatedDeviceBase, adds submit rules on top: it reports not-ready,
 * suppresses or rethrows unmapped Win32 failures, and turns integrity failures into an event.
 */
using System;
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Nefarius.VirtualPad.Runtime.Internal;
using Windows.Win32.Foundation;
using Xunit;
using static Nefarius.VirtualPad.Runtime.Internal.NefariusVirtualPadRuntime;

namespace Nefarius.VirtualPad.Runtime.Tests;

public class ErrorMappingTests
{
    [Fact]
    public void HaltAndCatchFire_MapsNativeResults()
    {
        // These results are expected to return without throwing.
        foreach (var quiet in new[]
                 {
                     VPADAPI_ERROR.VPadApiErrorNone, VPADAPI_ERROR.VPadApiErrorNoMoreData,
                     VPADAPI_ERROR.VPadApiErrorAborted, VPADAPI_ERROR.VPadApiErrorNotReady,
                     VPADAPI_ERROR.VPadApiErrorRequestSharingViolation
                 })
            quiet.HaltAndCatchFire();

        (VPADAPI_ERROR, Type)[] thrown =
        [
            (VPADAPI_ERROR.VPadApiErrorDriverNotFound, typeof(VirtualPadApiDriverNotFoundException)),
            (VPADAPI_ERROR.VPadApiErrorDriverAccessFailed, typeof(VirtualPadApiDriverAccessFailedException)),
            (VPADAPI_ERROR.VPadApiErrorDriverVersionMismatch, typeof(VirtualPadApiDriverVersionMismatchException)),
            (VPADAPI_ERROR.VPadApiErrorInvalidParameter, typeof(VirtualPadApiInvalidParameterException)),
            (VPADAPI_ERROR.VPadApiErrorOutOfMemory, typeof(VirtualPadApiOutOfMemoryException)),
            (VPADAPI_ERROR.VPadApiErrorTimeout, typeof(VirtualPadApiTimeoutException)),
            (VPADAPI_ERROR.VPadApiErrorBufferTooSmall, typeof(VirtualPadApiBufferTooSmallException)),
            (VPADAPI_ERROR.VPadApiErrorLicenseExpired, typeof(VirtualPadApiDriverLicenseExpiredException)),
            (VPADAPI_ERROR.VPadApiErrorRequestIntegrityFailure, typeof(VirtualPadApiPacketIntegrityException)),
            ((VPADAPI_ERROR)0xE00000FF, typeof(ArgumentOutOfRangeException))
        ];
        // Each code must throw exactly its listed type, since Assert.Throws does not accept
        // subclasses; a value with no mapping ends in ArgumentOutOfRangeException.
        foreach (var (error, type) in thrown)
            Assert.Throws(type, () => error.HaltAndCatchFire());

        (WIN32_ERROR, Type)[] winApi =
        [
            (WIN32_ERROR.ERROR_MORE_DATA, typeof(VirtualPadApiBufferOverflowException)),
            (WIN32_ERROR.ERROR_NO_MORE_ITEMS, typeof(VirtualPadApiNoFreePortException)),
            (WIN32_ERROR.ERROR_TRANSACTION_INTEGRITY_VIOLATED, typeof(VirtualPadApiPacketIntegrityException)),
            (WIN32_ERROR.ERROR_ACCESS_DENIED, typeof(VirtualPadApiAccessDeniedException))
        ];
        foreach (var (code, type) in winApi)
        {
            // The last P/Invoke error is set first because HaltAndCatchFire reads it to choose the
            // exception for VPadApiErrorWinApi.
            Marshal.SetLastPInvokeError((int)code);
            Assert.Throws(type, () => VPADAPI_ERROR.VPadApiErrorWinApi.HaltAndCatchFire());
        }

        // A Win32 code with no dedicated exception yields VirtualPadApiWinApiException, which
        // carries the code in NativeError and the given text as Message.
        Marshal.SetLastPInvokeError((int)WIN32_ERROR.ERROR_BAD_COMMAND);
        var other = Assert.Throws<VirtualPadApiWinApiException>(
            () => VPADAPI_ERROR.VPadApiErrorWinApi.HaltAndCatchFire("bad command"));
        Assert.Equal(WIN32_ERROR.ERROR_BAD_COMMAND, other.NativeError);
        Assert.Equal("bad command", other.Message);
    }

    /// <summary>
    /// Subclasses EmulatedDeviceBase only to call PostSubmitActions; Post sets the last P/Invoke
    /// error before the call so the method sees the wanted Win32 code, then returns the isNotReady
    /// flag.
    /// </summary>
    private sealed class SubmitProbe : EmulatedDeviceBase
    {
        public bool Post(VPADAPI_ERROR error, WIN32_ERROR lastError, bool suppressThrowOnInvalidDeviceState = true)
        {
            Marshal.SetLastPInvokeError((int)lastError);
            PostSubmitActions(out var isNotReady, suppressThrowOnInvalidDeviceState, error);
            return isNotReady;
        }
    }

    [Fact]
    public void PostSubmitActions_FollowsSubmitRules()
    {
        var probe = new SubmitProbe();
        var integrityErrors = 0;
        probe.PacketIntegrityErrorOccurred += () => integrityErrors++;

        Assert.False(probe.Post(VPADAPI_ERROR.VPadApiErrorNone, 0));
        Assert.True(probe.Post(VPADAPI_ERROR.VPadApiErrorWinApi, WIN32_ERROR.ERROR_NOT_READY));
        // With suppression on, an unmapped Win32 failure reports not-ready instead of throwing;
        // with it off, the next call throws.
        Assert.True(probe.Post(VPADAPI_ERROR.VPadApiErrorWinApi, WIN32_ERROR.ERROR_BAD_COMMAND));
        Assert.Throws<VirtualPadApiWinApiException>(
            () => probe.Post(VPADAPI_ERROR.VPadApiErrorWinApi, WIN32_ERROR.ERROR_BAD_COMMAND, false));
        // ERROR_MORE_DATA still throws even with suppression on.
        Assert.Throws<VirtualPadApiBufferOverflowException>(
            () => probe.Post(VPADAPI_ERROR.VPadApiErrorWinApi, WIN32_ERROR.ERROR_MORE_DATA));
        Assert.Equal(0, integrityErrors);

        // Both integrity failures raise PacketIntegrityErrorOccurred instead of throwing and leave
        // isNotReady false, so the count goes from 0 to 2.
        Assert.False(probe.Post(VPADAPI_ERROR.VPadApiErrorWinApi, WIN32_ERROR.ERROR_TRANSACTION_INTEGRITY_VIOLATED));
        Assert.False(probe.Post(VPADAPI_ERROR.VPadApiErrorRequestIntegrityFailure, 0));
        Assert.Equal(2, integrityErrors);

        Assert.Throws<VirtualPadApiTimeoutException>(() => probe.Post(VPADAPI_ERROR.VPadApiErrorTimeout, 0));
    }
}
