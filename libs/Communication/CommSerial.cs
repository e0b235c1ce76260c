/*
 * Wraps a System.IO.Ports.SerialPort behind ICommsSerial and passes the port name, baud rate, DTR
 * and read timeout straight through to it. The port starts at 57600 baud, with a 500 ms read
 * timeout and a 1000 ms write timeout. Read turns a timeout into a return of 0, so a caller such
 * as the MAVLink parser sees "no bytes" instead of an exception.
 */
using System;
using System.IO.Ports;

namespace Communication
{
    /// <summary>A serial port link.</summary>
    public class CommSerial : ICommsSerial
    {
        readonly SerialPort _port = new SerialPort { BaudRate = 57600, ReadTimeout = 500, WriteTimeout = 1000 };

        public static string[] GetPortNames() => SerialPort.GetPortNames();

        public bool IsOpen => _port.IsOpen;
        /// <summary>
        /// This returns 0 while the port is closed, because SerialPort.BytesToRead throws on a port
        /// that is not open.
        /// </summary>
        public int BytesToRead => _port.IsOpen ? _port.BytesToRead : 0;

        public bool DtrEnable
        {
            get { return _port.DtrEnable; }
            set { _port.DtrEnable = value; }
        }

        public string PortName
        {
            get { return _port.PortName; }
            set { _port.PortName = value; }
        }

        public int BaudRate
        {
            get { return _port.BaudRate; }
            set { _port.BaudRate = value; }
        }

        public int ReadTimeout
        {
            get { return _port.ReadTimeout; }
            set { _port.ReadTimeout = value; }
        }

        public void Open() => _port.Open();

        public void Close()
        {
            if (_port.IsOpen) _port.Close();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            try
            {
                return _port.Read(buffer, offset, count);
            }
            catch (TimeoutException)
            {
                // When no byte arrives within ReadTimeout, the result is 0 bytes.
                // MavlinkParse.ReadPacket takes 0 as "source exhausted" and returns null.
                return 0;
            }
        }

        public void Write(byte[] buffer, int offset, int count) => _port.Write(buffer, offset, count);
    }
}
