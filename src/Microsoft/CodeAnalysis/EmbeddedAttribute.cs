using System;

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Indicates that the specified symbol was imported from another assembly. This allows assembly
    /// consumers to reference APIs that are not visible, by way of embedding them in referencing
    /// assemblies.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
