/*
 * Marker attribute placed on properties that ObjectCopyUtil's comparer skips.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CompareIgnoreAttribute : Attribute
    {
    }
}
