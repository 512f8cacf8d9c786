/*
 * Exposes the calibration side of MainViewModel to bindings: the fitting models, the ID and SN
 * words, the motor and receiver bias values, the language switch and the light-curtain plots. Each
 * Read/Write pair looks up its start register in App.config appSettings through GetRegister. It
 * then moves a big-endian register image through Communication.Read or Communication.Write and
 * converts between those bytes and the properties, which raise change notifications as they are
 * set. Reads that fail before decoding return false without touching the properties. The commands
 * wrap these helpers, and each reports the boolean result as a success or warning message taken
 * from the current language's resources.
 */
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.Windows;
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using MessageBox = IXRALIN.资源.MessageBox;

namespace IXRALIN.ViewModel
{
    internal partial class MainViewModel : NotificationObject
    {
        #region 属性
        /// <summary>
        /// M1 fitting block model: ReadFITTINGPARAMETER(true) fills it through Set,
        /// WriteFITTINGPARAMETER(true) sends its Get image, and ReadFITTINGPARAMETEREquals(true)
        /// compares against it; replacing the instance changes what all three act on.
        /// </summary>
        public FittingModel FittingModel
        {
            get { return fittingModel; }
            set
            {
                fittingModel = value;
                RaisePropertyChanged("FittingModel");
            }
        }

        /// <summary>
        /// Same role for the M3 block, used whenever those methods get flag false.
        /// </summary>
        public FittingModel FittingModelM3
        {
            get { return fittingModelM3; }
            set
            {
                fittingModelM3 = value;
                RaisePropertyChanged("FittingModelM3");
            }
        }

        /// <summary>
        /// Temperature, Scale and VBR are the inputs of Compute.
        /// </summary>
        public double Temperature
        {
            get { return temperature; }
            set
            {
                temperature = value;
                RaisePropertyChanged("Temperature");
            }
        }

        public double Scale
        {
            get { return scale; }
            set
            {
                scale = value;
                RaisePropertyChanged("Scale");
            }
        }

        public double VBR
        {
            get { return vBR; }
            set
            {
                vBR = value;
                RaisePropertyChanged("VBR");
            }
        }

        /// <summary>
        /// MCU ID and SN words, each shown as eight hex digits (one 32-bit register pair).
        /// </summary>
        public string MCUID0
        {
            get { return mCUID0; }
            set
            {
                mCUID0 = value;
                RaisePropertyChanged("MCUID0");
            }
        }

        public string MCUID1
        {
            get { return mCUID1; }
            set
            {
                mCUID1 = value;
                RaisePropertyChanged("MCUID1");
            }
        }

        public string MCUID2
        {
            get { return mCUID2; }
            set
            {
                mCUID2 = value;
                RaisePropertyChanged("MCUID2");
            }
        }

        public string MCUID3
        {
            get { return mCUID3; }
            set
            {
                mCUID3 = value;
                RaisePropertyChanged("MCUID3");
            }
        }

        public string MCUSN0
        {
            get { return mCUSN0; }
            set
            {
                mCUSN0 = value;
                RaisePropertyChanged("MCUSN0");
            }
        }

        public string MCUSN1
        {
            get { return mCUSN1; }
            set
            {
                mCUSN1 = value;
                RaisePropertyChanged("MCUSN1");
            }
        }

        public string MCUSN2
        {
            get { return mCUSN2; }
            set
            {
                mCUSN2 = value;
                RaisePropertyChanged("MCUSN2");
            }
        }

        /// <summary>
        /// Held on the device ×100 as a 32-bit word; WriteMOTORPARAMETER rounds to the nearest
        /// hundredth, so 12.347 goes out as 1235 and reads back as 12.35.
        /// </summary>
        public double DrivingVoltage
        {
            get { return drivingVoltage; }
            set
            {
                drivingVoltage = value;
                RaisePropertyChanged("DrivingVoltage");
            }
        }

        /// <summary>
        /// Same ×100 scaling as DrivingVoltage, in the second word of the motor block.
        /// </summary>
        public double DricingFrequency
        {
            get { return dricingFrequency; }
            set
            {
                dricingFrequency = value;
                RaisePropertyChanged("DricingFrequency");
            }
        }

