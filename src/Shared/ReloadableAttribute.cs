namespace Zalvilor.Shared;

using System;

/// <summary>
/// Marks a constructor or method for dev menu hot reload introspection and Dev Mode design.
/// Inert for now.
/// </summary>
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
internal sealed class ReloadableAttribute : Attribute
{
}
