// Stand-in for the aircraft's autopilot (see Autopilot.cs).
// Usage: mono Vehicle.exe [--udp PORT] [--key BASE64-32-BYTES] [--serial DEVICE] [--baud 57600]
//                         [--logs FOLDER] [--home LAT,LNG] [--sysid 1]
// Over UDP it listens on PORT of 127.0.0.1 (default 14550) and answers whoever sends to it.
using System;
using System.Globalization;
using System.Threading;
using Communication;

namespace Vehicle
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 14550, baud = 57600;
            byte sysid = 1;
            string key = null, serial = null, logs = null;
            double lat = 50.9787, lng = 11.0328;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--udp": port = int.Parse(args[i + 1]); break;
                    case "--key": key = args[i + 1]; break;
                    case "--serial": serial = args[i + 1]; break;
                    case "--baud": baud = int.Parse(args[i + 1]); break;
                    case "--logs": logs = args[i + 1]; break;
                    case "--sysid": sysid = byte.Parse(args[i + 1]); break;
                    case "--home":
                        var parts = args[i + 1].Split(',');
                        lat = double.Parse(parts[0], CultureInfo.InvariantCulture);
                        lng = double.Parse(parts[1], CultureInfo.InvariantCulture);
                        break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }
            ICommsSerial link = serial != null
                ? (ICommsSerial)new CommSerial { PortName = serial, BaudRate = baud }
                : new CommUdp(key == null ? new byte[0] : Convert.FromBase64String(key), port);
            var autopilot = new Autopilot(link, lat, lng, logs, sysid);
            autopilot.Start();
            Console.WriteLine("Vehicle " + sysid + " on " + (serial ?? "udp 127.0.0.1:" + port) + (key != null ? " (AES)" : "") + ", home " +
                              lat.ToString(CultureInfo.InvariantCulture) + "," + lng.ToString(CultureInfo.InvariantCulture));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