        /// <summary>
        /// Filled only for products other than LS01_SF_V2, from the three 32-bit words that open
        /// the 0x3700 block.
        /// </summary>
        public int APD_SN0
        {
            get
            {
                return aPD_SN0;
            }

            set
            {
                aPD_SN0 = value;
                RaisePropertyChanged("APD_SN0");
            }
        }

        public int APD_SN1
        {
            get
            {
                return aPD_SN1;
            }

            set
            {
                aPD_SN1 = value;
                RaisePropertyChanged("APD_SN1");
            }
        }

        public int APD_SN2
        {
            get
            {
                return aPD_SN2;
            }

            set
            {
                aPD_SN2 = value;
                RaisePropertyChanged("APD_SN2");
            }
        }

        /// <summary>
        /// Raw unsigned 16-bit register value in both layouts, so 0..65535.
        /// </summary>
        public int APD_TEMP_CALI_K
        {
            get
            {
                return aPD_TEMP_CALI_K;
            }

            set
            {
                aPD_TEMP_CALI_K = value;
                RaisePropertyChanged("APD_TEMP_CALI_K");
            }
        }

        public int APD_TEMP_CALI_B
        {
            get
            {
                return aPD_TEMP_CALI_B;
            }

            set
            {
                aPD_TEMP_CALI_B = value;
                RaisePropertyChanged("APD_TEMP_CALI_B");
            }
        }

        /// <summary>
        /// In the 0x3700 layout the device holds this value plus one; the LS01_SF_V2 registers hold
        /// it as is.
        /// </summary>
        public int APD_V_Adjust_Mode
        {
            get
            {
                return aPD_V_Adjust_Mode;
            }

            set
            {
                aPD_V_Adjust_Mode = value;
                RaisePropertyChanged("APD_V_Adjust_Mode");
            }
        }

        /// <summary>
        /// Register value in hundredths: 150 reads as 1.5.
        /// </summary>
        public double APD_V_K
        {
            get
            {
                return aPD_V_K;
            }

            set
            {
                aPD_V_K = value;
                RaisePropertyChanged("APD_V_K");
            }
        }

        /// <summary>
        /// Raw register value; unlike APD_V_K it is not scaled.
        /// </summary>
        public double APD_V_B
        {
            get
            {
                return aPD_V_B;
            }

            set
            {
                aPD_V_B = value;
                RaisePropertyChanged("APD_V_B");
            }
        }

        /// <summary>
        /// For LS01_SF_V2 only the low byte of register 0x9C8E is taken (0..255); other products
        /// take the full 16-bit register.
        /// </summary>
        public double APD_V_FixValue
        {
            get
            {
                return aPD_V_FixValue;
            }

            set
            {
                aPD_V_FixValue = value;
                RaisePropertyChanged("APD_V_FixValue");
            }
        }

        /// <summary>
        /// Same split as APD_V_FixValue, from the next register: 0x9C8F, or the last register of
        /// the 0x3700 block.
        /// </summary>
        public int APD_V_Switch
        {
            get
            {
                return aPD_V_Switch;
            }

            set
            {
                aPD_V_Switch = value;
                RaisePropertyChanged("APD_V_Switch");
            }
        }

        /// <summary>
        /// Written as the first line of APDText by each non-LS01_SF_V2 READAPD.
        /// </summary>
        public string APDFilePath
        {
            get
            {
                return aPDFilePath;
            }

            set
            {
                aPDFilePath = value;
                RaisePropertyChanged("APDFilePath");
            }
        }
        #endregion

        #region 语言与配置文件
        private string currentCultureInfo;

        /// <summary>
        /// "zh-CN" or "en-US". Setting it moves the chosen language dictionary to the end of the
        /// merged dictionaries, as App.xaml.cs does at start-up (SwitchToChinese/SwitchToEnglish,
        /// which also store the choice in the registry); any value other than "zh-CN" is English.
        /// </summary>
        public string CurrentCultureInfo
        {
            get { return currentCultureInfo; }
            set
            {
                currentCultureInfo = value;
                // Exact, case-sensitive comparison: "zh-cn" or null selects English.
                if (value == "zh-CN")
                {
                    SwitchToChinese(null);
                }
                else
                {
                    SwitchToEnglish(null);
                }
                RaisePropertyChanged("CurrentCultureInfo");
            }
        }

