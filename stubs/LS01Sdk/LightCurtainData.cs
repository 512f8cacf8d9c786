// Stands in for LS01.sdk.definition.LightCurtainData (one contour frame of the light-curtain SDK) and the element type of its
// SpecificData (real name not shown by the code).
using System.Collections.Generic;

namespace LS01.sdk.definition
{
    public class LightCurtainData
    {
        public double StartAzimuthChannel0 { get; set; }

        public double EndAzimuthChannel0 { get; set; }

        public double StartAzimuthChannel1 { get; set; }

        public double EndAzimuthChannel1 { get; set; }

        public int MeasuredValuesCount { get; set; }

        public List<LightCurtainPoint> SpecificData { get; set; }
    }

    public class LightCurtainPoint
    {
        public double AngleInViewCovered { get; set; }

        public double ActualDistanceInViewCovered { get; set; }
    }
}
