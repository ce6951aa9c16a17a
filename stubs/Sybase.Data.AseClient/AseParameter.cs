// Stand-in for Sybase.Data.AseClient.AseParameter: a named command parameter.
namespace Sybase.Data.AseClient
{
    public sealed class AseParameter
    {
        public AseParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }

        public object Value { get; set; }
    }
}
