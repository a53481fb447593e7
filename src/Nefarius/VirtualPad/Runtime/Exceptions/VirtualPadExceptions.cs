/*
 * Defines the public exception types the runtime raises for native failures, and HaltAndCatchFire
 * picks one per status or Win32 code. The constructors are internal, so code outside this assembly
 * can catch these types but not create them. Several derive from framework types rather than from
 * Exception directly. Broad handlers such as catch (ArgumentException), catch (TimeoutException)
 * or catch (OutOfMemoryException) therefore also catch them. Apart from the Win32 one, each
 * carries a fixed message and no extra data.
 */
using System;
using Windows.Win32.Foundation;

namespace Nefarius.VirtualPad.Runtime.Exceptions
{
    /// <summary>
    /// Catch-all for Win32 failures that have no dedicated type in HaltAndCatchFire, such as
    /// ERROR_BAD_COMMAND forwarded from PostSubmitActions.
    /// </summary>
    public class VirtualPadApiWinApiException : Exception
    {
        internal VirtualPadApiWinApiException(WIN32_ERROR error, string message) : base(message)
        {
            NativeError = error;
        }

        /// <summary>
        /// Holds the raw Win32 code read from the last error, so callers can branch on it without
        /// parsing the message.
        /// </summary>
        public WIN32_ERROR NativeError { get; }
    }

    public class VirtualPadApiDriverNotFoundException : Exception
    {
        internal VirtualPadApiDriverNotFoundException()
            : base("An emulation driver compatible with this runtime wasn't found on the system. Check if the ViGEmBus driver is installed.")
        {
        }
    }

    public class VirtualPadApiDriverAccessFailedException : Exception
    {
        internal VirtualPadApiDriverAccessFailedException()
            : base("A compatible emulation driver was found but access failed.")
        {
        }
    }

    public class VirtualPadApiDriverVersionMismatchException : Exception
    {
        internal VirtualPadApiDriverVersionMismatchException()
            : base(
                "An emulation driver was found but the API version is too low. Check if there's an update available and install " +
                "it.")
        {
        }
    }
    
    public class VirtualPadApiDriverLicenseExpiredException : Exception
    {
        internal VirtualPadApiDriverLicenseExpiredException()
            : base(
                "An emulation driver was found but the license expired. Check if there's an update available and install " +
                "it.")
        {
        }
    }

    /// <summary>
    /// Only a message is passed, so the inherited ParamName stays null.
    /// </summary>
    public class VirtualPadApiInvalidParameterException : ArgumentException
    {
        internal VirtualPadApiInvalidParameterException()
            : base(
                "A runtime API was invoked with one or more invalid parameters. Check the API documentation to identify the " +
                "error(s).")
        {
        }
    }

    /// <summary>
    /// Derives from OutOfMemoryException, so handlers for ordinary allocation failures also catch
    /// this runtime status.
    /// </summary>
    public class VirtualPadApiOutOfMemoryException : OutOfMemoryException
    {
        internal VirtualPadApiOutOfMemoryException()
            : base(
                "There isn't enough memory left to satisfy this action.")
        {
        }
    }

    public class VirtualPadApiTimeoutException : TimeoutException
    {
        internal VirtualPadApiTimeoutException()
            : base(
                "The operation timed out.")
        {
        }
    }

    public class VirtualPadApiBufferTooSmallException : ArgumentException
    {
        internal VirtualPadApiBufferTooSmallException()
            : base("A provided buffer was too small to hold the data requested.")
        {
        }
    }

    /// <summary>
    /// Raised for Win32 ERROR_MORE_DATA. The runtime's own BufferTooSmall status maps to
    /// VirtualPadApiBufferTooSmallException instead.
    /// </summary>
    public class VirtualPadApiBufferOverflowException : ArgumentException
    {
        internal VirtualPadApiBufferOverflowException() : base("A provided buffer was too big for the requested action.")
        {
        }
    }

    public class VirtualPadApiInsufficientPermissionsException : ArgumentException
    {
        internal VirtualPadApiInsufficientPermissionsException() : base(
            "Administrative privileges are required to use this API.")
        {
        }
    }

    /// <summary>
    /// Raised when the Win32 last error is ERROR_NO_MORE_ITEMS.
    /// </summary>
    public class VirtualPadApiNoFreePortException : ArgumentException
    {
        internal VirtualPadApiNoFreePortException() : base(
            "There is currently no free USB port to satisfy this request.")
        {
        }
    }

    /// <summary>
    /// Reached from two paths in HaltAndCatchFire: the RequestIntegrityFailure status and Win32
    /// ERROR_TRANSACTION_INTEGRITY_VIOLATED. PostSubmitActions raises an event for both of these
    /// instead of throwing.
    /// </summary>
    public class VirtualPadApiPacketIntegrityException : Exception
    {
        internal VirtualPadApiPacketIntegrityException() : base(
            "A request packet exchanged with the driver failed the integrity check.")
        {
        }
    }

    /// <summary>
    /// Raised when the Win32 last error is ERROR_ACCESS_DENIED.
    /// </summary>
    public class VirtualPadApiAccessDeniedException : Exception
    {
        internal VirtualPadApiAccessDeniedException() : base(
            "The driver denied processing the submitted request.")
        {
        }
    }

    public class VirtualPadApiRequestSharingViolationException : Exception
    {
        internal VirtualPadApiRequestSharingViolationException() : base(
            "A shared lock couldn't be acquired. Retry the request again later."
        )
        {
        }
    }
}
