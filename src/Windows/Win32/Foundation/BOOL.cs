using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Windows.Win32.Foundation;

/// <summary>
/// An <see langword="int" /> with implicit bool conversion.
/// </summary>
[DebuggerDisplay($"{{{nameof(Value)}}}")]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.213+812e0a20a4.RR")]
internal readonly struct BOOL : IEquatable<BOOL>
{
	/// <summary>
	/// The value of the current <see cref="BOOL" /> object.
	/// </summary>
	internal readonly int Value;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="BOOL" /> struct.
	/// </summary>
	internal BOOL(int value) => this.Value = value;
	
	/// <summary>
	/// Defines an implicit conversion of a <see cref="BOOL" /> to an <see langword="int" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static implicit operator int(BOOL value) => value.Value;
	
	/// <summary>
	/// Defines an explicit conversion of an <see langword="int" /> to a <see cref="BOOL" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static explicit operator BOOL(int value) => new BOOL(value);
	
	/// <summary>
	/// Determines whether the first specified <see cref="BOOL" /> object is strictly equal to the second specified <see cref="BOOL" /> object.
	/// </summary>
	/// <param name="left">The left object to compare.</param>
	/// <param name="right">The right object to compare.</param>
	/// <returns><see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> are eqal; otherwise, <see langword="false" />.</returns>
	public static bool operator ==(BOOL left, BOOL right) => left.Value == right.Value;

	/// <summary>
	/// Determines whether two specified <see cref="BOOL" /> objects have different values.
	/// </summary>
	/// <param name="left">The left object to compare.</param>
	/// <param name="right">The right object to compare.</param>
	/// <returns><see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> are not eqal; otherwise, <see langword="false" />.</returns>
	public static bool operator !=(BOOL left, BOOL right) => !(left == right);
	
	/// <summary>
	/// Determines whether the specified <see cref="BOOL" /> object is equal to the current <see cref="BOOL" /> object.
	/// </summary>
	/// <param name="other">The object to compare.</param>
	/// <returns><see langword="true" /> if the specified object is equal to the current <see cref="BOOL" /> object; otherwise, <see langword="false" />.</returns>
	public bool Equals(BOOL other) => this.Value == other.Value;

	/// <summary>
	/// Determines whether the specified <see langword="object" /> is equal to the current <see cref="BOOL" /> object.
	/// </summary>
	/// <param name="obj">The object to compare.</param>
	/// <returns><see langword="true" /> if the specified object is equal to the current <see cref="BOOL" /> object; otherwise, <see langword="false" />.</returns>
	public override bool Equals(object? obj) => obj is BOOL value && Equals(value);

	/// <summary>
	/// Returns the hash code of the current <see cref="BOOL" /> object.
	/// </summary>
	/// <returns>A 32-bit signed integer that is the hash code for the current <see cref="BOOL" /> object.</returns>
	public override readonly int GetHashCode() => this.Value.GetHashCode();

	/// <inheritdoc />
	public override string ToString() => $"0x{Value:x}";

	/// <summary>
	/// Initializes a new instance of the <see cref="BOOL" /> struct from a <see langword="bool" />.
	/// </summary>
	internal BOOL(bool value) => this.Value = value ? 1 : 0;

	/// <summary>
	/// Defines an implicit conversion of a <see cref="BOOL" /> to a <see langword="bool" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static implicit operator bool(BOOL value) => value.Value != 0;

	/// <summary>
	/// Defines an implicit conversion of a <see langword="bool" /> to a <see cref="BOOL" /> value.
	/// </summary>
	/// <param name="value">The value to convert.</param>
	public static implicit operator BOOL(bool value) => new BOOL(value);
}
