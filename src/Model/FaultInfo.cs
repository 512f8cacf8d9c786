namespace IXRALIN.Model
{
    /// <summary>
    /// One entry of a fault table: the code and the text shown for it.
    /// </summary>
    public class FaultInfo
    {
        public int Code { get; set; }

        public string Description { get; set; }
    }
}
