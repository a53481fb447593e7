using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Windows.Win32.Foundation;

/// <summary>
/// A pointer size integer used as a handle value.
/// </summary>
[DebuggerDisplay($"{{{nameof(Value)}}}")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.213+812e0a20a4.RR")]
internal readonly unsafe struct HINSTANCE : IEquatable<HINSTANCE>
{
	/// <summary>
	/// The value of the current <see cref="HINSTANCE" /> object.
	/// </summary>
	internal readonly void* Value;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="HINSTANCE" /> struct.
	/// </summary>
	internal HINSTANCE(void* value) => Value = value;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="HINSTANCE" /> struct.
	/// </summary>
	internal HINSTANCE(nint value) : this((void*)value)
	{
	}
	
	/// <summary>
	/// Defines an implicit conversion of a <see cref="HINSTANCE" /> to a <see langword="void*" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static implicit operator void*(HINSTANCE value) => value.Value;
	
	/// <summary>
	/// Gets the null handle value.
	/// </summary>
	internal static HINSTANCE Null { get; } = default;
	
	/// <summary>
	/// Defines an explicit conversion of a <see langword="void*" /> to a <see cref="HINSTANCE" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static explicit operator HINSTANCE(void* value) => new HINSTANCE(value);

	/// <summary>
	/// Determines whether the handle value is unset.
	/// </summary>
	/// <returns><see langword="true"/> if the handle value is null; otherwise, <see langword="false"/>.</returns>
	internal bool IsNull => Value == (void*)0;

	/// <summary>
	/// Determines whether the first specified <see cref="HINSTANCE" /> object is strictly equal to the second specified <see cref="HINSTANCE" /> object.
	/// </summary>
	/// <param name="left">The left object to compare.</param>
	/// <param name="right">The right object to compare.</param>
	/// <returns><see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> are eqal; otherwise, <see langword="false" />.</returns>
	public static bool operator ==(HINSTANCE left, HINSTANCE right) => left.Value == right.Value;

	/// <summary>
	/// Determines whether two specified <see cref="HINSTANCE" /> objects have different values.
	/// </summary>
	/// <param name="left">The left object to compare.</param>
	/// <param name="right">The right object to compare.</param>
	/// <returns><see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> are not eqal; otherwise, <see langword="false" />.</returns>
	public static bool operator !=(HINSTANCE left, HINSTANCE right) => !(left == right);
	
	/// <summary>
	/// Determines whether the specified <see cref="HINSTANCE" /> object is equal to the current <see cref="HINSTANCE" /> object.
	/// </summary>
	/// <param name="other">The object to compare.</param>
	/// <returns><see langword="true" /> if the specified object is equal to the current <see cref="HINSTANCE" /> object; otherwise, <see langword="false" />.</returns>
	public bool Equals(HINSTANCE other) => Value == other.Value;

	/// <summary>
	/// Determines whether the specified <see langword="object" /> is equal to the current <see cref="HINSTANCE" /> object.
	/// </summary>
	/// <param name="obj">The object to compare.</param>
	/// <returns><see langword="true" /> if the specified object is equal to the current <see cref="HINSTANCE" /> object; otherwise, <see langword="false" />.</returns>
	public override bool Equals(object? obj) => obj is HINSTANCE value && Equals(value);

	/// <summary>
	/// Returns the hash code of the current <see cref="HINSTANCE" /> object.
	/// </summary>
	/// <returns>A 32-bit signed integer that is the hash code for the current <see cref="HINSTANCE" /> object.</returns>
	public override readonly int GetHashCode() => (int)this.Value;

	/// <inheritdoc />
	public override string ToString() => $"0x{(nuint)Value:x}";

	/// <summary>
	/// Defines an implicit conversion of a <see cref="HINSTANCE" /> to a <see cref="nint" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static implicit operator nint(HINSTANCE value) => new IntPtr(value.Value);
	
	/// <summary>
	/// Defines an explicit conversion of a <see cref="nint" /> to a <see cref="HINSTANCE" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static explicit operator HINSTANCE(nint value) => new HINSTANCE(value.ToPointer());

	/// <summary>
	/// Defines an explicit conversion of a <see cref="UIntPtr" /> to a <see cref="HINSTANCE" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static explicit operator HINSTANCE(nuint value) => new HINSTANCE(value.ToPointer());

	/// <summary>
	/// Defines an implicit conversion of a <see cref="HINSTANCE" /> to a <see cref="HMODULE" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static implicit operator Foundation.HMODULE(HINSTANCE value) => new HMODULE(value.Value);
}
