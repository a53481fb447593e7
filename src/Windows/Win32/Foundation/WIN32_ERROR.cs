namespace Windows.Win32.Foundation;

/// <summary>
/// Win32 error codes the runtime reports as the thread's last error.
/// </summary>
public enum WIN32_ERROR : uint
{
	/// <summary>Access is denied.</summary>
	ERROR_ACCESS_DENIED = 5U,

	/// <summary>The device is not ready.</summary>
	ERROR_NOT_READY = 21U,

	/// <summary>The device does not recognize the command.</summary>
	ERROR_BAD_COMMAND = 22U,

	/// <summary>More data is available.</summary>
	ERROR_MORE_DATA = 234U,

	/// <summary>No more data is available.</summary>
	ERROR_NO_MORE_ITEMS = 259U,

	/// <summary>The transaction failed an integrity check.</summary>
	ERROR_TRANSACTION_INTEGRITY_VIOLATED = 6726U,
}
