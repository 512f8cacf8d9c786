using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    /// <summary>
    /// The product family of the connected scanner. It is set when the main window opens or when
    /// the type is read from the device, and every layout and register choice reads it from here.
    /// </summary>
    public static class Lidar
    {
        public static ProductTypeEnum LidarType { get; set; }
    }
}
