namespace IXRALIN.Model
{
    /// <summary>
    /// Light-curtain status held by MainViewModel.ReceiveStatusAna, set from the status events in MainWindow.LightCurtain.cs.
    /// No view binds it.
    /// </summary>
    public class ReceiveStatusAnaModel
    {
        public int ErrorStatus { get; set; }

        public int ProhibitionField { get; set; }

        public int B1Field { get; set; }

        public int B2Field { get; set; }

        public int WarnField { get; set; }

        public int MutingField { get; set; }

        public int MonitorStatus { get; set; }

        public int HardwareStatus { get; set; }

        public int SignalOutputType { get; set; }

        public int SignalOutputStatus { get; set; }
    }
}
