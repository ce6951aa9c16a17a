// Stand-in for the Microsoft.PointOfService device events (output complete, error, status update).
namespace Microsoft.PointOfService
{
    public delegate void OutputCompleteEventHandler(object sender, OutputCompleteEventArgs e);

    public delegate void DeviceErrorEventHandler(object sender, DeviceErrorEventArgs e);

    public delegate void StatusUpdateEventHandler(object sender, StatusUpdateEventArgs e);

    public class OutputCompleteEventArgs : EventArgs
    {
        public OutputCompleteEventArgs(int outputId)
        {
            OutputId = outputId;
        }

        public int OutputId { get; }
    }

    /// <summary>
    /// Lacks the ErrorLocus and settable ErrorResponse that the library's error arguments carry.
    /// </summary>
    public class DeviceErrorEventArgs : EventArgs
    {
        public DeviceErrorEventArgs(ErrorCode errorCode, int errorCodeExtended)
        {
            ErrorCode = errorCode;
            ErrorCodeExtended = errorCodeExtended;
        }

        public ErrorCode ErrorCode { get; }

        public int ErrorCodeExtended { get; }
    }

    public class StatusUpdateEventArgs : EventArgs
    {
        public StatusUpdateEventArgs(int status)
        {
            Status = status;
        }

        public int Status { get; }
    }
}
