/*
 * Defines an attribute that attaches one description string to a property, for reflection to read.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{

    /// <summary>
    /// Only one per property; overrides in derived classes also report it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class PayDescriptionAttribute : Attribute
    {
        public string Description { get; set; }
        public PayDescriptionAttribute(string des)
        {
            Description = des;
        }
        public System.Collections.Generic.SortedDictionary<string, string> ConvertToSortedDictionary()
        {
            return null;
        }
    }
}
