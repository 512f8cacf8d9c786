// Stands in for LS01.sdk.definition.LightCurtainWaveData (the two wave channels of the light-curtain SDK) and the element type
// of its sample lists (real name not shown by the code).
using System.Collections.Generic;

namespace LS01.sdk.definition
{
    public class LightCurtainWaveData
    {
        public List<LightCurtainWaveSample> Channel1SamplesWithSSI0_Channel1SamplesWithSSI8 { get; set; }

        public List<LightCurtainWaveSample> Channel2SamplesWithSSI1_Channel2SamplesWithSSI9 { get; set; }
    }

    public class LightCurtainWaveSample
    {
        public int? Classification { get; set; }

        public double Distance { get; set; }

        public double Intensity { get; set; }
    }
}
