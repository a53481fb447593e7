/*
 * Guards the native layout: the Xbox 360 rumble packet must marshal to exactly eight bytes.
 */
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Runtime.Internal;
using Xunit;

namespace Nefarius.VirtualPad.Runtime.Tests;

public class NativeLayoutTests
{
    [Fact]
    public void Xbox360RumblePacket_MarshalsAsEightBytes()
    {
        Assert.Equal(8, Marshal.SizeOf<Xbox360.XUSB_INTERRUPT_OUT_RUMBLE>());
    }
}
