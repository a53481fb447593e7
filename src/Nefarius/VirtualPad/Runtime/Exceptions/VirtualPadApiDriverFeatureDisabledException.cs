/*
 * A fixed-message exception for a feature that the active driver license disables; its internal
 * constructor limits creation to this assembly.
 */
using System;


namespace Nefarius.VirtualPad.Runtime.Exceptions
{
    public class VirtualPadApiDriverFeatureDisabledException : Exception
    {
        internal VirtualPadApiDriverFeatureDisabledException() : base(
            "The requested feature is disabled in the active driver license.")
        {
        }
    }
}
