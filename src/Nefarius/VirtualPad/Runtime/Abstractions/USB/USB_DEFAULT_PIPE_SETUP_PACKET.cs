using System.Runtime.InteropServices;

namespace Nefarius.VirtualPad.Runtime.Abstractions.USB
{
    /// <summary>
    ///     The 8-byte setup packet of a USB control request.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USB_DEFAULT_PIPE_SETUP_PACKET
    {
        public byte bmRequestType;
        public byte bRequest;
        public USB_WORD wValue;
        public USB_WORD wIndex;
        public ushort wLength;
    }

    /// <summary>
    ///     A 16-bit field of the setup packet.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USB_WORD
    {
        public ushort W;
    }
}
