namespace IXRALIN.Model
{
    /// <summary>
    /// One object found inside a zone by CalculateData: its number in the zone (from 1), the
    /// nearest and farthest distance of its run of beams and their mean, rounded to two places.
    /// </summary>
    public class ObjectInformation
    {
        public ObjectInformation(int number, double min, double max, double mean)
        {
            Number = number;
            Min = min;
            Max = max;
            Mean = mean;
        }

        public int Number { get; set; }

        public double Min { get; set; }

        public double Max { get; set; }

        public double Mean { get; set; }
    }
}