        private bool languageable;

        /// <summary>
        /// True when the config file carries the marker "语言设置:中文;".
        /// </summary>
        public bool Languageable
        {
            get { return languageable; }
            set
            {
                languageable = value;
                RaisePropertyChanged("Languageable");
            }
        }

        private int sendRadioMeasureInterval;

        /// <summary>
        /// Measuring interval in ms from IDAlgorithmModel; MainLoaded replaces a value under 100
        /// with 1000.
        /// </summary>
        public int SendRadioMeasureInterval
        {
            get { return sendRadioMeasureInterval; }
            set
            {
                sendRadioMeasureInterval = value;
                RaisePropertyChanged("SendRadioMeasureInterval");
            }
        }

        /// <summary>
        /// Starts as an empty TCPModel so bindings have an instance before a selection is made.
        /// </summary>
        private TCPModel passiveDecodingTCPModel = new TCPModel();

        /// <summary>
        /// The selected entry of NetSpeedPluginSettings.TCPModels.
        /// </summary>
        public TCPModel PassiveDecodingTCPModel
        {
            get { return passiveDecodingTCPModel; }
            set
            {
                passiveDecodingTCPModel = value;
                RaisePropertyChanged("PassiveDecodingTCPModel");
            }
        }
        #endregion

        #region ID和SN、电机参数、拟合参数
        /// <summary>
        /// A register or command code the code names no value for, from App.config appSettings
        /// (hex). False when the entry is missing or not a 16-bit hex number.
        /// </summary>
        internal static bool GetRegister(string key, out ushort register)
        {
            // HexNumber takes hex digits only, with surrounding spaces allowed: "9C4B" gives
            // 0x9C4B, while "0x9C4B", "10000" (over 16 bits) or a missing key (null) fail and
            // leave register 0.
            return ushort.TryParse(ConfigurationManager.AppSettings[key], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out register);
        }

        /// <summary>
        /// 14 registers: MCUID0..3 then MCUSN0..2 (the order of WriteCalibrationParameter), one
        /// 32-bit big-endian word each, shown as eight hex digits.
        /// </summary>
        private bool ReadIDANDSN()
        {
            // No config entry means no device traffic at all.
            if (!GetRegister("IDAndSNRegister", out ushort register)) { return false; }
            // 14 registers are 28 bytes, four per word for the seven words.
            byte[] idAndSn = Communication.Read(0x03, register, 14);
            if (idAndSn == null) { return false; }

            string[] words = new string[7];
            for (int i = 0; i < words.Length; i++)
            {
                // X8 keeps leading zeros: bytes 00 00 0A 1F give "00000A1F".
                words[i] = ((uint)(idAndSn[i * 4] << 24 | idAndSn[i * 4 + 1] << 16 | idAndSn[i * 4 + 2] << 8 | idAndSn[i * 4 + 3])).ToString("X8");
            }
            // Properties change only after all seven words are decoded.
            MCUID0 = words[0];
            MCUID1 = words[1];
            MCUID2 = words[2];
            MCUID3 = words[3];
            MCUSN0 = words[4];
            MCUSN1 = words[5];
            MCUSN2 = words[6];
            return true;
        }

