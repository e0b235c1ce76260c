// The program's MAVLink protocol layer: MAVLink 1 (0xFE) and 2 (0xFD) frames, CRC-16/MCRF4XX with each
// message's CRC_EXTRA, MAVLink 2 trailing-zero truncation on send and zero-fill on receive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class MAVLink
{
    public const byte MAVLINK_STX = 0xFD;
    public const byte MAVLINK_STX_MAVLINK1 = 0xFE;
    public const int MAVLINK_CORE_HEADER_LEN = 9;
    public const int MAVLINK_CORE_HEADER_MAVLINK1_LEN = 5;
    public const int MAVLINK_SIGNATURE_BLOCK_LEN = 13;
    public const byte MAVLINK_IFLAG_SIGNED = 0x01;

    public struct message_info
    {
        public message_info(uint msgid, string name, byte crc, int minlength, int length, Type type)
        {
            this.msgid = msgid; this.name = name; this.crc = crc; this.minlength = minlength; this.length = length; this.type = type;
        }

        public uint msgid;
        public string name;
        public byte crc;
        /// <summary>Payload length of the base fields (MAVLink 1).</summary>
        public int minlength;
        /// <summary>Payload length with the extension fields.</summary>
        public int length;
        public Type type;
    }

    // Built on first use: the table is a static field of another part of this class.
    static Dictionary<uint, message_info> _infosById;
    static Dictionary<uint, message_info> InfosById => _infosById ?? (_infosById = MAVLINK_MESSAGE_INFOS.ToDictionary(i => i.msgid));

    /// <summary>The table entry of a message id, or null for an id this library does not know.</summary>
    public static message_info? GetMessageInfo(uint msgid)
    {
        message_info info;
        return InfosById.TryGetValue(msgid, out info) ? info : (message_info?)null;
    }

    /// <summary>One received frame: the raw bytes with the header fields read from them.</summary>
    public class MAVLinkMessage
    {
        public MAVLinkMessage(byte[] buffer)
        {
            this.buffer = buffer;
            ismavlink2 = buffer[0] == MAVLINK_STX;
            if (ismavlink2)
            {
                incompat_flags = buffer[2];
                compat_flags = buffer[3];
                seq = buffer[4];
                sysid = buffer[5];
                compid = buffer[6];
                msgid = (uint)(buffer[7] | buffer[8] << 8 | buffer[9] << 16);
            }
            else
            {
                seq = buffer[2];
                sysid = buffer[3];
                compid = buffer[4];
                msgid = buffer[5];
            }
            crc16 = (ushort)(buffer[HeaderLength + payloadlength] | buffer[HeaderLength + payloadlength + 1] << 8);
        }

        /// <summary>The whole frame: header, payload, CRC and signature.</summary>
        public byte[] buffer { get; }
        public byte header => buffer[0];
        public byte payloadlength => buffer[1];
        public bool ismavlink2 { get; }
        public byte incompat_flags { get; }
        public byte compat_flags { get; }
        public byte seq { get; }
        public byte sysid { get; }
        public byte compid { get; }
        public uint msgid { get; }
        public ushort crc16 { get; }
        public int HeaderLength => ismavlink2 ? MAVLINK_CORE_HEADER_LEN + 1 : MAVLINK_CORE_HEADER_MAVLINK1_LEN + 1;
        public string msgtypename => GetMessageInfo(msgid)?.name ?? "UNKNOWN";

        /// <summary>The payload as this library's struct for the message id, or null for an unknown id.</summary>
        public object data
        {
            get
            {
                var info = GetMessageInfo(msgid);
                if (info == null) return null;
                object obj = Activator.CreateInstance(info.Value.type);
                MavlinkUtil.ByteArrayToStructure(buffer, ref obj, HeaderLength, payloadlength);
                return obj;
            }
        }

        /// <summary>Decodes the payload into T; fields past a truncated payload read as zero.</summary>
        public T ToStructure<T>() where T : struct
        {
            T obj = default(T);
            MavlinkUtil.ByteArrayToStructure(buffer, ref obj, HeaderLength, payloadlength);
            return obj;
        }

        public override string ToString() => msgtypename + " " + sysid + ":" + compid + " len " + payloadlength;
    }

    public static class MavlinkCRC
    {
        public const ushort X25_INIT_CRC = 0xffff;

        public static ushort crc_accumulate(byte b, ushort crc)
        {
            unchecked
            {
                byte ch = (byte)(b ^ (byte)(crc & 0x00ff));
                ch = (byte)(ch ^ (ch << 4));
                return (ushort)((crc >> 8) ^ (ch << 8) ^ (ch << 3) ^ (ch >> 4));
            }
        }

        /// <summary>CRC-16/MCRF4XX of length bytes from start.</summary>
        public static ushort crc_calculate(byte[] buffer, int start, int length)
        {
            ushort crc = X25_INIT_CRC;
            for (int i = start; i < start + length; i++)
                crc = crc_accumulate(buffer[i], crc);
            return crc;
        }
    }

    public static class MavlinkUtil
    {
        /// <summary>
        /// Fills obj (a struct, or an object holding a boxed struct) of its runtime type from length bytes of
        /// bytes at startOffset; bytes past the end of the data or of length read as zero.
        /// </summary>
        public static void ByteArrayToStructure<T>(byte[] bytes, ref T obj, int startOffset, int length)
        {
            Type type = obj != null ? obj.GetType() : typeof(T);
            int size = Marshal.SizeOf(type);
            byte[] data = new byte[size];
            int count = Math.Max(0, Math.Min(Math.Min(length, size), bytes.Length - startOffset));
            Array.Copy(bytes, startOffset, data, 0, count);
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                obj = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>The bytes of a struct in its declared order; missing or short arrays are zero-padded.</summary>
        public static byte[] StructureToByteArray(object obj)
        {
            Type type = obj.GetType();
            object boxed = obj;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var marshal = field.GetCustomAttribute<MarshalAsAttribute>();
                if (!field.FieldType.IsArray || marshal == null) continue;
                var array = (Array)field.GetValue(boxed);
                if (array != null && array.Length == marshal.SizeConst) continue;
                var fixedArray = Array.CreateInstance(field.FieldType.GetElementType(), marshal.SizeConst);
                if (array != null) Array.Copy(array, fixedArray, Math.Min(array.Length, marshal.SizeConst));
                field.SetValue(boxed, fixedArray);
            }
            int size = Marshal.SizeOf(type);
            byte[] data = new byte[size];
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(boxed, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return data;
        }
    }

    /// <summary>Reads frames from a byte source and builds frames to send.</summary>
    public class MavlinkParse
    {
        readonly List<byte> _pending = new List<byte>();
        int _sequence;

        /// <summary>Frames dropped for a bad CRC or an unknown message id.</summary>
        public int badCRC { get; private set; }

        public MAVLinkMessage ReadPacket(Stream stream) => ReadPacket((buffer, offset, count) => stream.Read(buffer, offset, count));

        /// <summary>
        /// Reads until one valid frame is complete and returns it. Returns null when the source gives no more bytes
        /// (read returns 0); the bytes of a partial frame are kept for the next call.
        /// </summary>
        public MAVLinkMessage ReadPacket(Func<byte[], int, int, int> read)
        {
            while (true)
            {
                if (!Fill(read, 1)) return null;
                byte stx = _pending[0];
                if (stx != MAVLINK_STX && stx != MAVLINK_STX_MAVLINK1)
                {
                    _pending.RemoveAt(0);
                    continue;
                }
                int headerLength = stx == MAVLINK_STX ? MAVLINK_CORE_HEADER_LEN + 1 : MAVLINK_CORE_HEADER_MAVLINK1_LEN + 1;
                if (!Fill(read, headerLength)) return null;
                int frameLength = headerLength + _pending[1] + 2;
                if (stx == MAVLINK_STX && (_pending[2] & MAVLINK_IFLAG_SIGNED) != 0)
                    frameLength += MAVLINK_SIGNATURE_BLOCK_LEN;
                if (!Fill(read, frameLength)) return null;

                byte[] frame = _pending.GetRange(0, frameLength).ToArray();
                var message = ParseFrame(frame);
                if (message != null)
                {
                    _pending.RemoveRange(0, frameLength);
                    return message;
                }
                // Not a frame: look for the next start byte after this one.
                badCRC++;
                _pending.RemoveAt(0);
            }
        }

        bool Fill(Func<byte[], int, int, int> read, int count)
        {
            while (_pending.Count < count)
            {
                byte[] chunk = new byte[count - _pending.Count];
                int n = read(chunk, 0, chunk.Length);
                if (n <= 0) return false;
                for (int i = 0; i < n; i++) _pending.Add(chunk[i]);
            }
            return true;
        }

        /// <summary>The message in one complete frame, or null when the CRC is wrong or the id unknown.</summary>
        public static MAVLinkMessage ParseFrame(byte[] frame)
        {
            if (frame == null || frame.Length < 8) return null;
            bool v2 = frame[0] == MAVLINK_STX;
            if (!v2 && frame[0] != MAVLINK_STX_MAVLINK1) return null;
            int headerLength = v2 ? MAVLINK_CORE_HEADER_LEN + 1 : MAVLINK_CORE_HEADER_MAVLINK1_LEN + 1;
            int payloadLength = frame[1];
            if (frame.Length < headerLength + payloadLength + 2) return null;
            uint msgid = v2 ? (uint)(frame[7] | frame[8] << 8 | frame[9] << 16) : frame[5];
            var info = GetMessageInfo(msgid);
            if (info == null) return null;
            ushort crc = MavlinkCRC.crc_calculate(frame, 1, headerLength - 1 + payloadLength);
            crc = MavlinkCRC.crc_accumulate(info.Value.crc, crc);
            ushort sent = (ushort)(frame[headerLength + payloadLength] | frame[headerLength + payloadLength + 1] << 8);
            return crc == sent ? new MAVLinkMessage(frame) : null;
        }

        byte NextSequence(int sequence) => (byte)(sequence >= 0 ? sequence : _sequence++);

        /// <summary>A MAVLink 1 frame of the base fields; only ids up to 255 fit.</summary>
        public byte[] GenerateMAVLinkPacket10(MAVLINK_MSG_ID messageType, object indata, byte sysid = 255, byte compid = 190, int sequence = -1)
        {
            var info = InfoFor((uint)messageType, indata);
            if ((uint)messageType > 255) throw new ArgumentException("MAVLink 1 carries message ids up to 255", nameof(messageType));
            byte[] payload = MavlinkUtil.StructureToByteArray(indata);
            int length = info.minlength;
            byte[] frame = new byte[MAVLINK_CORE_HEADER_MAVLINK1_LEN + 1 + length + 2];
            frame[0] = MAVLINK_STX_MAVLINK1;
            frame[1] = (byte)length;
            frame[2] = NextSequence(sequence);
            frame[3] = sysid;
            frame[4] = compid;
            frame[5] = (byte)messageType;
            Array.Copy(payload, 0, frame, 6, length);
            AppendCrc(frame, 6 + length, info.crc);
            return frame;
        }

        /// <summary>A MAVLink 2 frame; trailing zero bytes of the payload are left out (one byte stays).</summary>
        public byte[] GenerateMAVLinkPacket20(MAVLINK_MSG_ID messageType, object indata, bool sign = false, byte sysid = 255, byte compid = 190, int sequence = -1)
        {
            var info = InfoFor((uint)messageType, indata);
            byte[] payload = MavlinkUtil.StructureToByteArray(indata);
            int length = Math.Min(payload.Length, info.length);
            while (length > 1 && payload[length - 1] == 0) length--;
            byte[] frame = new byte[MAVLINK_CORE_HEADER_LEN + 1 + length + 2];
            frame[0] = MAVLINK_STX;
            frame[1] = (byte)length;
            frame[2] = 0;
            frame[3] = 0;
            frame[4] = NextSequence(sequence);
            frame[5] = sysid;
            frame[6] = compid;
            uint id = (uint)messageType;
            frame[7] = (byte)id;
            frame[8] = (byte)(id >> 8);
            frame[9] = (byte)(id >> 16);
            Array.Copy(payload, 0, frame, 10, length);
            AppendCrc(frame, 10 + length, info.crc);
            return frame;
        }

        static message_info InfoFor(uint msgid, object indata)
        {
            var info = GetMessageInfo(msgid);
            if (info == null) throw new ArgumentException("Unknown message id " + msgid);
            if (indata == null || Marshal.SizeOf(indata.GetType()) < info.Value.minlength)
                throw new ArgumentException("Payload does not fit message " + info.Value.name);
            return info.Value;
        }

        static void AppendCrc(byte[] frame, int at, byte crcExtra)
        {
            ushort crc = MavlinkCRC.crc_calculate(frame, 1, at - 1);
            crc = MavlinkCRC.crc_accumulate(crcExtra, crc);
            frame[at] = (byte)crc;
            frame[at + 1] = (byte)(crc >> 8);
        }
    }

    // The program's own reports. CurrentState reads them from the payload of V2_EXTENSION (248) and of
    // messages 99002 and 99003 after skipping the first two payload bytes (the message_type field).

    /// <summary>Gimbal system report; starts at V2_EXTENSION's target_network byte.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_v2_extension_SysReport_t
    {
        public byte target_network;
        public byte target_system;
        public byte target_component;
        public byte systemMode;
        public byte recordingStatus;
        public byte activeSensor;
        public byte trackerStatus;
        public float pitch;
        public float roll;
        public float fov;
        public float single_yaw_cmd;
    }

    /// <summary>Line of sight and the four footprint corners in degrees; 400 marks a missing corner.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_v2_extension_LosReport_t
    {
        public float losAzimuth;
        public float losElevation;
        public float upperLeftLat;
        public float upperLeftLon;
        public float upperRightLat;
        public float upperRightLon;
        public float lowerRightLat;
        public float lowerRightLon;
        public float lowerLeftLat;
        public float lowerLeftLon;
    }

    /// <summary>The ground point under the crosshair in degrees; 400 marks none.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_v2_extension_GndCrsReport_t
    {
        public float gndCrsLat;
        public float gndCrsLon;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_v2_extension_SDCardReport_t
    {
        public float totalSpace;
        public float availableSpace;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_v2_extension_OGLR_report_t
    {
    }
}
