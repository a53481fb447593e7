using System.Runtime.InteropServices;
using System.CodeDom.Compiler;
using Windows.Win32.Foundation;

namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.213+812e0a20a4.RR")]
internal class FreeLibrarySafeHandle : SafeHandle
{
	private static readonly nint INVALID_HANDLE_VALUE = new nint(0L);

	/// <summary>Initializes a new instance of the <see cref="FreeLibrarySafeHandle"/> class with a default invalid handle value.</summary>
	internal FreeLibrarySafeHandle() : base(INVALID_HANDLE_VALUE, true)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="FreeLibrarySafeHandle" /> class using a preexisting handle.
	/// </summary>
	/// <param name="preexistingHandle">The preexisting handle to use.</param>
	/// <param name="ownsHandle"><see langword="true" /> to reliably let <see cref="FreeLibrarySafeHandle" /> release the handle during the finalization phase; otherwise, <see langword="false" />.</param>
	/// <returns>A <see cref="FreeLibrarySafeHandle" /> object that encapsulates the specified handle.</returns>
	internal FreeLibrarySafeHandle(nint preexistingHandle, bool ownsHandle = true) : base(INVALID_HANDLE_VALUE, ownsHandle)
	{
		SetHandle(preexistingHandle);
	}

	/// <summary>Gets a value indicating whether the handle value is invalid.</summary>
	/// <returns><see langword="true"/> if the handle is not valid; otherwise, <see langword="false"/>.</returns>
	public override bool IsInvalid => handle.ToInt64() == 0;

	/// <summary>
	/// Releases a handle acquired from <see cref="PInvoke.LoadLibrary(string)"/>
	/// </summary>
	/// <returns><see langword="true" /> if the handle is released successfully; otherwise, in the event of a catastrophic failure, <see langword="false" />. In this case, it generates a releaseHandleFailed MDA Managed Debugging Assistant.</returns>
	protected override bool ReleaseHandle() => PInvoke.FreeLibrary((HMODULE)handle);
}
