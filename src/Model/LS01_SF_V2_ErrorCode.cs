/*
 * Maps fault indexes to fault codes and descriptions for four modules, M1 to M4, through four
 * static read-only dictionaries of FaultInfo entries. Keys are consecutive integers starting at 0:
 * 0 to 25 for M1 and M3, and 0 to 31 for M2 and M4. Every nonzero Code begins with its module's
 * digit (1xxx in M1Faults through 4xxx in M4Faults), so the same description text under two
 * modules still gives two different codes. The tables are built by static field initializers and
 * come with no methods; callers look an index up in the dictionary for the module they are
 * decoding.
 */
using System.Collections.Generic;

namespace IXRALIN.Model
{
    /// <summary>
    /// Only static members are declared, so an instance carries nothing. readonly stops the
    /// dictionary fields from being reassigned, but entries can still be added, removed or
    /// replaced. Any such change is seen by every caller, because the tables are shared.
    /// </summary>
    public class LS01_SF_V2_ErrorCode
    {
        /// <summary>
        /// Looking up a key outside 0..25 with the indexer throws KeyNotFoundException, while
        /// TryGetValue returns false. Several keys map to an entry with Code 0, so a successful
        /// lookup alone does not mean a numbered fault. Codes do not rise with keys in every table:
        /// in M2Faults, key 13 gives 2108, between key 12 (2302) and key 14 (2303). Each FaultInfo
        /// is created once and shared by all lookups.
        /// </summary>
        public static readonly Dictionary<int, FaultInfo> M1Faults = new Dictionary<int, FaultInfo>
        {
            { 0, new FaultInfo { Code=1001, Description="EEPROM通用参数校验故障" } },
            { 1, new FaultInfo { Code=0, Description="" } },
            { 2, new FaultInfo { Code=0, Description="" } },
            { 3, new FaultInfo { Code=1101, Description="M1与M2互联UART故障" } },
            { 4, new FaultInfo { Code=1102, Description="M1与M2互联SPI故障" } },
            { 5, new FaultInfo { Code=1103, Description="M1与M2互联GPIO故障" } },
            { 6, new FaultInfo { Code=1104, Description="M1与M3互联UART故障" } },
            { 7, new FaultInfo { Code=1105, Description="M1与M3互联SPI故障" } },
            { 8, new FaultInfo { Code=1106, Description="M1与M3互联GPIO故障" } },
            { 9, new FaultInfo { Code=1107, Description="M1上电自诊断异常" } },
            { 10, new FaultInfo { Code=0, Description="" } },
            { 11, new FaultInfo { Code=0, Description="" } },
            { 12, new FaultInfo { Code=0, Description="" } },
            { 13, new FaultInfo { Code=1201, Description="黑试件激光自检状态值异常" } },
            { 14, new FaultInfo { Code=1202, Description="白试件激光自检状态值异常" } },
            { 15, new FaultInfo { Code=1203, Description="黑试件激光自检TOF值异常" } },
            { 16, new FaultInfo { Code=1204, Description="白试件激光自检TOF值异常" } },
            { 17, new FaultInfo { Code=0, Description="" } },
            { 18, new FaultInfo { Code=1301, Description="电机转速异常" } },
            { 19, new FaultInfo { Code=1302, Description="光耦检测异常" } },
            { 20, new FaultInfo { Code=1303, Description="电机LOCK信号异常" } },
            { 21, new FaultInfo { Code=1401, Description="LDD温度监测异常" } },
            { 22, new FaultInfo { Code=1402, Description="LDD偏压监测异常" } },
            { 23, new FaultInfo { Code=1501, Description="APD温度监测异常" } },
            { 24, new FaultInfo { Code=1502, Description="APD偏压监测异常" } },
            { 25, new FaultInfo { Code=1601, Description="GP22状态值异常" } },
        };

