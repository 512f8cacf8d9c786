namespace IXRALIN.Model
{
    /// <summary>
    /// Light-curtain version held by MainViewModel.VersionAna, set from the version event in MainWindow.LightCurtain.cs.
    /// DeviceRunningTime is the text "{hours}小时". No view binds it.
    /// </summary>
    public class VersionAnaModel
    {
        public string SoftwareVersion { get; set; }

        public string HardwareVersion { get; set; }

        public string DeviceRunningTime { get; set; }
    }
}
