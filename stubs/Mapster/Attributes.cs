// A replacement for the attributes of the Mapster library (Mapster.Core), which no registry serves for net48.
using System;

namespace Mapster
{
    /// <summary>
    /// The member is left out of every mapping.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AdaptIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// The member is matched under the given name instead of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public class AdaptMemberAttribute : Attribute
    {
        public AdaptMemberAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Marks a type whose mapper Mapster's code generator writes; here the mapping is done at run
    /// time, so the mark only names the type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public class GenerateMapperAttribute : Attribute
    {
    }
}
