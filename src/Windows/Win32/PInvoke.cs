//
// Produced by CsWin32 0.3.213-beta+812e0a20a4.
// https://github.com/Microsoft/CsWin32
//
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;


namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.213+812e0a20a4.RR")]
internal static class PInvoke
{
	/// <summary>
	/// Frees the loaded dynamic-link library (DLL) module.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "FreeLibrary", ExactSpelling = true, SetLastError = true)]
	[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
	internal static extern BOOL FreeLibrary(HMODULE hLibModule);

	/// <summary>
	/// Loads the specified module into the address space of the calling process.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "LoadLibraryW", ExactSpelling = true, SetLastError = true)]
	[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
	internal static extern HMODULE LoadLibrary(PCWSTR lpLibFileName);

	/// <inheritdoc cref="LoadLibrary(PCWSTR)"/>
	[OverloadResolutionPriority(1)]
	internal static unsafe FreeLibrarySafeHandle LoadLibrary(string lpLibFileName)
	{
		fixed (char* lpLibFileNameLocal = lpLibFileName)
		{
			return new FreeLibrarySafeHandle((nint)LoadLibrary((PCWSTR)lpLibFileNameLocal), true);
		}
	}
}
