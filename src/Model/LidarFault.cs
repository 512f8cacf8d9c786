using System.Collections.Generic;

namespace IXRALIN.Model
{
    /// <summary>
    /// The fault word read from the device with the fault bit tables of its four modules. Each
    /// table entry is { Chinese text, bit mask "0X........" } and, for M1, the English text.
    /// </summary>
    public class LidarFault
    {
        public uint M_Code { get; set; }

        public List<List<string>> M1_Err_List { get; set; }

        public List<List<string>> M2_Err_List { get; set; }

        public List<List<string>> M3_Err_List { get; set; }

        public List<List<string>> M4_Err_List { get; set; }
    }
}
