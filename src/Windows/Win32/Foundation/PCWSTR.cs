using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security;

namespace Windows.Win32.Foundation;

/// <summary>
/// Custom marshaling type for strings.
/// </summary>
[DebuggerDisplay($"{{{nameof(DebuggerDisplay)}}}")]
internal readonly unsafe struct PCWSTR
	: IEquatable<PCWSTR>
{
	/// <summary>
	/// The string value, as a pointer.
	/// </summary>
	internal readonly char* Value;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PCWSTR"/> struct.
	/// </summary>
	internal PCWSTR(char* value) => Value = value;

	/// <summary>
	/// Converts this string to a pointer.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static explicit operator char*(PCWSTR value) => value.Value;

	/// <summary>
	/// Converts this string to a pointer.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static implicit operator PCWSTR(char* value) => new PCWSTR(value);

	/// <summary>
	/// Equality compares pointer addresses, not string contents.
	/// </summary>
	public bool Equals(PCWSTR other) => Value == other.Value;

	/// <summary>
	/// A non-PCWSTR object falls back to reference equality, which is false for this boxed struct.
	/// </summary>
	public override bool Equals(object? obj) => obj is PCWSTR o ? Equals(o) : base.Equals(obj);

	/// <summary>
	/// The pointer is truncated to 32 bits on 64-bit systems, so distinct strings may share a hash.
	/// </summary>
	public override int GetHashCode() => (int)Value;

	/// <summary>
	/// Gets the length of this string, in characters.
	/// </summary>
	internal int Length
	{
		get
		{
			// Scans to the terminating null; a null pointer yields length 0.
			char* tail = Value;
			if (tail is not null)
			{
				// Unrolling CRT wcslen implementation does not seem to have any sizable gain (and in fact it actually seems perf.
				// hurting on x64, at least in trivial benchmarks).
				// For instance, just taking x64 presumbly optimal loop, and unrolling it does not seem to bring any gain to a trivial wcslen
				// benchmark with ~1000 chars PWSTR (StringBenchmark.Length_uint: 29ns vs 53ns).
				while (*tail != '\0')
					tail++;
			}
			// Pointer difference between two char pointers counts characters, not bytes.
			return (int)(tail - this.Value);
		}
	}
	
	/// <remarks>
	/// Allows for passing the marshal type directly to <see cref="string.ctor(char*)"/>.
	/// </remarks>
	public override string? ToString() => Value is not null ? new string(Value) : null;

	/// <summary>
	/// Gets the <see cref="string"/> value as a <see cref="ReadOnlySpan{T}" /> of type char.
	/// </summary>
	internal ReadOnlySpan<char> AsSpan() => (Value != null) ? new ReadOnlySpan<char>(Value, Length) : default;

	/// <summary>
	/// Shows null rather than throwing when the pointer is null.
	/// </summary>
	private string DebuggerDisplay => ToString();
}
