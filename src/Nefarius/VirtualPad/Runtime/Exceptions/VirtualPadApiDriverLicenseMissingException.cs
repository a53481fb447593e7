/*
 * A fixed-message exception signalling that no valid license block was found; its internal
 * constructor limits creation to this assembly.
 */
using System;


namespace Nefarius.VirtualPad.Runtime.Exceptions
{
    public class VirtualPadApiDriverLicenseMissingException : Exception
    {
        internal VirtualPadApiDriverLicenseMissingException() : base(
            "No valid license block has been found for this system. The product might be damaged and needs re-installation.")
        {
        }
    }
}
