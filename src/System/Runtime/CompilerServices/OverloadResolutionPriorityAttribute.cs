namespace System.Runtime.CompilerServices;

/// <summary>
/// Specifies the priority of a member in overload resolution.
/// </summary>
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
internal sealed class OverloadResolutionPriorityAttribute : Attribute
{
	/// <summary>
	/// Initializes a new instance of the <see cref="OverloadResolutionPriorityAttribute"/> class.
	/// </summary>
	/// <param name="priority">The priority of the attributed member.</param>
	public OverloadResolutionPriorityAttribute(int priority)
	{
		// A higher priority makes the compiler prefer this overload among otherwise applicable
		// ones.
		Priority = priority;
	}

	/// <summary>
	/// The priority of the member.
	/// </summary>
	public int Priority { get; }
}
