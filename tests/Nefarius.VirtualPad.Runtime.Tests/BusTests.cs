/*
 * Tests how controllers work with the bus. An output report BusStub delivers reaches
 * FeedbackReceived byte for byte on both controller types. A submit shows up as activities on the
 * runtime's ActivitySource, with the native result as a tag. Ports are limited to
 * LicenseDetailsBlock.MaxNumberOfUsb20Ports and shared by both controller types, and Dispose frees
 * them. Every device is disposed so later tests find free ports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Nefarius.VirtualPad.Platform.Shared.Models;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Nefarius.VirtualPad.Runtime.Internal.Telemetry;
using Xunit;
using static Nefarius.VirtualPad.Runtime.Internal.NefariusVirtualPadRuntime;

namespace Nefarius.VirtualPad.Runtime.Tests;

public class BusTests
{
    [Fact]
    public void FeedbackReceived_CarriesOutputReportBytes()
    {
        byte[] output = [0x05, 0xFF, 0x00, 0x40, 0x80];

        using (var ds4 = VirtualPadRuntime.CreateDualShock4Controller(DualShock4ControllerSubType.Rev1))
        {
            byte[]? received = null;
            ds4.FeedbackReceived += (_, e) => received = e.Buffer;
            BusStub.DeliverOutputReport(output);
            // Checked right after delivery, so the handler must have run before
            // DeliverOutputReport returned.
            Assert.Equal(output, received);
        }

        using (var ds = VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1))
        {
            byte[]? received = null;
            ds.FeedbackReceived += (_, e) => received = e.Buffer;
            BusStub.DeliverOutputReport(output);
            Assert.Equal(output, received);
        }
    }

    [Fact]
    public void Submit_IsTracedWithNativeResult()
    {
        var stopped = new List<Activity>();
        // Samples every activity of the runtime's source with AllData and records each one that
        // stops, so the tags can be read afterwards.
        using var listener = new ActivityListener
        {
            ShouldListenTo = source => source.Name == DiagnosticsConfig.ServiceName,
            Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.AllData,
            ActivityStopped = stopped.Add
        };
        ActivitySource.AddActivityListener(listener);
        using var pad = VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1);

        pad.SetSliderValue(0, 1);

        Assert.Contains(stopped, a => a.OperationName == "SetSliderValue");
        // Assert.Single fails on zero matches and on more than one, so this single slider change
        // must cause exactly one submit, and its native result tag must be VPadApiErrorNone.
        var submit = Assert.Single(stopped, a => a.OperationName == "PostSubmitActions");
        Assert.Equal(VPADAPI_ERROR.VPadApiErrorNone, submit.GetTagItem("VPADAPI_ERROR"));
    }

    [Fact]
    public void Ports_AreTakenAndFreed()
    {
        // 7 is no member of the subtype enum; the cast compiles, and creating the controller
        // throws.
        Assert.Throws<VirtualPadApiInvalidParameterException>(
            () => VirtualPadRuntime.CreateDualShock4Controller((DualShock4ControllerSubType)7));

        var pads = new List<IDisposable>();
        try
        {
            for (var i = 0; i < LicenseDetailsBlock.MaxNumberOfUsb20Ports; i++)
                pads.Add(VirtualPadRuntime.CreateDualShock4Controller(DualShock4ControllerSubType.Rev1));
            // All ports hold DualShock 4s, and creating a DualSense still fails, so the two types
            // draw from one pool of ports.
            Assert.Throws<VirtualPadApiNoFreePortException>(
                () => VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1));

            pads[0].Dispose();
            // A second Dispose throws, so pads[0] is replaced: this shows the port was freed and
            // lets finally dispose each entry exactly once.
            Assert.Throws<ObjectDisposedException>(pads[0].Dispose);
            pads[0] = VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1);
        }
        finally
        {
            // If a create fails partway through, only the controllers already made are in the list
            // and get unplugged.
            pads.ForEach(p => p.Dispose());
        }
    }
}
