namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 功能码
    /// </summary>
    public enum ModbusFunctionCode : byte
    {
        // The running status the device keeps publishing (0x4500, 30021, 30199) lies in its input
        // registers, next to 0x4509 and 0x453E, which the code reads with function code 4.
        广播码 = 0x04,
    }
}
