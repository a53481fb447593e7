using static Nefarius.VirtualPad.Runtime.Internal.DualSense;

namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices
{
    /// <summary>
    ///     The hardware revision a virtual DualSense presents itself as.
    /// </summary>
    public enum DualSenseControllerSubType : uint
    {
        Rev1 = VIRTUAL_DS_DEVSUBTYPE_REV1
    }
}
