/*
 * Checks that DualShock4 setters land on the expected input report bytes, that automatic
 * submission can be paused, and that raw reports reach the device through each SubmitRawReport
 * overload or follow the error rules.
 */
using System;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualShock4;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Xunit;
using static Nefarius.VirtualPad.Runtime.Internal.DualShock4;

namespace Nefarius.VirtualPad.Runtime.Tests;

public class DualShock4Tests
{
    [Fact]
    public void Setters_LandOnReportBytes()
    {
        using var pad = VirtualPadRuntime.CreateDualShock4Controller(DualShock4ControllerSubType.Rev2);

        pad.SetButtonState(DualShock4Button.Cross, true);
        pad.SetButtonState(DualShock4Button.Options, true);
        pad.SetButtonState(9, true); // Circle
        pad.SetButtonState(DualShock4Button.Circle, false);
        pad.SetButtonState(12, true); // PS
        pad.SetAxisValue(0, short.MaxValue);
        pad.SetAxisValue(DualShock4Axis.RightThumbY, 0x10);
        pad.SetSliderValue(1, 200);
        pad.SetSliderValue(DualShock4Slider.LeftTrigger, 7);

        var report = BusStub.InputReport();
        // Axes not set are expected at 0x80, index 0 at short.MaxValue comes out as 0xFF, and the
        // triggers sit at bytes 8 and 9, left before right.
        Assert.Equal([0x01, 0xFF, 0x80, 0x80, 0x10, 0x08 | 0x20, 0x20, 0x01, 7, 200], report[..10]);

        pad.AutoSubmitReport = false;
        pad.SetButtonState(DualShock4SpecialButton.TouchPad, true);
        Assert.Equal(0x01, BusStub.InputReport()[7]);
        pad.SubmitReport();
        Assert.Equal(0x03, BusStub.InputReport()[7]);
    }

    [Fact]
    public unsafe void RawReports_ReachDeviceOrFollowErrorRules()
    {
        using var pad = VirtualPadRuntime.CreateDualShock4Controller(DualShock4ControllerSubType.Rev1);
        var report = new byte[VIRTUAL_DS4_INPUT_REPORT_SIZE];
        report[0] = 0x01;

        report[1] = 0x11;
        // Each overload writes a different byte 1 value, so the assertion after it proves that
        // this overload's report reached the device.
        pad.SubmitRawReport(report);
        Assert.Equal(0x11, BusStub.InputReport()[1]);

        report[1] = 0x22;
        pad.SubmitRawReport(new ReadOnlySpan<byte>(report), out var isNotReady);
        Assert.False(isNotReady);
        Assert.Equal(0x22, BusStub.InputReport()[1]);

        report[1] = 0x33;
        // fixed pins the array so the pointer stays valid for the call.
        fixed (byte* p = report) pad.SubmitRawReport(p, report.Length);
        Assert.Equal(0x33, BusStub.InputReport()[1]);

        // A 63-byte array is rejected with an exception instead of being sent.
        Assert.Throws<VirtualPadApiInvalidParameterException>(() => pad.SubmitRawReport(new byte[63]));

        var integrityErrors = 0;
        pad.PacketIntegrityErrorOccurred += () => integrityErrors++;
        report[0] = 0x02;
        // A report whose first byte is 0x02 raises PacketIntegrityErrorOccurred once instead of
        // throwing, and byte 1 keeps 0x33 because the report never reached the device.
        pad.SubmitRawReport(report);
        Assert.Equal(1, integrityErrors);
        Assert.Equal(0x33, BusStub.InputReport()[1]);
    }
}
