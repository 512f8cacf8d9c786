// Stands in for the status types of the light-curtain SDK (LS01.sdk.definition): error, field, hardware, output and version status.
namespace LS01.sdk.definition
{
    public class LightCurtainErrorData
    {
        public int ErrorCount { get; set; }
    }

    public class LightCurtainFieldData
    {
        public int ProhibitionStatus { get; set; }

        public int B1Status { get; set; }

        public int B2Status { get; set; }

        public int WarnStatus { get; set; }

        public int MutingStatus { get; set; }

        public int MutingMonitoringStatus { get; set; }
    }

    public class LightCurtainHardwareData
    {
        public int HardwareStatus { get; set; }
    }

    public class LightCurtainOutputData
    {
        public int SignalOutputType { get; set; }

        public int SignalOutputStatus { get; set; }
    }

    public class LightCurtainVersionData
    {
        public string SoftwareVersion { get; set; }

        public string HardwareVersion { get; set; }

        public double DeviceRunningTime { get; set; }
    }
}
