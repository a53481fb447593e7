/*
 * Checks that DualSense setters land on the expected input report bytes, that automatic submission
 * can be paused, and that a HID report descriptor set on the device is served back.
 */
using Nefarius.VirtualPad.Runtime.Abstractions.Devices;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense;
using Nefarius.VirtualPad.Runtime.Extensions;
using Xunit;

namespace Nefarius.VirtualPad.Runtime.Tests;

public class DualSenseTests
{
    [Fact]
    public void Setters_LandOnReportBytes()
    {
        using var pad = VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1);

        pad.SetButtonState(DualSenseButton.Cross, true);
        pad.SetButtonState(DualSenseButton.Options, true);
        pad.SetButtonState(9, true); // Circle
        // Circle was set by index 9 and cleared by enum, so its bit must be absent, which shows
        // both overloads address the same button.
        pad.SetButtonState(DualSenseButton.Circle, false);
        pad.SetButtonState(12, true); // PS
        pad.SetAxisValue(1, short.MinValue);
        pad.SetAxisValue(DualSenseAxis.RightThumbX, 0x10);
        pad.SetSliderValue(0, 200);
        pad.SetSliderValue(DualSenseSlider.RightTrigger, 7);

        var report = BusStub.InputReport();
        Assert.Equal([0x01, 0x80, 0x00, 0x10, 0x80, 200, 7], report[..7]);
        Assert.Equal([0x08 | 0x20, 0x20, 0x01, 0x00], report[8..12]);

        pad.AutoSubmitReport = false;
        pad.SetButtonState(DualSenseSpecialButton.TouchPad, true);
        // With AutoSubmitReport off, the touchpad press is not sent: byte 10 holds only the PS bit
        // 0x01 until SubmitReport makes it 0x03.
        Assert.Equal(0x01, BusStub.InputReport()[10]);
        pad.SubmitReport();
        Assert.Equal(0x03, BusStub.InputReport()[10]);
    }

    [Fact]
    public void SetHidReportDescriptor_AnswersGetDescriptorRequest()
    {
        using var pad = VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1);
        byte[] descriptor = [0x05, 0x01, 0x09, 0x05, 0xA1, 0x01, 0xC0];

        pad.SetHidReportDescriptor(descriptor);

        // 0x06 is the USB GET_DESCRIPTOR request, and the 0x22 high byte of 0x2200 selects the HID
        // report descriptor; although 0x100 bytes are asked for, the reply must equal the
        // seven-byte descriptor.
        Assert.Equal(descriptor, BusStub.ControlRequest(0x81, 0x06, 0x2200, 3, 0x100));
    }
}
