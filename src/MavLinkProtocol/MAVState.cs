using System;
using System.Collections.Generic;
using torsaFen;
using static MAVLink;

namespace MavLinkProtocol
{
    /// <summary>
    /// What is known of the vehicle at the other end of the link: its ids, its current state, its parameters and
    /// the newest packet of each message id.
    /// </summary>
    public class MAVState
    {
        readonly Dictionary<uint, MAVLinkMessage> _packets = new Dictionary<uint, MAVLinkMessage>();

        public MAVState()
        {
            cs = new CurrentState();
            cs.parent = this;
        }

        public CurrentState cs;
        public MAVLinkParamList param { get; } = new MAVLinkParamList();
        public byte sysid { get; internal set; }
        public byte compid { get; internal set; }
        /// <summary>Counts from the moment this state is made, so a link that never receives a packet counts as lost.</summary>
        public DateTime lastvalidpacket { get; internal set; } = DateTime.Now;

        public event EventHandler<MAVLinkMessage> OnPacketReceived;

        /// <summary>The newest packet of a message id, or null.</summary>
        public MAVLinkMessage getPacket(uint msgid)
        {
            lock (_packets)
                return _packets.TryGetValue(msgid, out MAVLinkMessage packet) ? packet : null;
        }

        public void clearPacket(uint msgid)
        {
            lock (_packets)
                _packets.Remove(msgid);
        }

        internal void AddPacket(MAVLinkMessage packet)
        {
            lock (_packets)
                _packets[packet.msgid] = packet;
            lastvalidpacket = DateTime.Now;
            OnPacketReceived?.Invoke(this, packet);
        }
    }

    /// <summary>One parameter of the vehicle.</summary>
    public class MAVLinkParam
    {
        public MAVLinkParam(string name, double value, MAV_PARAM_TYPE type)
        {
            Name = name;
            Value = value;
            Type = type;
        }

        public string Name { get; }
        public double Value { get; }
        public MAV_PARAM_TYPE Type { get; }

        public double GetValue() => Value;

        public static explicit operator float(MAVLinkParam p) => (float)p.Value;
        public static explicit operator int(MAVLinkParam p) => (int)p.Value;
        public static explicit operator double(MAVLinkParam p) => p.Value;

        /// <summary>
        /// The value of a PARAM_VALUE: integer types travel as the bytes of the integer in the float field
        /// (byte-wise encoding), floats as themselves.
        /// </summary>
        public static double Decode(float raw, MAV_PARAM_TYPE type)
        {
            byte[] bytes = BitConverter.GetBytes(raw);
            switch (type)
            {
                case MAV_PARAM_TYPE.UINT8: return bytes[0];
                case MAV_PARAM_TYPE.INT8: return (sbyte)bytes[0];
                case MAV_PARAM_TYPE.UINT16: return BitConverter.ToUInt16(bytes, 0);
                case MAV_PARAM_TYPE.INT16: return BitConverter.ToInt16(bytes, 0);
                case MAV_PARAM_TYPE.UINT32: return BitConverter.ToUInt32(bytes, 0);
                case MAV_PARAM_TYPE.INT32: return BitConverter.ToInt32(bytes, 0);
                default: return raw;
            }
        }

        public static float Encode(double value, MAV_PARAM_TYPE type)
        {
            switch (type)
            {
                case MAV_PARAM_TYPE.UINT8:
                case MAV_PARAM_TYPE.INT8:
                case MAV_PARAM_TYPE.UINT16:
                case MAV_PARAM_TYPE.INT16:
                case MAV_PARAM_TYPE.INT32:
                    return BitConverter.ToSingle(BitConverter.GetBytes((int)Math.Round(value)), 0);
                case MAV_PARAM_TYPE.UINT32:
                    return BitConverter.ToSingle(BitConverter.GetBytes((uint)Math.Round(value)), 0);
                default:
                    return (float)value;
            }
        }
    }

    /// <summary>The vehicle's parameters by name; an unknown name reads as null.</summary>
    public class MAVLinkParamList
    {
        readonly Dictionary<string, MAVLinkParam> _params = new Dictionary<string, MAVLinkParam>();

        public MAVLinkParam this[string name]
        {
            get { lock (_params) return _params.TryGetValue(name, out MAVLinkParam p) ? p : null; }
            internal set { lock (_params) _params[name] = value; }
        }
    }
}
