using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates which version of C# ref safety rules were used when compiling a module 
    /// or assembly. The original rules were part of C# 7.2, and later versions added more.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Ref safety rules version supplied through the constructor.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int version)
        {
            Version = version;
        }
    }
}
