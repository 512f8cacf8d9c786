namespace IXRALIN.Model
{
    /// <summary>
    /// One step of the SF_V2 data-collection plan: the operation (HEAD, TAIL, FOREWARD or
    /// REVERSAL), its value and how many times it runs. The plan is saved to and loaded from an
    /// .LF file as JSON.
    /// </summary>
    public class DataCollection
    {
        public string Operation { get; set; }

        public int Data { get; set; }

        public int Count { get; set; }
    }
}
