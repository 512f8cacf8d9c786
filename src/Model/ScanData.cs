using System.ComponentModel.DataAnnotations.Schema;

namespace IXRALIN.Model
{
    /// <summary>
    /// One stored scan, a row of table ScanData (LS01Context). DateTime is the time of the scan as
    /// text that DateTime.Parse reads; Data holds the distances in mm, separated by spaces, one per
    /// 0.5° beam starting at -45°.
    /// </summary>
    [Table("ScanData")]
    public class ScanData
    {
        public long Id { get; set; }

        public string DateTime { get; set; }

        public string Data { get; set; }
    }
}
