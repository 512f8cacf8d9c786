namespace IXRALIN.Model
{
    /// <summary>
    /// Settings read from the program's config file when the main window loads: the measuring
    /// interval in ms (under 100 counts as unset) and the speed unit text.
    /// </summary>
    public class IDAlgorithmModel
    {
        public static IDAlgorithmModel Instance { get; set; }

        public int Interval { get; set; }

        public string Unit { get; set; }
    }
}
