/*
 * Registers a fixed response so that the virtual DualSense answers a host's HID report descriptor
 * request with the supplied bytes.
 */
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces;
using Nefarius.VirtualPad.Runtime.Abstractions.USB;


namespace Nefarius.VirtualPad.Runtime.Extensions
{
    public static class DualSenseControllerExtensions
    {
        public static void SetHidReportDescriptor(this IDualSenseController controller, byte[] reportDescriptor)
        {
            // 0x81 is a device-to-host standard request to an interface; the high byte 0x22 of
            // wValue selects the HID report descriptor, and wIndex selects interface 3.
            var usbReportDescriptorReq = new USB_DEFAULT_PIPE_SETUP_PACKET
            {
                bmRequestType = 0b10000001,
                bRequest = 0x06, // LIBUSB_REQUEST_GET_DESCRIPTOR
                wValue = { W = 0x2200 },
                wIndex = { W = 0x0003 }
            };

            controller.SetControlRequestResponse(
                usbReportDescriptorReq,
                reportDescriptor
            );
        }
    }
}
