using static Nefarius.VirtualPad.Runtime.Internal.DualShock4;

namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices
{
    /// <summary>
    ///     The hardware revision a virtual DualShock 4 presents itself as.
    /// </summary>
    public enum DualShock4ControllerSubType : uint
    {
        Rev1 = VIRTUAL_DS4_DEVSUBTYPE_REV1,
        Rev2 = VIRTUAL_DS4_DEVSUBTYPE_REV2
    }
}
