namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 区域：区域1、区域2、区域3、背景区域。The value is also the index into COLOR, RegionPath and
    /// OutOfAreaRegionPath, and the code casts 0..3 to it.
    /// </summary>
    public enum DrawRegion
    {
        Region1 = 0,
        // Zone 1 under the names other code uses for it: DrawReadRegion starts the read chain with
        // backstageReading, and GetByteArray applies the zone-1 scale and offset for TotalArea,
        // while the callers pass Region1.
        backstageReading = Region1,
        TotalArea = Region1,
        Region2 = 1,
        Region3 = 2,
        BackgroundRegion = 3,
    }
}
