using IXRALIN;
using IXRALIN.Model;

namespace LS01.LS01_SF_V2
{
    /// <summary>
    /// LS01_SF_V2 settings. MainWindow calls ReadSetAnalyzeOfUSB after connecting over USB; the
    /// values land in SetModel, which the 资源.LS01_SF_V2_Set control shows.
    /// </summary>
    public static class LS01_SF_V2_SetViewModel
    {
        public static LS01_SF_V2_SetModel SetModel { get; } = new LS01_SF_V2_SetModel();

        /// <summary>
        /// Reads 15 holding registers from 40231 over HID (the block of MainWindow.ReadSet's
        /// LS01_SF_V2 branch), up to 3 tries; when nothing is read SetModel keeps its values.
        /// Register 40231 is the password (the login takes ReadSet's first data word as it); the rest
        /// follow LS01_SF_V2_SetModel's property order up to LaserEmissionSwitch. Each register
        /// is high byte first, signed 16 bits, as in ReadSet.
        /// </summary>
        public static void ReadSetAnalyzeOfUSB()
        {
            byte[] data = null;
            for (int i = 0; i < 3 && data == null; i++)
            {
                data = HID.Instance.Read(0x03, 40231, 15);
            }
            if (data == null)
            {
                return;
            }
            int[] ints = new int[data.Length / 2];
            for (int i = 0; i < ints.Length; i++)
            {
                ints[i] = (short)((data[i * 2] << 8) | data[i * 2 + 1]);
            }
            SetModel.Password = ints[0];
            SetModel.Language = ints[1];
            SetModel.ApplicationAlgorithmType = ints[2];
            SetModel.ScanCycle = ints[3];
            SetModel.RunningMode = ints[4];
            SetModel.PNType = ints[5];
            SetModel.ResponseTime = ints[6];
            SetModel.RecoveryTime = ints[7];
            SetModel.RegionSwitchingMethod = ints[8];
            SetModel.InputFunctionConfiguration = ints[9];
            SetModel.OutputRecoveryMode = ints[10];
            SetModel.OutputSelfDiagnosisMode = ints[11];
            SetModel.LaserRangingBlackSampleSelfDiagnosis = ints[12];
            SetModel.LaserRangingWhiteSampleSelfDiagnosis = ints[13];
            SetModel.LaserEmissionSwitch = ints[14];
        }
    }
}