        /// <summary>
        /// Writes the 14 registers ReadIDANDSN reads. A word that is not a hex number of at most
        /// eight digits (an empty field too) writes nothing and returns false.
        /// </summary>
        private bool WriteIDANDSN()
        {
            if (!GetRegister("IDAndSNRegister", out ushort register)) { return false; }
            // Must stay in the order ReadIDANDSN assigns, or the words land in the wrong
            // registers.
            string[] words = new string[] { MCUID0, MCUID1, MCUID2, MCUID3, MCUSN0, MCUSN1, MCUSN2 };
            byte[] data = new byte[words.Length * 4];
            // Word i fills bytes i*4..i*4+3, so word 6 (MCUSN2) fills bytes 24..27.
            for (int i = 0; i < words.Length; i++)
            {
                // Hex digits only: "1234ABCD" parses, while "0x12", nine digits (overflow) or null
                // fail; the return comes before Communication.Write, so the device keeps its old
                // values.
                if (!uint.TryParse(words[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint word))
                {
                    return false;
                }
                // Big-endian split: 0x1234ABCD becomes 12 34 AB CD.
                data[i * 4] = (byte)(word >> 24);
                data[i * 4 + 1] = (byte)(word >> 16);
                data[i * 4 + 2] = (byte)(word >> 8);
                data[i * 4 + 3] = (byte)word;
            }
            // 14 registers carry the 28 bytes built above.
            return Communication.Write(register, 14, data);
        }

        /// <summary>
        /// 4 registers: DrivingVoltage then DricingFrequency (the order of
        /// WriteCalibrationParameter), each ×100 as a 32-bit big-endian word, so 12.5 is 1250.
        /// </summary>
        private bool ReadMOTORPARAMETER()
        {
            if (!GetRegister("MotorParameterRegister", out ushort register)) { return false; }
            byte[] motor = Communication.Read(0x03, register, 4);
            if (motor == null) { return false; }
            // Signed big-endian word over 100: bytes 00 00 04 E2 are 1250, i.e. 12.5; a top byte
            // of 0x80 or more gives a negative value.
            DrivingVoltage = (motor[0] << 24 | motor[1] << 16 | motor[2] << 8 | motor[3]) / 100.0;
            DricingFrequency = (motor[4] << 24 | motor[5] << 16 | motor[6] << 8 | motor[7]) / 100.0;
            return true;
        }

        /// <summary>
        /// Reverse of ReadMOTORPARAMETER: both values go out ×100 as 32-bit big-endian words,
        /// voltage first.
        /// </summary>
        private bool WriteMOTORPARAMETER()
        {
            if (!GetRegister("MotorParameterRegister", out ushort register)) { return false; }
            // Math.Round then the int cast turn the shown value back into the ×100 integer the
            // device stores.
            int voltage = (int)Math.Round(DrivingVoltage * 100);
            int frequency = (int)Math.Round(DricingFrequency * 100);
            byte[] data = new byte[]
            {
                (byte)(voltage >> 24), (byte)(voltage >> 16), (byte)(voltage >> 8), (byte)voltage,
                (byte)(frequency >> 24), (byte)(frequency >> 16), (byte)(frequency >> 8), (byte)frequency
            };
            return Communication.Write(register, 4, data);
        }

        /// <summary>
        /// Reads the 19-register fitting image of FittingModel.Get (flag true: M1 block, false:
        /// M3 block) and returns the ten integers Set and Equals take: nine signed 32-bit words
        /// and the unsigned 16-bit MEASUREMENT_ACCURACY, big-endian. Null when the read fails.
        /// </summary>
        private int[] ReadFittingImage(bool flag)
        {
            // flag picks the config key and so the start register of the M1 or M3 block.
            if (!GetRegister(flag ? "FittingParameterRegister" : "FittingParameterM3Register", out ushort register)) { return null; }
            // 19 registers are 38 bytes: nine 4-byte words (bytes 0..35) and one 2-byte value
            // (36..37).
            byte[] fitting = Communication.Read(0x03, register, 19);
            if (fitting == null) { return null; }
            int[] fittingValues = new int[10];
            for (int i = 0; i < 9; i++)
            {
                // Word i sits at bytes i*4..i*4+3, and int shifts keep the sign: FF FF FF FE
                // decodes to -2.
                fittingValues[i] = fitting[i * 4] << 24 | fitting[i * 4 + 1] << 16 | fitting[i * 4 + 2] << 8 | fitting[i * 4 + 3];
            }
            // No sign here: FF FE gives 65534.
            fittingValues[9] = fitting[36] << 8 | fitting[37];
            return fittingValues;
        }

        /// <summary>
        /// flag true reads the M1 block into FittingModel, false the M3 block into FittingModelM3.
        /// </summary>
        private bool ReadFITTINGPARAMETER(bool flag)
        {
            // The same decoding serves the read and the Equals check, so both see identical
            // values.
            int[] fittingValues = ReadFittingImage(flag);
            if (fittingValues == null) { return false; }
            // Success depends on Set accepting the ten values, not just on the read.
            return flag ? FittingModel.Set(fittingValues) : FittingModelM3.Set(fittingValues);
        }

        /// <summary>
        /// Sends the model's Get image to the block flag selects, the reverse of
        /// ReadFITTINGPARAMETER.
        /// </summary>
        private bool WriteFITTINGPARAMETER(bool flag)
        {
            if (!GetRegister(flag ? "FittingParameterRegister" : "FittingParameterM3Register", out ushort register)) { return false; }
            byte[] data = flag ? FittingModel.Get() : FittingModelM3.Get();
            // Register count is half the image length, so a 38-byte Get image writes 19 registers.
            return Communication.Write(register, (ushort)(data.Length / 2), data);
        }

        /// <summary>
        /// True when the device's fitting block (flag as in ReadFITTINGPARAMETER) equals the model;
        /// false when it differs or cannot be read.
        /// </summary>
        private bool ReadFITTINGPARAMETEREquals(bool flag)
        {
            int[] fittingValues = ReadFittingImage(flag);
            if (fittingValues == null) { return false; }
            // Hands the same ten values Set takes to the model's Equals.
            return flag ? FittingModel.Equals(fittingValues) : FittingModelM3.Equals(fittingValues);
        }
        #endregion

        /// <summary>
        /// Reads the receiver bias block, the twin of READLDD: LS01_SF_V2 at 0x9C4B (5 registers)
        /// and 0x9C8E (2), the registers WRITEAPD writes; every other product the 113-register
        /// block at 0x3700 in the layout WRITEAPD writes.
        /// </summary>
        private bool READAPD()
        {
            // LS01_SF_V2 and IXRALIN_SF_V2 share a value, so either product name takes this
            // branch.
            if (LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                // Five unsigned 16-bit registers, high byte first: K, B, mode, V_K in hundredths
                // and V_B.
                byte[] bytes = Communication.Read(0x03, 0x9C4B, 5);
                if (bytes == null) { return false; }
                // Each value is (high << 8) + low, unsigned: 01 2C gives 300.
                APD_TEMP_CALI_K = ((bytes[0] << 8) + bytes[1]);
                APD_TEMP_CALI_B = ((bytes[2] << 8) + bytes[3]);
                APD_V_Adjust_Mode = ((bytes[4] << 8) + bytes[5]);
                APD_V_K = ((bytes[6] << 8) + bytes[7]) / 100.0;
                APD_V_B = ((bytes[8] << 8) + bytes[9]);

                // Separate read; if it fails the method returns false after the first five
                // properties have already changed.
                byte[] fixAndSwitch = Communication.Read(0x03, 0x9C8E, 2);
                if (fixAndSwitch == null) { return false; }
                // Only the low byte of each register: index 1 is from 0x9C8E and index 3 from
                // 0x9C8F.
                APD_V_FixValue = (int)((fixAndSwitch[1]));
                APD_V_Switch = (int)((fixAndSwitch[3]));
            }
            else
            {
                // 113 registers are 226 bytes, indices 0..225: header fields up to byte 21, the
                // 100-entry table at 22..221, then the fix value and the switch.
                byte[] bytes = Communication.Read(0x03, 0x3700, 113);
                if (bytes == null)
                {
                    return false;
                }

                // Additions on int: a first byte of 0x80 or more gives a negative serial word.
                APD_SN0 = ((bytes[0] << 24) + (bytes[1] << 16) + (bytes[2] << 8) + bytes[3]);
                APD_SN1 = ((bytes[4] << 24) + (bytes[5] << 16) + (bytes[6] << 8) + bytes[7]);
                APD_SN2 = ((bytes[8] << 24) + (bytes[9] << 16) + (bytes[10] << 8) + bytes[11]);
                // From here the 16-bit fields match the LS01_SF_V2 ones, except for the mode
                // offset below.
                APD_TEMP_CALI_K = ((bytes[12] << 8) + bytes[13]);
                APD_TEMP_CALI_B = ((bytes[14] << 8) + bytes[15]);
                // Undoes the +1 WRITEAPD adds.
                APD_V_Adjust_Mode = ((bytes[16] << 8) + bytes[17]) - 1;
                APD_V_K = ((bytes[18] << 8) + bytes[19]) / 100.0;
                APD_V_B = ((bytes[20] << 8) + bytes[21]);
                // Bytes 222..225 are the last two registers, after the table.
                APD_V_FixValue = ((bytes[222] << 8) + bytes[223]);
                APD_V_Switch = ((bytes[224] << 8) + bytes[225]);
                // Path line, then 100 rows "index,value" labelled -10 to 89, which WRITEAPD reads
                // back from APDText.
                string text = APDFilePath + "\n";
                // The counter starts at -10 so the 100 rows run -10..89 while i walks 22..220.
                int index = -10;
                for (int i = 22; i < 221; i += 2)
                {
                    // Bytes 01 F4 at i = 22 add the row "-10,500".
                    text = text + index + "," + (((bytes[i] << 8) + bytes[i + 1]) + "\n");
                    index++;
                }
                // Set once, after all 100 rows are built.
                APDText = text;
            }
            return true;
        }

        #region 命令
        public BaseCommand ReadIDAndSN
        {
            get
            {
                // The ?? assignment creates the command on first get and hands back the same
                // instance afterwards; every command below follows this pattern.
                return readIDAndSN ?? (readIDAndSN = new BaseCommand(o =>
                {
                    // The resource is looked up when the command runs, so the message follows the
                    // language dictionary chosen through CurrentCultureInfo.
                    if (ReadIDANDSN())
                        MessageBox.Success(Application.Current.FindResource("ReadOK"));
                    else
                        MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                }));
            }
        }

        public BaseCommand WriteIDAndSN
        {
            get
            {
                return writeIDAndSN ?? (writeIDAndSN = new BaseCommand(o =>
                {
                    // WriteIDANDSN returns false without any I/O when a field is not valid hex, so
                    // this warning also covers bad input; a null resource value becomes an empty
                    // message.
                    if (WriteIDANDSN())
                        MessageBox.Success((System.Windows.Application.Current.FindResource("WriteDataSuccessfully"))?.ToString() ?? "");
                    else
                        MessageBox.Warning((System.Windows.Application.Current.FindResource("DataWriteFailure"))?.ToString() ?? "");
                }));
            }
        }

        public BaseCommand ReadMotorParameter
        {
            get
            {
                return readMotorParameter ?? (readMotorParameter = new BaseCommand(o =>
                {
                    // Shows ReadFailure whether the config key is missing or the device did not
                    // answer.
                    if (ReadMOTORPARAMETER())
                        MessageBox.Success(Application.Current.FindResource("ReadOK"));
                    else
                        MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                }));
            }
        }

        public BaseCommand WriteMotorParameter
        {
            get
            {
                return writeMotorParameter ?? (writeMotorParameter = new BaseCommand(o =>
                {
                    if (WriteMOTORPARAMETER())
                        MessageBox.Success((System.Windows.Application.Current.FindResource("WriteDataSuccessfully"))?.ToString() ?? "");
                    else
                        MessageBox.Warning((System.Windows.Application.Current.FindResource("DataWriteFailure"))?.ToString() ?? "");
                }));
            }
        }

        public BaseCommand ReadFittingParameter
        {
            get
            {
                return readFittingParameter ?? (readFittingParameter = new BaseCommand(o =>
                {
                    // true selects the M1 block and FittingModel.
                    if (ReadFITTINGPARAMETER(true))
                        MessageBox.Success(Application.Current.FindResource("ReadOK"));
                    else
                        MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                }));
            }
        }

        public BaseCommand ReadFittingParameterM3
        {
            get
            {
                return readFittingParameterM3 ?? (readFittingParameterM3 = new BaseCommand(o =>
                {
                    // false selects the M3 block and FittingModelM3.
                    if (ReadFITTINGPARAMETER(false))
                        MessageBox.Success(Application.Current.FindResource("ReadOK"));
                    else
                        MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                }));
            }
        }

        public BaseCommand WriteFittingParameter
        {
            get
            {
                return writeFittingParameter ?? (writeFittingParameter = new BaseCommand(o =>
                {
                    if (WriteFITTINGPARAMETER(true))
                        MessageBox.Success((System.Windows.Application.Current.FindResource("WriteDataSuccessfully"))?.ToString() ?? "");
                    else
                        MessageBox.Warning((System.Windows.Application.Current.FindResource("DataWriteFailure"))?.ToString() ?? "");
                }));
            }
        }

        public BaseCommand WriteFittingParameterM3
        {
            get
            {
                return writeFittingParameterM3 ?? (writeFittingParameterM3 = new BaseCommand(o =>
                {
                    if (WriteFITTINGPARAMETER(false))
                        MessageBox.Success((System.Windows.Application.Current.FindResource("WriteDataSuccessfully"))?.ToString() ?? "");
                    else
                        MessageBox.Warning((System.Windows.Application.Current.FindResource("DataWriteFailure"))?.ToString() ?? "");
                }));
            }
        }

        public BaseCommand ReadAPD
        {
            get
            {
                return readAPD ?? (readAPD = new BaseCommand(o =>
                {
                    // READAPD picks its register layout from LidarType at the moment the command
                    // runs.
                    if (READAPD())
                        MessageBox.Success(Application.Current.FindResource("ReadOK"));
                    else
                        MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                }));
            }
        }
        #endregion

        #region 光幕 (MainWindow.LightCurtain.cs)
        private ObservableCollection<LineDataPoint> lightCurtainZoneData = new ObservableCollection<LineDataPoint>();
        private ObservableCollection<LineDataPoint> lightCurtainData = new ObservableCollection<LineDataPoint>();
        private ObservableCollection<LineDataPoint> waveChannel1Data = new ObservableCollection<LineDataPoint>();
        private ObservableCollection<LineDataPoint> waveChannel2Data = new ObservableCollection<LineDataPoint>();
        private ReceiveStatusAnaModel receiveStatusAna = new ReceiveStatusAnaModel();
        private VersionAnaModel versionAna = new VersionAnaModel();
        private int waveChannel1Count1;
        private int waveChannel1Count2;
        private int waveChannel1Count3;
        private int waveChannel2Count1;
        private int waveChannel2Count2;
        private int waveChannel2Count3;

        /// <summary>
        /// Both channels' sectors, as points at distance 0.
        /// </summary>
        public ObservableCollection<LineDataPoint> LightCurtainZoneData
        {
            get { return lightCurtainZoneData; }
            // Replacing the collection raises LightCurtainZoneData so bindings move to the new
            // instance; adding to the current one notifies through the collection itself.
            set { lightCurtainZoneData = value; RaisePropertyChanged("LightCurtainZoneData"); }
        }

        public ObservableCollection<LineDataPoint> LightCurtainData
        {
            get { return lightCurtainData; }
            set { lightCurtainData = value; RaisePropertyChanged("LightCurtainData"); }
        }

        public ObservableCollection<LineDataPoint> WaveChannel1Data
        {
            get { return waveChannel1Data; }
            set { waveChannel1Data = value; RaisePropertyChanged("WaveChannel1Data"); }
        }

        public ObservableCollection<LineDataPoint> WaveChannel2Data
        {
            get { return waveChannel2Data; }
            set { waveChannel2Data = value; RaisePropertyChanged("WaveChannel2Data"); }
        }

        public ReceiveStatusAnaModel ReceiveStatusAna
        {
            get { return receiveStatusAna; }
            set { receiveStatusAna = value; RaisePropertyChanged("ReceiveStatusAna"); }
        }

        public VersionAnaModel VersionAna
        {
            get { return versionAna; }
            set { versionAna = value; RaisePropertyChanged("VersionAna"); }
        }

        public int WaveChannel1Count1
        {
            get { return waveChannel1Count1; }
            set { waveChannel1Count1 = value; RaisePropertyChanged("WaveChannel1Count1"); }
        }

        public int WaveChannel1Count2
        {
            get { return waveChannel1Count2; }
            set { waveChannel1Count2 = value; RaisePropertyChanged("WaveChannel1Count2"); }
        }

        public int WaveChannel1Count3
        {
            get { return waveChannel1Count3; }
            set { waveChannel1Count3 = value; RaisePropertyChanged("WaveChannel1Count3"); }
        }

        public int WaveChannel2Count1
        {
            get { return waveChannel2Count1; }
            set { waveChannel2Count1 = value; RaisePropertyChanged("WaveChannel2Count1"); }
        }

        public int WaveChannel2Count2
        {
            get { return waveChannel2Count2; }
            set { waveChannel2Count2 = value; RaisePropertyChanged("WaveChannel2Count2"); }
        }

        public int WaveChannel2Count3
        {
            get { return waveChannel2Count3; }
            set { waveChannel2Count3 = value; RaisePropertyChanged("WaveChannel2Count3"); }
        }
        #endregion
    }
}
