/*
 * Names virtual pad device types as one bit each, so any set of them fits in one 64-bit mask.
 */
using System;

namespace Nefarius.VirtualPad.Platform.Shared.Models
{
    /// <summary>
    /// For example, Xbox360 | Joystick is 0x41.
    /// </summary>
    [Flags]
    public enum VPadFeatureFlag : ulong
    {
        None = 0x0000000,
        Xbox360 = 0x0000001,
        DualShock4Rev1 = 0x0000002,
        DualShock4Rev2 = 0x0000004,
        DualSenseRev1NoAudio = 0x0000008,
        DualSenseRev1Audio = 0x0000010,
        ProX = 0x0000020,
        Joystick = 0x0000040,
        XboxOneEliteSeries1 = 0x0000080,
        XboxOneEliteSeries2 = 0x0000100,
    }
}