        // M2 错误码字典
        public static readonly Dictionary<int, FaultInfo> M2Faults = new Dictionary<int, FaultInfo>
        {
            { 0, new FaultInfo { Code=2001, Description="EEPROM通用参数校验故障" } },
            { 1, new FaultInfo { Code=2002, Description="EEPROM距离参数校验故障" } },
            { 2, new FaultInfo { Code=2101, Description="M2与M1互联UART故障" } },
            { 3, new FaultInfo { Code=2102, Description="M2与M1互联SPI故障" } },
            { 4, new FaultInfo { Code=2103, Description="M2与M1互联GPIO故障" } },
            { 5, new FaultInfo { Code=2104, Description="M2与M3互联UART故障" } },
            { 6, new FaultInfo { Code=2105, Description="M2与M4互联UART故障" } },
            { 7, new FaultInfo { Code=2106, Description="M2与M4互联SPI故障" } },
            { 8, new FaultInfo { Code=2107, Description="M2与M4互联GPIO故障" } },
            { 9, new FaultInfo { Code=2201, Description="输入1（ON）故障" } },
            { 10, new FaultInfo { Code=2202, Description="输入2（ON）故障" } },
            { 11, new FaultInfo { Code=2301, Description="输出1 ON故障" } },
            { 12, new FaultInfo { Code=2302, Description="输出2 ON故障" } },
            { 13, new FaultInfo { Code=2108, Description="M2未收到M4 SPI0数据准备OK指令" } },
            { 14, new FaultInfo { Code=2303, Description="输出1（OFF）故障" } },
            { 15, new FaultInfo { Code=2304, Description="输出2（OFF）故障" } },
            { 16, new FaultInfo { Code=2401, Description="电源监测异常" } },
            { 17, new FaultInfo { Code=2109, Description="M2监测M1的SPI通信超时" } },
            { 18, new FaultInfo { Code=0, Description="" } },
            { 19, new FaultInfo { Code=2402, Description="M2通过输入切换区域组时，输入信号切换异常" } },
            { 20, new FaultInfo { Code=2403, Description="M2通过切换区域组时，切换超时" } },
            { 21, new FaultInfo { Code=2404, Description="M2通过切换区域组时，传输区域组数据给M4超时" } },
            { 22, new FaultInfo { Code=2310, Description="M2输出自诊断异常" } },
            { 23, new FaultInfo { Code=0, Description="" } },
            { 24, new FaultInfo { Code=0, Description="" } },
            { 25, new FaultInfo { Code=2203, Description="M2与M4 输入状态比较不一致" } },
            { 26, new FaultInfo { Code=2501, Description="M2与M4 拟合距离比较不一致" } },
            { 27, new FaultInfo { Code=2601, Description="M2与M4 LDD温度比较不一致故障" } },
            { 28, new FaultInfo { Code=2602, Description="M2与M4 LDD偏压比较不一致故障" } },
            { 29, new FaultInfo { Code=2701, Description="M2与M4 APD温度比较不一致故障" } },
            { 30, new FaultInfo { Code=2702, Description="M2与M4 APD偏压比较不一致故障" } },
            { 31, new FaultInfo { Code=2110, Description="M2与M1同步异常" } },
        };

        // M3 错误码字典
        public static readonly Dictionary<int, FaultInfo> M3Faults = new Dictionary<int, FaultInfo>
        {
            { 0, new FaultInfo { Code=3001, Description="EEPROM通用参数校验故障" } },
            { 1, new FaultInfo { Code=3110, Description="M3与M1同步异常" } },
            { 2, new FaultInfo { Code=0, Description="" } },
            { 3, new FaultInfo { Code=3101, Description="M3与M1互联UART故障" } },
            { 4, new FaultInfo { Code=3102, Description="M3与M1互联SPI故障" } },
            { 5, new FaultInfo { Code=3103, Description="M3与M1互联GPIO故障" } },
            { 6, new FaultInfo { Code=3104, Description="M3与M2互联UART故障" } },
            { 7, new FaultInfo { Code=0, Description="" } },
            { 8, new FaultInfo { Code=0, Description="" } },
            { 9, new FaultInfo { Code=3105, Description="M3与M4互联UART故障" } },
            { 10, new FaultInfo { Code=3106, Description="M3与M4互联SPI故障" } },
            { 11, new FaultInfo { Code=3107, Description="M3与M4互联GPIO故障" } },
            { 12, new FaultInfo { Code=3108, Description="M3上电自诊断异常" } },
            { 13, new FaultInfo { Code=3201, Description="黑试件激光自检状态值异常" } },
            { 14, new FaultInfo { Code=3202, Description="白试件激光自检状态值异常" } },
            { 15, new FaultInfo { Code=3203, Description="黑试件激光自检PulseWidth值异常" } },
            { 16, new FaultInfo { Code=3204, Description="白试件激光自检PulseWidth值异常" } },
            { 17, new FaultInfo { Code=3109, Description="M3监测M1的SPI通信超时" } },
            { 18, new FaultInfo { Code=3301, Description="电机转速异常" } },
            { 19, new FaultInfo { Code=3302, Description="光耦检测异常" } },
            { 20, new FaultInfo { Code=3303, Description="电机LOCK信号异常" } },
            { 21, new FaultInfo { Code=3401, Description="LDD温度监测异常" } },
            { 22, new FaultInfo { Code=3402, Description="LDD偏压监测异常" } },
            { 23, new FaultInfo { Code=3501, Description="APD温度监测异常" } },
            { 24, new FaultInfo { Code=3502, Description="APD偏压监测异常" } },
            { 25, new FaultInfo { Code=3601, Description="GP22状态值异常" } },
        };

