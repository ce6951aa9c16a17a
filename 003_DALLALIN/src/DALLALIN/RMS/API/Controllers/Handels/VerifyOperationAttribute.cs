/*
 * Attribute that stores the POSSystem Operation passed to its constructor in a settable
 * OperatorType property; one per method, not inherited.
 */
using System;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.API.Controllers.Handels
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class VerifyOperationAttribute : Attribute
    {
        public VerifyOperationAttribute(Operation operationType)
        {
            this.OperatorType = operationType;
        }
        public Operation OperatorType { get; set; }
    }
}
