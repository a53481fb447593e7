using System.Runtime.InteropServices;
using Xunit;

// The stand-in is one bus for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nefarius.VirtualPad.Runtime.Tests;

/// <summary>
///     The bus side of the native stand-in (stubs/NefariusVirtualPadRuntime.c): what the host and a game do.
/// </summary>
internal static class BusStub
{
    private const string Runtime = "NefariusVirtualPadRuntime";

    [DllImport(Runtime)]
    private static extern int VPadStubInputReportGet(byte[] buffer, uint length);

    [DllImport(Runtime)]
    private static extern int VPadStubControlRequest(byte[] setup, byte[] buffer);

    [DllImport(Runtime)]
    private static extern int VPadStubOutputReportDeliver(byte[] buffer, uint length);

    [DllImport(Runtime)]
    private static extern int VPadStubAudioOutWrite(byte[] data, uint length);

    [DllImport(Runtime)]
    private static extern void VPadStubLicenseProvision(byte[]? block, uint length);

    /// <summary>The input report the device plugged in last holds.</summary>
    public static byte[] InputReport()
    {
        var report = new byte[64];
        Assert.Equal(64, VPadStubInputReportGet(report, 64));
        return report;
    }

    /// <summary>The answer of the device plugged in last to a device-to-host control request.</summary>
    public static byte[] ControlRequest(byte bmRequestType, byte bRequest, ushort wValue, ushort wIndex, ushort wLength)
    {
        byte[] setup = [bmRequestType, bRequest, (byte)wValue, (byte)(wValue >> 8), (byte)wIndex, (byte)(wIndex >> 8),
            (byte)wLength, (byte)(wLength >> 8)];
        var buffer = new byte[wLength];
        var length = VPadStubControlRequest(setup, buffer);
        return length < 0 ? [] : buffer[..length];
    }

    /// <summary>A game sends an output report to the device plugged in last.</summary>
    public static void DeliverOutputReport(byte[] report)
    {
        Assert.Equal(0, VPadStubOutputReportDeliver(report, (uint)report.Length));
    }

    /// <summary>A game plays audio into the DualSense plugged in last; returns the bytes its ring took.</summary>
    public static int WriteAudio(byte[] data) => VPadStubAudioOutWrite(data, (uint)data.Length);

    /// <summary>The installer provisions the driver's licence block; null removes it.</summary>
    public static void ProvisionLicense(byte[]? block) => VPadStubLicenseProvision(block, (uint)(block?.Length ?? 0));
}