        // M4 错误码字典
        public static readonly Dictionary<int, FaultInfo> M4Faults = new Dictionary<int, FaultInfo>
        {
            { 0, new FaultInfo { Code=4001, Description="EEPROM通用参数校验故障" } },
            { 1, new FaultInfo { Code=0, Description="" } },
            { 2, new FaultInfo { Code=4101, Description="M4上电自诊断异常" } },
            { 3, new FaultInfo { Code=4102, Description="M4与M2互联UART故障" } },
            { 4, new FaultInfo { Code=4103, Description="M4与M2互联SPI故障" } },
            { 5, new FaultInfo { Code=4104, Description="M4与M2互联GPIO故障" } },
            { 6, new FaultInfo { Code=4105, Description="M4与M3互联UART故障" } },
            { 7, new FaultInfo { Code=4106, Description="M4与M3互联SPI故障" } },
            { 8, new FaultInfo { Code=4107, Description="M4与M3互联GPIO故障" } },
            { 9, new FaultInfo { Code=4201, Description="输入1故障" } },
            { 10, new FaultInfo { Code=4202, Description="输入2故障" } },
            { 11, new FaultInfo { Code=4301, Description="输出1（ON）故障" } },
            { 12, new FaultInfo { Code=4302, Description="输出2（ON）故障" } },
            { 13, new FaultInfo { Code=0, Description="" } },
            { 14, new FaultInfo { Code=4303, Description="输出1（OFF）故障" } },
            { 15, new FaultInfo { Code=4304, Description="输出2（OFF）故障" } },
            { 16, new FaultInfo { Code=4108, Description="M4监测M2的SPI通信超时" } },
            { 17, new FaultInfo { Code=4109, Description="M4监测M3的SPI通信超时" } },
            { 18, new FaultInfo { Code=4401, Description="电源监测异常" } },
            { 19, new FaultInfo { Code=4402, Description="M2通过输入切换区域组时，输入信号切换异常" } },
            { 20, new FaultInfo { Code=4403, Description="M2通过切换区域组时，切换超时" } },
            { 21, new FaultInfo { Code=4404, Description="M2通过切换区域组时，传输区域组数据给M4超时" } },
            { 22, new FaultInfo { Code=4310, Description="M4输出自诊断异常" } },
            { 23, new FaultInfo { Code=0, Description="" } },
            { 24, new FaultInfo { Code=0, Description="" } },
            { 25, new FaultInfo { Code=4203, Description="M4与M2 输入状态比较不一致" } },
            { 26, new FaultInfo { Code=4501, Description="M4与M2 拟合距离比较不一致" } },
            { 27, new FaultInfo { Code=4601, Description="M4与M2 LDD温度比较不一致故障" } },
            { 28, new FaultInfo { Code=4602, Description="M4与M2 LDD偏压比较不一致故障" } },
            { 29, new FaultInfo { Code=4701, Description="M4与M2 APD温度比较不一致故障" } },
            { 30, new FaultInfo { Code=4702, Description="M4与M2 APD偏压比较不一致故障" } },
            { 31, new FaultInfo { Code=4110, Description="M4与M3同步异常" } },
        };
    }
}
