namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// A channel to the scanner: USB (HID), RS-485 (Modbus) or TCP (ModBusTCP). Each is opened
    /// through its own class.
    /// </summary>
    public interface ICommunication
    {
        /// <summary>
        /// Reads count 16-bit registers from startRegister with functionCode (3, 4 or the
        /// broadcast code). Returns the data bytes only, 2 per register, high byte first, or
        /// null when nothing or a bad reply (CRC, length, exception) came back.
        /// </summary>
        byte[] Read(byte functionCode, ushort startRegister, ushort count);

        /// <summary>
        /// Writes count registers from data (2 bytes each, high byte first) with function 16.
        /// True when the device acknowledged the write.
        /// </summary>
        bool Write(ushort startRegister, uint count, byte[] data);

        bool IsOpen();

        void Close();

        /// <summary>
        /// Sends a complete USB-format frame (F4 01 id fc …, CRC filled in) and returns the reply
        /// in the same format, header and CRC included, or null.
        /// </summary>
        byte[] WriteTest(byte[] frame);
    }
}
