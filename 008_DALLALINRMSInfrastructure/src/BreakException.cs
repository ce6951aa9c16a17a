/*
 * Exception with no message or data of its own, only its type.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
    public class BreakException : Exception
    {
        public BreakException()
        { }
    }
}
