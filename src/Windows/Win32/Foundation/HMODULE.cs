using System;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace Windows.Win32.Foundation;

/// <summary>
/// A pointer size integer used as a handle value.
/// </summary>
[DebuggerDisplay($"{{{nameof(Value)}}}")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.213+812e0a20a4.RR")]
internal readonly unsafe struct HMODULE : IEquatable<HMODULE>
{
	/// <summary>
	/// The value of the current <see cref="HMODULE" /> object.
	/// </summary>
	internal readonly void* Value;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="HMODULE" /> struct.
	/// </summary>
	internal HMODULE(void* value) => Value = value;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="HMODULE" /> struct.
	/// </summary>
	internal HMODULE(nint value) : this((void*)value)
	{
	}
	
	/// <summary>
	/// Defines an implicit conversion of a <see cref="HMODULE" /> to a <see langword="void*" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static implicit operator void*(HMODULE value) => value.Value;
	
	/// <summary>
	/// Gets the null handle value.
	/// </summary>
	internal static HMODULE Null { get; } = default;
	
	/// <summary>
	/// Defines an explicit conversion of a <see langword="void*" /> to a <see cref="HMODULE" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static explicit operator HMODULE(void* value) => new HMODULE(value);

	/// <summary>
	/// Determines whether the handle value is unset.
	/// </summary>
	/// <returns><see langword="true"/> if the handle value is null; otherwise, <see langword="false"/>.</returns>
	internal bool IsNull => Value == (void*)0;

	/// <summary>
	/// Determines whether the first specified <see cref="HMODULE" /> object is strictly equal to the second specified <see cref="HMODULE" /> object.
	/// </summary>
	/// <param name="left">The left object to compare.</param>
	/// <param name="right">The right object to compare.</param>
	/// <returns><see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> are eqal; otherwise, <see langword="false" />.</returns>
	public static bool operator ==(HMODULE left, HMODULE right) => left.Value == right.Value;

	/// <summary>
	/// Determines whether two specified <see cref="HMODULE" /> objects have different values.
	/// </summary>
	/// <param name="left">The left object to compare.</param>
	/// <param name="right">The right object to compare.</param>
	/// <returns><see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> are not eqal; otherwise, <see langword="false" />.</returns>
	public static bool operator !=(HMODULE left, HMODULE right) => !(left == right);
	
	/// <summary>
	/// Determines whether the specified <see cref="HMODULE" /> object is equal to the current <see cref="HMODULE" /> object.
	/// </summary>
	/// <param name="other">The object to compare.</param>
	/// <returns><see langword="true" /> if the specified object is equal to the current <see cref="HMODULE" /> object; otherwise, <see langword="false" />.</returns>
	public bool Equals(HMODULE other) => Value == other.Value;

	/// <summary>
	/// Determines whether the specified <see langword="object" /> is equal to the current <see cref="HMODULE" /> object.
	/// </summary>
	/// <param name="obj">The object to compare.</param>
	/// <returns><see langword="true" /> if the specified object is equal to the current <see cref="HMODULE" /> object; otherwise, <see langword="false" />.</returns>
	public override bool Equals(object? obj) => obj is HMODULE value && Equals(value);

	/// <summary>
	/// Returns the hash code of the current <see cref="HMODULE" /> object.
	/// </summary>
	/// <returns>A 32-bit signed integer that is the hash code for the current <see cref="HMODULE" /> object.</returns>
	public override readonly int GetHashCode() => (int)this.Value;

	/// <inheritdoc />
	public override string ToString() => $"0x{(nuint)Value:x}";

	/// <summary>
	/// Defines an implicit conversion of a <see cref="HMODULE" /> to a <see cref="nint" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static implicit operator nint(HMODULE value) => new IntPtr(value.Value);
	
	/// <summary>
	/// Defines an explicit conversion of a <see cref="nint" /> to a <see cref="HMODULE" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static explicit operator HMODULE(nint value) => new((void*)value);

	/// <summary>
	/// Defines an explicit conversion of a <see cref="UIntPtr" /> to a <see cref="HMODULE" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static explicit operator HMODULE(nuint value) => new((void*)value);

	/// <summary>
	/// Defines an implicit conversion of a <see cref="HMODULE" /> to a <see cref="HINSTANCE" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static implicit operator HINSTANCE(HMODULE value) => new HINSTANCE(value.Value);
}
