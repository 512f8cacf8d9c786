using IXRALIN;
using IXRALIN.Model;

namespace LS01.LS01_SF_V2
{
    /// <summary>
    /// LS01_SF_V2 参数读取。MainWindow 连接 USB 后调用 ReadSetAnalyzeOfUSB，读到的参数放进 SetModel，
    /// 资源.LS01_SF_V2_Set 控件绑定 SetModel 显示。
    /// </summary>
    public static class LS01_SF_V2_SetViewModel
    {
        public static LS01_SF_V2_SetModel SetModel { get; } = new LS01_SF_V2_SetModel();

        /// <summary>
        /// 通过 HID 从 40231 读 15 个保持寄存器（与 MainWindow.ReadSet 的 LS01_SF_V2 分支同一块），最多试 3 次；
        /// 读不到时 SetModel 保持原值。寄存器 40231 是密码（登录时 ReadSet 的第一个数据字就当密码用），
        /// 其余按 LS01_SF_V2_SetModel 的属性声明顺序依次对应（15 个寄存器正好对到 LaserEmissionSwitch），
        /// 这个顺序是按代码推断的，设备文档里没有。每个寄存器高字节在前，按有符号 16 位解析，与 ReadSet 相同。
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
