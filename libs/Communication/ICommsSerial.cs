namespace Communication
{
    /// <summary>A byte link to the vehicle.</summary>
    public interface ICommsSerial
    {
        bool IsOpen { get; }
        int BytesToRead { get; }
        bool DtrEnable { get; set; }
        string PortName { get; set; }
        int BaudRate { get; set; }
        /// <summary>How long Read waits for data, in milliseconds.</summary>
        int ReadTimeout { get; set; }
        void Open();
        void Close();
        /// <summary>Reads what is there, waiting up to ReadTimeout; returns 0 when nothing came.</summary>
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
    }
}
