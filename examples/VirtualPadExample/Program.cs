// Prints the driver's licence, plugs in a DualShock 4 and a DualSense, drives each, and unplugs them.
using Nefarius.VirtualPad.Runtime;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualShock4;
using Nefarius.VirtualPad.Runtime.Devices.DS;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Nefarius.VirtualPad.Runtime.Extensions;

// Reading License throws VirtualPadApiDriverLicenseMissingException when the driver holds no
// licence block; it is caught so the demo goes on, and any other exception still ends the program.
try
{
    var license = VirtualPadRuntime.License;
    // HasExpired picks "expired" or "expires"; the :d format prints the short date of the current
    // culture.
    Console.WriteLine($"Licence: {license.Licensee}, issued by {license.Issuer} on {license.CreatedAt:d}, " +
                      $"{(license.HasExpired ? "expired" : "expires")} {license.ExpiresAt:d}, features {license.FeatureFlags}");
}
catch (VirtualPadApiDriverLicenseMissingException e)
{
    Console.WriteLine($"Licence: {e.Message}");
}

// Disposing the controller at the end of the using block unplugs it, which is why "unplugged" is
// printed after the block.
using (var ds4 = VirtualPadRuntime.CreateDualShock4Controller(DualShock4ControllerSubType.Rev2))
{
    Console.WriteLine("DualShock 4 (Rev2) plugged in");
    // Convert.ToHexString prints the report as uppercase hex, e.g. the bytes 0x05 0xFF as "05FF".
    ds4.FeedbackReceived += (_, e) => Console.WriteLine($"DualShock 4 feedback: {Convert.ToHexString(e.Buffer)}");

    ds4.SetButtonState(DualShock4Button.Cross, true);
    Console.WriteLine("DualShock 4: Cross pressed");
    // This is the generic index overload, which takes a short: axis 0 at short.MaxValue, 32767.
    ds4.SetAxisValue(0, short.MaxValue);
    Console.WriteLine("DualShock 4: left stick pushed right (axis 0)");
    // The typed slider overload takes a byte, so 0xFF is the highest value.
    ds4.SetSliderValue(DualShock4Slider.RightTrigger, 0xFF);
    Console.WriteLine("DualShock 4: right trigger pulled");
}
Console.WriteLine("DualShock 4 unplugged");

// No configure callback is passed, so the controller gets default DualSenseControllerOptions.
using (var ds = VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1))
{
    Console.WriteLine("DualSense (Rev1) plugged in");
    ds.FeedbackReceived += (_, e) => Console.WriteLine($"DualSense feedback: {Convert.ToHexString(e.Buffer)}");

    // A minimal gamepad collection; a real program hands over the device's full descriptor.
    ds.SetHidReportDescriptor([0x05, 0x01, 0x09, 0x05, 0xA1, 0x01, 0xC0]);
    Console.WriteLine("DualSense: HID report descriptor set");
    ds.SetButtonState(8, true);
    Console.WriteLine("DualSense: Triangle pressed (button 8)");
    // The axes are centred at 0x80, so 0x00 pushes the stick to the other end of its range.
    ds.SetAxisValue(DualSenseAxis.LeftThumbY, 0x00);
    Console.WriteLine("DualSense: left stick pushed up");
    // 0x80 is about half of the byte range 0 to 0xFF.
    ds.SetSliderValue(0, 0x80);
    Console.WriteLine("DualSense: left trigger half pulled (slider 0)");

    // One USB packet of the 4-channel audio a game plays into it, as stereo (silence when none plays).
    var stereo = new byte[ds.WaveProvider.ChunkSize / 2];
    // The downmix keeps two of the four channels, so ChunkSize bytes of 4-channel audio give
    // ChunkSize / 2 stereo bytes, e.g. 3840 give 1920.
    var read = new Downmix4To2Provider(ds.WaveProvider).Read(stereo, 0, stereo.Length);
    Console.WriteLine($"DualSense: read {read} bytes of stereo audio ({ds.WaveProvider.BufferMetrics.BytesFilled} left in its buffer)");
}
Console.WriteLine("DualSense unplugged");
