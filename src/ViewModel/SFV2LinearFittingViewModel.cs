/*
 * Runs a calibration workflow that pairs raw pulse readings from a device with reference distances
 * from a second serial instrument, then fits correction lines and writes them back to the device.
 * ReadOriginalData polls Communication for marked frames and averages the trimmed set. AddData
 * pairs that result with ReadRtrue plus CompensationDistance and stores the sample in
 * SF_V2_Fitting_Datas. Fitting splits the samples into four regions by two thresholds, fits one
 * line per region into FittingModel and records each sample's deviation; GetFittingModel and
 * WriteFITTINGPARAMETER pack and send the coefficients. Stage moves go out as text over ModBusTCP,
 * and RunOperation, RunMeasurement and Auto interleave those moves with AddData.
 */
using IXRALIN.Model;
using IXRALIN.Tool;
using IXRALIN.ViewModel.Common;
using IXRALIN.资源;
using MathNet.Numerics;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace IXRALIN.ViewModel
{
    /// <summary>
    /// Every command is created lazily on first get and reused afterwards. All hardware calls run
    /// synchronously inside the command handlers.
    /// </summary>
    public class SFV2LinearFittingViewModel : NotificationObject
    {
        /// <summary>
        /// Shared register-level link used for the test-mode write, the raw frame polling and the
        /// coefficient write.
        /// </summary>
        private ICommunication Communication = HID.Instance;
        private ModBusTCP ModBusTCP = ModBusTCP.Instance;
        public SFV2LinearFittingViewModel()
        {
            // Fills the port list once at construction, so the view has a selection before the
            // user refreshes it.
            M01USBInserted();
        }

        /// <summary>
        /// Public so the port list can be rebuilt on demand. Clearing first keeps names from piling
        /// up across calls. When ports exist, the first one becomes the selection.
        /// </summary>
        public void M01USBInserted()
        {
            PortSource.Clear();
            string[] portNames = System.IO.Ports.SerialPort.GetPortNames();
            for (int i = 0; i < portNames.Length; i++)
            {
                PortSource.Add(portNames[i]);
            }
            // With no ports found, PortName keeps its previous value, which may name a port that
            // is no longer listed.
            if (PortSource != null && PortSource.Count != 0)
            {
                PortName = PortSource[0];
            }
        }
        private ObservableCollection<string> portSource = new ObservableCollection<string>();
        public ObservableCollection<string> PortSource
        {
            get { return portSource; }
            set { portSource = value; RaisePropertyChanged("PortSource"); }
        }
        /// <summary>
        /// Stays null until the open branch of M01OpenOrCloseCommand assigns the shared instance.
        /// M01ReadCommand, ReadRtrue and every sampling path depend on that command having run.
        /// </summary>
        private M01Communication M01Communication;
        private string portName;
        public string PortName
        {
            get { return portName; }
            set
            {
                portName = value;
                RaisePropertyChanged("PortName");
            }
        }
        /// <summary>
        /// Set only by M01OpenOrCloseCommand, and used there to decide whether the next click
        /// closes or opens.
        /// </summary>
        private bool isOpen;
        public bool IsOpen
        {
            get { return isOpen; }
            set { isOpen = value; RaisePropertyChanged("IsOpen"); }
        }
        /// <summary>
        /// Set only by OpenOrCloseTCPCommand, and used the same way to choose between closing and
        /// opening the TCP link.
        /// </summary>
        private bool isOpenTCP;
        public bool IsOpenTCP
        {
            get { return isOpenTCP; }
            set { isOpenTCP = value; RaisePropertyChanged("IsOpenTCP"); }
        }
        /// <summary>
        /// TCPIP 地址
        /// </summary>
        private string iP = System.Configuration.ConfigurationManager.AppSettings["SFV2StageIP"];

        /// <summary>
        /// Starts from the SFV2StageIP app setting, which is null when the key is absent. The value
        /// is copied into ModBusTCP only when the TCP link is opened, so later edits need a
        /// reconnect.
        /// </summary>
        public string IP
        {
            get { return iP; }
            set { iP = value; RaisePropertyChanged("IP"); }
        }
        /// <summary>
        /// Step value that MotorControlCommand and RunMeasurementCommand append to the motion text.
        /// </summary>
        private int instructionData = 50;

        public int InstructionData
        {
            get { return instructionData; }
            set { instructionData = value; RaisePropertyChanged("InstructionData"); }
        }

        /// <summary>
        /// 补偿距离
        /// </summary>
        private int compensationDistance = 170;

        /// <summary>
        /// Added to every reference reading, both the one shown by M01ReadCommand and Rtrue in
        /// AddData. For example, an instrument reading of 1000 becomes 1170 with the default.
        /// </summary>
        public int CompensationDistance
        {
            get { return compensationDistance; }
            set { compensationDistance = value; RaisePropertyChanged("CompensationDistance"); }
        }

        private BaseCommand m01ReadCommand;
        public BaseCommand M01ReadCommand
        {
            get
            {
                if (m01ReadCommand == null)
                {
                    m01ReadCommand = new BaseCommand(o =>
                    {
                        // Shows a single raw reading plus the offset. No averaging is done here,
                        // unlike ReadRtrue.
                        M01Data = M01Communication.Read() + CompensationDistance;
                    });
                }
                return m01ReadCommand;
            }
        }
        private int m01Data;
        public int M01Data
        {
            get { return m01Data; }
            set
            {
                m01Data = value;
                RaisePropertyChanged("M01Data");
            }
        }
        private BaseCommand m01OpenOrCloseCommand;
        public BaseCommand M01OpenOrCloseCommand
        {
            get
            {
                if (m01OpenOrCloseCommand == null)
                {
                    // Toggles on IsOpen. The flag changes only after Close or Open returns, so an
                    // exception from either leaves the flag unchanged.
                    m01OpenOrCloseCommand = new BaseCommand(o =>
                    {
                        if (IsOpen)
                        {
                            M01Communication.Close();
                            IsOpen = false;
                        }
                        else
                        {
                            // Takes the shared instance each time the port is opened. The port
                            // name must be assigned before Open so that Open uses the current
                            // selection.
                            M01Communication = M01Communication.Instance;
                            M01Communication.PortName = PortName;
                            M01Communication.Open();
                            IsOpen = true;
                        }
                    });
                }
                return m01OpenOrCloseCommand;
            }
        }
        private BaseCommand setTestModeCommand;

        public BaseCommand SetTestModeCommand
        {
            get
            {
                if (setTestModeCommand == null)
                {
                    setTestModeCommand = new BaseCommand((o) =>
                    {
                        // Sends two bytes as one register (count 1) at the given address. The bool
                        // result from Write chooses the success or warning message. A missing
                        // resource text falls back to an empty string.
                        byte[] bytes = new byte[2] { 0x00, 0xD1 };
                        ushort address = 40004;
                        if (Communication.Write(address, 1, bytes))
                        {
                            资源.MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                        }
                        else
                        {
                            资源.MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                        }
                    });
                }
                return setTestModeCommand;
            }
        }
        /// <summary>
        /// Returns one averaged frame built from 100 marked frames, or null when 100 replies were
        /// null or unmarked before that. Rtrue and DefferenceValue are left for AddData to fill.
        /// </summary>
        private SF_V2_Fitting_Data ReadOriginalData()
        {
            int count = 0;
            int echoSum = 0;
            int rrawSum = 0;
            List<SF_V2_Fitting_Data> frames = new List<SF_V2_Fitting_Data>();
            // index only advances on a frame whose two marker registers both hold 0x49, so the
            // loop keeps polling until 100 such frames are collected. A null or unmarked reply is
            // retried without counting; after 100 of them the sample is given up and null returned.
            for (int index = 0, misses = 0; index < 100;)
            {
                if (misses == 100) return null;
                //查询SF_V2.0原始数据
                var bytes = Communication.Read(0x04, 0x9470, 17);
                if (bytes == null) { misses++; continue; }
                // Packs each byte pair into one register, first byte high. For example, bytes
                // 0x01,0x02 give 0x0102 = 258. An odd trailing byte is dropped by the integer
                // division.
                ushort[] regs = new ushort[bytes.Length / 2];
                for (int i = 0; i < regs.Length; ++i)
                {
                    regs[i] = (ushort)((bytes[i * 2] << 8) | (bytes[(i * 2) + 1] << 0));
                }
                //查询SF_V2.0原始数据帧尾
                if (regs[7] == 0x49 && regs[10] == 0x49)
                {
                    index++;
                    SF_V2_Fitting_Data frame = new SF_V2_Fitting_Data();
                    // Joins two registers into one 32-bit value, with regs[11] as the high half.
                    // For example, regs[11]=1 and regs[12]=5 give 65536+5 = 65541.
                    frame.Echo_Pulse_Height_Time = (regs[11] << 16) | regs[12];
                    frame.Rraw = regs[13];
                    frames.Add(frame);
                }
                else
                {
                    misses++;
                }
            }
            // The loop exits only after 100 frames were added, so frames.Count is 100 here,
            // trimCount is 10, and 80 frames remain after trimming. Sorting uses echo time alone,
            // so each Rraw is dropped or kept along with its frame, not on its own value.
            int trimCount = (int)(frames.Count * 0.1);
            //升序排列
            frames = frames.OrderBy(x => x.Echo_Pulse_Height_Time).ToList();
            //去掉最大最小的10%
            frames = frames.Skip(trimCount).Take(frames.Count - trimCount * 2).ToList();

            // Sums the 80 remaining frames, which makes the count > 0 check below always pass on
            // this path.
            for (int index = 0; index < frames.Count; index++)
            {
                echoSum += frames[index].Echo_Pulse_Height_Time;
                rrawSum += frames[index].Rraw;
            }
            count = frames.Count;
            SF_V2_Fitting_Data returnData = new SF_V2_Fitting_Data();
            if (count > 0)
            {//求平均
                // Integer division truncates the averages. For example, an echo sum of 80005 over
                // 80 frames gives 1000.
                returnData.Echo_Pulse_Height_Time = echoSum / count;
                returnData.Rraw = rrawSum / count;
            }
            return returnData;
        }

        /// <summary>
        /// Averages three instrument reads with integer truncation. For example, 100, 101 and 101
        /// sum to 302, and 302/3 gives 100.
        /// </summary>
        private int ReadRtrue()
        {
            int count = 3;
            int sum = 0;
            for (int j = 0; j < count; j++)
            {
                sum += M01Communication.Read();
            }
            return sum / count;
        }
        /// <summary>
        /// Sample list with the newest first. Fitting reads it, SaveCommand exports it, OpenCommand
        /// refills it and Fitting writes AbsDev back into each item.
        /// </summary>
        private ObservableCollection<SF_V2_Fitting_Data> sF_V2_Fitting_Datas = new ObservableCollection<SF_V2_Fitting_Data>();
        public ObservableCollection<SF_V2_Fitting_Data> SF_V2_Fitting_Datas
        {
            get { return sF_V2_Fitting_Datas; }
            set { sF_V2_Fitting_Datas = value; RaisePropertyChanged("SF_V2_Fitting_Datas"); }
        }
        private BaseCommand getDataCommand;
        public BaseCommand GetDataCommand
        {
            get
            {
                if (getDataCommand == null)
                {
                    getDataCommand = new BaseCommand(o =>
                    {
                        AddData();
                    });
                }
                return getDataCommand;
            }
        }

        private void AddData()
        {
            // On a failed read the user is warned and nothing is added, so an automated run simply
            // continues without that sample.
            SF_V2_Fitting_Data sample = ReadOriginalData();//获取SFV2.0的原始脉冲数据
            if (sample == null)
            {
                资源.MessageBox.Warning(Application.Current.FindResource("ReadFailure")?.ToString() ?? "");
                return;
            }
            // The reference distance is read after the raw frames, so the stage must stay still
            // during both reads for the pair to match.
            sample.Rtrue = ReadRtrue() + CompensationDistance;//激光距离
            // This difference is the y value that Fitting regresses on echo time. For example,
            // Rraw 1200 minus Rtrue 1170 gives 30.
            sample.DefferenceValue = sample.Rraw - sample.Rtrue;//距离差值
            // Marshals the insert to the UI thread so the bound collection changes there. Insert
            // at index 0 keeps the newest sample on top.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                SF_V2_Fitting_Datas.Insert(0, sample);
            }));
        }
        /// <summary>
        /// 数据保存
        /// </summary>
        private BaseCommand saveCommand;
        public BaseCommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new BaseCommand(o =>
                    {
                        // Exports the current samples together with FittingModel to the chosen
                        // .xlsx path. Cancelling the dialog writes nothing.
                        Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog { Filter = "拟合数据文件(*.xlsx)|*.xlsx", FileName = "新建拟合数据文件.xlsx" };
                        if (saveFileDialog.ShowDialog() == true)
                        {
                            //数据导出
                            IXRALIN.Tool.Excel excel = new IXRALIN.Tool.Excel();
                            excel.CreateWorkbook(saveFileDialog.FileName, SF_V2_Fitting_Datas, FittingModel);
                        }
                    });
                }
                return saveCommand;
            }
        }

        /// <summary>
        /// 数据打开
        /// </summary>
        private BaseCommand openCommand;
        public BaseCommand OpenCommand
        {
            get
            {
                if (openCommand == null)
                {
                    openCommand = new BaseCommand(o =>
                    {
                        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                        // Reads a plain-text .FD file, not the workbook SaveCommand produces.
                        openFileDialog.Filter = "拟合数据文件 (*.FD)|*.FD";
                        if (openFileDialog.ShowDialog() == true)
                        {
                            // Expects one sample per line, numbers separated by spaces or tabs:
                            // Rtrue, Rraw, echo time, difference, then AbsDev if present. Tokens
                            // that are not integers read as 0, and a line with fewer than four
                            // numbers, such as a blank one, is skipped. The whole text is trimmed
                            // first, so a trailing newline adds no empty line.
                            List<string> lines = System.IO.File.ReadAllText(openFileDialog.FileName).Trim().Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).ToList();
                            // The existing samples are cleared as soon as the file is chosen, even
                            // if no line in it turns out to be usable.
                            SF_V2_Fitting_Datas.Clear();
                            for (int i = 0; i < lines.Count; i++)
                            {
                                //获取每行数据的各数值
                                List<int> nums = lines[i].Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(k => int.TryParse(k, out var n) ? n : 0).ToList();
                                if (nums.Count < 4) continue;

                                SF_V2_Fitting_Data sample = new SF_V2_Fitting_Data();
                                sample.Rtrue = nums[0];
                                sample.Rraw = nums[1];
                                sample.Echo_Pulse_Height_Time = nums[2];
                                sample.DefferenceValue = nums[3];
                                // With only four numbers on a line, AbsDev keeps the value a new
                                // sample starts with until Fitting recomputes it.
                                if (nums.Count > 4)
                                {
                                    sample.AbsDev = nums[4];
                                }
                                SF_V2_Fitting_Datas.Add(sample);
                            }
                        }
                    });
                }
                return openCommand;
            }
        }
        private BaseCommand clearDataCommand;
        public BaseCommand ClearDataCommand
        {
            get
            {
                if (clearDataCommand == null)
                {
                    clearDataCommand = new BaseCommand(o =>
                    {
                        // Removes the row passed as the command parameter. Remove does nothing
                        // when that row is not in the list.
                        SF_V2_Fitting_Datas.Remove((SF_V2_Fitting_Data)o);
                    });
                }
                return clearDataCommand;
            }
        }
        private BaseCommand clearDataCollectionsCommand;
        public BaseCommand ClearDataCollectionsCommand
        {
            get
            {
                if (clearDataCollectionsCommand == null)
                {
                    clearDataCollectionsCommand = new BaseCommand(o =>
                    {
                        // Removes the queued operation passed as the command parameter from the
                        // run list.
                        DataCollections.Remove((DataCollection)o);
                    });
                }
                return clearDataCollectionsCommand;
            }
        }
        private BaseCommand clearCommand;
        public BaseCommand ClearCommand
        {
            get
            {
                if (clearCommand == null)
                {
                    clearCommand = new BaseCommand(o =>
                    {
                        // Asks for confirmation first, and the samples are cleared only when the
                        // user agrees.
                        if (资源.MessageBox.Ask("是否清除拟合数据？"))
                        {
                            SF_V2_Fitting_Datas.Clear();
                        }
                    });
                }
                return clearCommand;
            }
        }
        /// <summary>
        /// Holds the two region thresholds, the four slope/intercept pairs and their R values.
        /// Fitting writes it, GetFittingModel reads it and SaveCommand exports it.
        /// </summary>
        private FittingModel fittingModel = new FittingModel();
        public FittingModel FittingModel
        {
            get { return fittingModel; }
            set { fittingModel = value; RaisePropertyChanged("FittingModel"); }
        }
        private BaseCommand fittingCommand;

        public BaseCommand FittingCommand
        {
            get
            {
                if (fittingCommand == null)
                {
                    fittingCommand = new BaseCommand((o) =>
                    {
                        Fitting();
                    });
                }
                return fittingCommand;
            }
        }
        /// <summary>
        /// Queue of stage operations, newest first. RunCommand plays it back oldest first, and it
        /// can be saved to or loaded from an .LF file.
        /// </summary>
        private ObservableCollection<DataCollection> dataCollections = new ObservableCollection<DataCollection>();
        public ObservableCollection<DataCollection> DataCollections
        {
            get { return dataCollections; }
            set { dataCollections = value; RaisePropertyChanged("DataCollections"); }
        }

        /// <summary>
        /// Index into the operations array in AddOperationCommand, so it must be 0 to 3: HEAD,
        /// TAIL, FOREWARD or REVERSAL.
        /// </summary>
        private int operation;

        public int Operation
        {
            get { return operation; }
            set { operation = value; RaisePropertyChanged("Operation"); }
        }
        /// <summary>
        /// Step written into the next queued operation.
        /// </summary>
        private int data = 50;

        public int Data
        {
            get { return data; }
            set { data = value; RaisePropertyChanged("Data"); }
        }
        /// <summary>
        /// Number of move-and-sample repetitions for the next queued operation.
        /// </summary>
        private int count = 1;

        public int Count
        {
            get { return count; }
            set { count = value; RaisePropertyChanged("Count"); }
        }
        private BaseCommand addOperationCommand;

        public BaseCommand AddOperationCommand
        {
            get
            {
                if (addOperationCommand == null)
                {
                    addOperationCommand = new BaseCommand((o) =>
                    {
                        string[] operations = { "HEAD", "TAIL", "FOREWARD", "REVERSAL" };
                        DataCollection collection = new DataCollection();
                        collection.Operation = operations[Operation];
                        collection.Data = Data;
                        collection.Count = Count;
                        // Inserted at the front, so RunCommand walks the list from the end to run
                        // operations in the order they were added.
                        DataCollections.Insert(0, collection);
                    });
                }
                return addOperationCommand;
            }
        }
        private BaseCommand writeLinearFittingCommand;

        public BaseCommand WriteLinearFittingCommand
        {
            get
            {
                if (writeLinearFittingCommand == null)
                {
                    writeLinearFittingCommand = new BaseCommand((o) =>
                    {
                        if (WriteFITTINGPARAMETER())
                        {
                            资源.MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                        }
                        else
                        {
                            资源.MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                        }
                    });
                }
                return writeLinearFittingCommand;
            }
        }
        /// <summary>
        /// Builds 18 words: the two limits as single words, then each K and B scaled by 10000,
        /// truncated to int and split into high and low 16 bits. For example, K = 1.5 gives 15000,
        /// sent as words 0 and 15000. B = -0.5 gives -5000; the arithmetic shift makes the high
        /// word -1, so the bytes sent are FF FF EC 78.
        /// </summary>
        private byte[] GetFittingModel()
        {
            int[] words = new int[]
            {
                (int)FittingModel.RangingOriginalTimeLimits1,
                (int)FittingModel.RangingOriginalTimeLimits2,
                (int)(FittingModel.BOUND_LINEAR_K_VALUE * 10000)>>16,(int)(FittingModel.BOUND_LINEAR_K_VALUE * 10000)& 0xffff,
                (int)((FittingModel.BOUND_LINEAR_B_VALUE * 10000)) >>16,(int)(FittingModel.BOUND_LINEAR_B_VALUE * 10000)& 0xffff,
                (int)(FittingModel.BOUND_LINEAR_K_VALUE2 * 10000)>>16,(int)(FittingModel.BOUND_LINEAR_K_VALUE2 * 10000)& 0xffff,
                (int)((FittingModel.BOUND_LINEAR_B_VALUE2 * 10000))>>16,(int)(FittingModel.BOUND_LINEAR_B_VALUE2 * 10000)& 0xffff,
                (int)(FittingModel.BOUND_LINEAR_K_VALUE3 * 10000)>>16,(int)(FittingModel.BOUND_LINEAR_K_VALUE3 * 10000)& 0xffff,
                (int)((FittingModel.BOUND_LINEAR_B_VALUE3 * 10000))>>16,(int)(FittingModel.BOUND_LINEAR_B_VALUE3 * 10000)& 0xffff,
                (int)(FittingModel.BOUND_LINEAR_K_VALUE4 * 10000)>>16,(int)(FittingModel.BOUND_LINEAR_K_VALUE4 * 10000)& 0xffff,
                (int)((FittingModel.BOUND_LINEAR_B_VALUE4 * 10000))>>16,(int)(FittingModel.BOUND_LINEAR_B_VALUE4 * 10000)& 0xffff,
            };
            // Each word goes out high byte first. Only the low 16 bits of a word reach the array,
            // so a limit above 65535 loses its upper bits.
            byte[] bytes = new byte[words.Length * 2];
            for (int i = 0; i < words.Length; i++)
            {
                bytes[i * 2] = (byte)(words[i] >> 8);
                bytes[i * 2 + 1] = (byte)(words[i]);
            }
            return bytes;
        }
        /// <summary>
        /// Writes all 18 words as one block starting at 40172. The register count comes from the
        /// byte length, which is 36/2 = 18, and Write's result is returned unchanged.
        /// </summary>
        private bool WriteFITTINGPARAMETER()
        {
            byte[] bytes = GetFittingModel();
            ushort startAddr = 40172;
            if (Communication.Write(startAddr, (ushort)(bytes.Length / 2), bytes))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sorts samples into regions by comparing echo time with RangingOriginalTimeLimits1 and
        /// Rraw with RangingOriginalTimeLimits2. Each region then gets a least-squares line of
        /// DefferenceValue against echo time.
        /// </summary>
        private void Fitting()
        {
            List<double> listx1 = new List<double>();
            List<double> listx2 = new List<double>();
            List<double> listx3 = new List<double>();
            List<double> listx4 = new List<double>();
            List<double> listy1 = new List<double>();
            List<double> listy2 = new List<double>();
            List<double> listy3 = new List<double>();
            List<double> listy4 = new List<double>();
            for (int index = 0; index < SF_V2_Fitting_Datas.Count; index++)
            {
                // For ordinary numeric limits, exactly one of the four conditions matches a
                // sample: region 1 is both at or above, 2 is echo above and Rraw below, 3 is the
                // reverse, and 4 is both below.
                if (SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time >= FittingModel.RangingOriginalTimeLimits1 && SF_V2_Fitting_Datas[index].Rraw >= FittingModel.RangingOriginalTimeLimits2)
                {
                    listx1.Add(SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time);
                    listy1.Add(SF_V2_Fitting_Datas[index].DefferenceValue);
                }
                else if (SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time >= FittingModel.RangingOriginalTimeLimits1 && SF_V2_Fitting_Datas[index].Rraw < FittingModel.RangingOriginalTimeLimits2)
                {
                    listx2.Add(SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time);
                    listy2.Add(SF_V2_Fitting_Datas[index].DefferenceValue);
                }
                else if (SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time < FittingModel.RangingOriginalTimeLimits1 && SF_V2_Fitting_Datas[index].Rraw >= FittingModel.RangingOriginalTimeLimits2)
                {
                    listx3.Add(SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time);
                    listy3.Add(SF_V2_Fitting_Datas[index].DefferenceValue);
                }
                else if (SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time < FittingModel.RangingOriginalTimeLimits1 && SF_V2_Fitting_Datas[index].Rraw < FittingModel.RangingOriginalTimeLimits2)
                {
                    listx4.Add(SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time);
                    listy4.Add(SF_V2_Fitting_Datas[index].DefferenceValue);
                }
            }
            // A region needs at least two points to be fitted. A region with fewer keeps whatever
            // coefficients and R value FittingModel already held, and those are then used in the
            // deviation pass below.
            if (listx1.Count >= 2 && listy1.Count >= 2)
            {
                // Fit.Line returns the intercept as Item1 and the slope as Item2. That is why K
                // takes Item2 and B takes Item1.
                var result1 = Fit.Line(listx1.ToArray(), listy1.ToArray());
                FittingModel.BOUND_LINEAR_K_VALUE = result1.Item2;
                FittingModel.BOUND_LINEAR_B_VALUE = result1.Item1;
                // The R value is GoodnessOfFit.RSquared over the region's x and y lists, rounded
                // to six decimal places.
                FittingModel.R1 = Math.Round(GoodnessOfFit.RSquared(listx1, listy1), 6);
            }
            if (listx2.Count >= 2 && listy2.Count >= 2)
            {
                var result2 = Fit.Line(listx2.ToArray(), listy2.ToArray());
                FittingModel.BOUND_LINEAR_K_VALUE2 = result2.Item2;
                FittingModel.BOUND_LINEAR_B_VALUE2 = result2.Item1;
                FittingModel.R2 = Math.Round(GoodnessOfFit.RSquared(listx2, listy2), 6);
            }
            if (listx3.Count >= 2 && listy3.Count >= 2)
            {
                var result3 = Fit.Line(listx3.ToArray(), listy3.ToArray());
                FittingModel.BOUND_LINEAR_K_VALUE3 = result3.Item2;
                FittingModel.BOUND_LINEAR_B_VALUE3 = result3.Item1;
                FittingModel.R3 = Math.Round(GoodnessOfFit.RSquared(listx3, listy3), 6);
            }
            if (listx4.Count >= 2 && listy4.Count >= 2)
            {
                var result4 = Fit.Line(listx4.ToArray(), listy4.ToArray());
                FittingModel.BOUND_LINEAR_K_VALUE4 = result4.Item2;
                FittingModel.BOUND_LINEAR_B_VALUE4 = result4.Item1;
                FittingModel.R4 = Math.Round(GoodnessOfFit.RSquared(listx4, listy4), 6);
            }
            // Second pass: recomputes AbsDev for every sample from the region's current
            // coefficients and counts the samples beyond AbsTol.
            AbsCount = 0;
            for (int index = 0; index < SF_V2_Fitting_Datas.Count; index++)
            {
                // The zero defaults are overwritten whenever one of the four region conditions
                // matches.
                double k = 0; double b = 0;
                if (SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time >= FittingModel.RangingOriginalTimeLimits1 && SF_V2_Fitting_Datas[index].Rraw >= FittingModel.RangingOriginalTimeLimits2)
                {
                    k = FittingModel.BOUND_LINEAR_K_VALUE;
                    b = FittingModel.BOUND_LINEAR_B_VALUE;
                }
                else if (SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time >= FittingModel.RangingOriginalTimeLimits1 && SF_V2_Fitting_Datas[index].Rraw < FittingModel.RangingOriginalTimeLimits2)
                {
                    k = FittingModel.BOUND_LINEAR_K_VALUE2;
                    b = FittingModel.BOUND_LINEAR_B_VALUE2;
                }
                else if (SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time < FittingModel.RangingOriginalTimeLimits1 && SF_V2_Fitting_Datas[index].Rraw >= FittingModel.RangingOriginalTimeLimits2)
                {
                    k = FittingModel.BOUND_LINEAR_K_VALUE3;
                    b = FittingModel.BOUND_LINEAR_B_VALUE3;
                }
                else if (SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time < FittingModel.RangingOriginalTimeLimits1 && SF_V2_Fitting_Datas[index].Rraw < FittingModel.RangingOriginalTimeLimits2)
                {
                    k = FittingModel.BOUND_LINEAR_K_VALUE4;
                    b = FittingModel.BOUND_LINEAR_B_VALUE4;
                }
                // The residual is truncated to int before the absolute value is taken. For
                // example, echo 2000 with k = 0.01 and b = 5 predicts 25, so a difference of 30
                // gives a deviation of 5.
                int deviation = Math.Abs((int)(SF_V2_Fitting_Datas[index].DefferenceValue - (SF_V2_Fitting_Datas[index].Echo_Pulse_Height_Time * k + b)));
                SF_V2_Fitting_Datas[index].AbsDev = deviation;
                // Counts only deviations strictly greater than the tolerance, so a deviation of
                // exactly 30 is not counted with the default.
                if (deviation > AbsTol)
                    AbsCount++;
            }
        }
        /// <summary>
        /// Tolerance for the AbsCount tally in Fitting. Changing it takes effect only at the next
        /// fit.
        /// </summary>
        private int absTol = 30;
        public int AbsTol
        {
            get { return absTol; }
            set { absTol = value; RaisePropertyChanged("AbsTol"); }
        }
        private int absCount;
        public int AbsCount
        {
            get { return absCount; }
            set { absCount = value; RaisePropertyChanged("AbsCount"); }
        }
        private BaseCommand openOrCloseTCPCommand;
        public BaseCommand OpenOrCloseTCPCommand
        {
            get
            {
                if (openOrCloseTCPCommand == null)
                {
                    openOrCloseTCPCommand = new BaseCommand((o) =>
                    {
                        if (IsOpenTCP)
                        {
                            ModBusTCP.Close();
                            IsOpenTCP = false;
                        }
                        else
                        {
                            // Address and the fixed port are assigned before Open so the
                            // connection uses them.
                            ModBusTCP.IpAddress = IP;
                            ModBusTCP.Port = 54321;
                            ModBusTCP.Open();
                            IsOpenTCP = true;
                        }
                    });
                }
                return openOrCloseTCPCommand;
            }
        }
        private BaseCommand motorControlCommand;
        /// <summary>
        /// 电机控制
        /// </summary>
        public BaseCommand MotorControlCommand
        {
            get
            {
                if (motorControlCommand == null)
                {
                    // Sends one move using the parameter text and InstructionData, without waiting
                    // for a reply. Unlike RunMeasurement, it takes no sample.
                    motorControlCommand = new BaseCommand((o) => { Move(o.ToString(), InstructionData); });
                }
                return motorControlCommand;
            }
        }
        private BaseCommand clearAllDataCollectionsCommand;
        /// <summary>
        /// 清除命令列表
        /// </summary>
        public BaseCommand ClearAllDataCollectionsCommand
        {
            get
            {
                if (clearAllDataCollectionsCommand == null)
                {
                    clearAllDataCollectionsCommand = new BaseCommand((o) =>
                    {
                        // Asks first, and the whole operation queue is emptied only on
                        // confirmation.
                        if (资源.MessageBox.Ask("是否清除操作列表？"))
                        {
                            DataCollections.Clear();
                        }
                    });
                }
                return clearAllDataCollectionsCommand;
            }
        }
        private BaseCommand runCommand;
        public BaseCommand RunCommand
        {
            get
            {
                if (runCommand == null)
                {
                    runCommand = new BaseCommand((o) =>
                    {
                        // Walks from the end because AddOperationCommand inserts at the front.
                        // This replays operations oldest first and blocks until every one has
                        // finished.
                        for (int i = DataCollections.Count - 1; i >= 0; i--)
                        {
                            RunOperation(DataCollections[i].Operation, DataCollections[i].Data, DataCollections[i].Count);
                        }
                    });
                }
                return runCommand;
            }
        }
        private BaseCommand saveDataCollectionsCommand;
        public BaseCommand SaveDataCollectionsCommand
        {
            get
            {
                if (saveDataCollectionsCommand == null)
                {
                    saveDataCollectionsCommand = new BaseCommand((o) =>
                    {
                        try
                        {
                            if (DataCollections == null)
                            {
                                return;
                            }
                            // The queue is serialized before the dialog opens, so cancelling
                            // simply discards the text. Any exception is logged rather than shown
                            // to the user.
                            JsonSerializerSettings settings = new JsonSerializerSettings
                            {
                                TypeNameHandling = TypeNameHandling.Auto,
                                Formatting = Formatting.Indented,
                            };
                            string data = JsonConvert.SerializeObject(DataCollections, settings);
                            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog { Filter = "LS01LinearFittingFile(*.LF)|*.LF", FileName = "NewLS01LinearFittingFile.LF" };
                            if (saveFileDialog.ShowDialog() == true)
                            {
                                File.WriteAllText(saveFileDialog.FileName, data);
                            }
                        }
                        catch (Exception ex)
                        {
                            ReadAndWritetxt.Instance.Debug("保存文件异常:" + ex.ToString());
                        }
                    });
                }
                return saveDataCollectionsCommand;
            }
        }
        private BaseCommand openDataCollectionsCommand;
        public BaseCommand OpenDataCollectionsCommand
        {
            get
            {
                if (openDataCollectionsCommand == null)
                {
                    openDataCollectionsCommand = new BaseCommand((o) =>
                    {
                        try
                        {
                            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                            openFileDialog.Filter = "LS01LinearFittingFile(*.LF)|*.LF";
                            if (openFileDialog.ShowDialog() == true)
                            {
                                string data = File.ReadAllText(openFileDialog.FileName);
                                // An empty file triggers a warning and leaves the current queue
                                // untouched.
                                if (data == null || data == "")
                                {
                                    资源.MessageBox.Warning("打开文件失败");
                                    return;
                                }

                                JsonSerializerSettings settings = new JsonSerializerSettings
                                {
                                    TypeNameHandling = TypeNameHandling.None,
                                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                                };

                                // Replaces the whole collection through the setter, which raises
                                // the change notification so bindings pick up the new instance.
                                DataCollections = JsonConvert.DeserializeObject<ObservableCollection<DataCollection>>(data, settings);
                            }

                        }
                        catch (Exception ex)
                        {
                            ReadAndWritetxt.Instance.Debug("打开文件异常:" + ex.ToString());
                        }
                    });
                }
                return openDataCollectionsCommand;
            }
        }
        //执行操作
        private void RunOperation(string operation, int step, int count)
        {
            // Each repetition sends the move, waits for one reply, whose content is ignored, and
            // then takes a sample. A count of zero or less does nothing.
            for (int i = 0; i < count; i++)
            {
                Move(operation, step);
                ModBusTCP.ReceiveData();
                AddData();
            }
        }
        //电机控制
        private void Move(string operation, int step)
        {
            // Motion text is the operation name, a space and the step, such as "FOREWARD 50", sent
            // as UTF-8 bytes. No reply is read here; callers do that.
            string command = operation + " " + step.ToString();
            Byte[] sendBytes = System.Text.Encoding.UTF8.GetBytes(command);
            ModBusTCP.Send(sendBytes);
        }
        //自动测量
        public void Auto()
        {
            // Fixed sequence: step HEAD until a destination reply, advance 90, step TAIL, advance
            // 90, step HEAD, then advance 180 and a large TAIL move. Each single Move waits for
            // one reply before the next step. The final Fitting uses every sample in the list,
            // including those from before the run.
            RunMeasurement("HEAD", 50);
            Move("FOREWARD", 90);
            ModBusTCP.ReceiveData();
            RunMeasurement("TAIL", 50);
            Move("FOREWARD", 90);
            ModBusTCP.ReceiveData();
            RunMeasurement("HEAD", 50);
            Move("FOREWARD", 180);
            ModBusTCP.ReceiveData();
            Move("TAIL", 100000);
            ModBusTCP.ReceiveData();
            Fitting();
        }
        private BaseCommand autoMeasurementCommand;
        public BaseCommand AutoMeasurementCommand
        {
            get
            {
                if (autoMeasurementCommand == null)
                {
                    autoMeasurementCommand = new BaseCommand((o) => { Auto(); });
                }
                return autoMeasurementCommand;
            }
        }
        //运行
        public void RunMeasurement(string operation, int step)
        {

            // One sample is taken before the first move and one after each reply, so n moves give
            // n+1 samples. The do-while sends at least one move, and the loop stops only when a
            // reply contains one of the two destination texts.
            AddData(); string reply;
            do
            {
                Move(operation, step);
                reply = ModBusTCP.ReceiveData();
                AddData();
            }
            while (!reply.Contains("X1 MOTION HEAD DEST") && !reply.Contains("X1 MOTION TAIL DEST"));

        }
        private BaseCommand runMeasurementCommand;
        public BaseCommand RunMeasurementCommand
        {
            get
            {
                if (runMeasurementCommand == null)
                {
                    runMeasurementCommand = new BaseCommand(o =>
                    {
                        // Uses the command parameter as the operation and InstructionData as the
                        // step size.
                        RunMeasurement(o.ToString(), InstructionData);
                    });
                }
                return runMeasurementCommand;
            }
        }
    }
}
