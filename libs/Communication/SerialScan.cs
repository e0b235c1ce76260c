using System;
using System.Diagnostics;
using System.Threading;

namespace Communication
{
    /// <summary>Looks for the serial port on which a MAVLink heartbeat arrives, one thread per port.</summary>
    public static class SerialScan
    {
        static volatile bool _foundport;
        static volatile string _portName;
        static int _running;

        /// <summary>Set when a port with a heartbeat was found.</summary>
        public static bool foundport => _foundport;
        /// <summary>Ports still being tried.</summary>
        public static int running => Volatile.Read(ref _running);
        /// <summary>The port with the heartbeat, or null.</summary>
        public static string portName => _portName;

        /// <summary>Starts the scan at 57600 baud, or also at 115200 with allBaudRates, and returns at once.</summary>
        public static void Scan(bool allBaudRates)
        {
            _foundport = false;
            _portName = null;
            string[] ports = CommSerial.GetPortNames();
            int[] bauds = allBaudRates ? new[] { 57600, 115200 } : new[] { 57600 };
            Volatile.Write(ref _running, ports.Length);
            foreach (string port in ports)
            {
                new Thread(() =>
                {
                    try
                    {
                        foreach (int baud in bauds)
                            if (!_foundport && HasHeartbeat(port, baud))
                            {
                                _portName = port;
                                _foundport = true;
                            }
                    }
                    finally
                    {
                        Interlocked.Decrement(ref _running);
                    }
                }) { IsBackground = true, Name = "SerialScan " + port }.Start();
            }
        }

        static bool HasHeartbeat(string port, int baud)
        {
            var link = new CommSerial { PortName = port, BaudRate = baud, ReadTimeout = 200 };
            try
            {
                link.Open();
                var parser = new MAVLink.MavlinkParse();
                var clock = Stopwatch.StartNew();
                while (clock.ElapsedMilliseconds < 2500 && !_foundport)
                {
                    var packet = parser.ReadPacket(link.Read);
                    if (packet != null && packet.msgid == (uint)MAVLink.MAVLINK_MSG_ID.HEARTBEAT)
                        return true;
                }
                return false;
            }
            catch (Exception)
            {
                // A port that cannot be opened or read has no vehicle.
                return false;
            }
            finally
            {
                link.Close();
            }
        }
    }
}
