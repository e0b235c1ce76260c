/*
 * Builds MAVLink frames with MavlinkParse's generators and reads them back through its stream
 * reader, a read delegate or the static ParseFrame. The tests check the checksum, version 1 and 2
 * headers, recovery after stray bytes, rejection of a bad checksum, payloads cut short, and frames
 * that arrive in two pieces. One test decodes the program's own report, carried inside a
 * V2_EXTENSION, with CurrentState. Each test uses fresh parser objects, so no parser state passes
 * between tests.
 */
using System.IO;
using System.Text;
using Xunit;
using static MAVLink;

namespace torsaFen.Tests
{
    public class MAVLinkFramingTests
    {
        [Fact]
        public void Crc_MatchesTheMcrf4xxCheckValue()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            // 0x6F91 is the standard check value of CRC-16/MCRF4XX, the checksum MAVLink uses,
            // over these nine ASCII digits.
            Assert.Equal(0x6F91, MavlinkCRC.crc_calculate(data, 0, data.Length));
        }

        [Fact]
        public void Mavlink1Frame_IsParsedBack()
        {
            var hb = new mavlink_heartbeat_t { custom_mode = 0x04030000, type = 20, autopilot = 12, base_mode = 0x81, system_status = 4, mavlink_version = 3 };
            // Sent from system 7, component 1.
            byte[] frame = new MavlinkParse().GenerateMAVLinkPacket10(MAVLINK_MSG_ID.HEARTBEAT, hb, 7, 1);

            Assert.Equal(MAVLINK_STX_MAVLINK1, frame[0]);
            // Byte 1 is the payload length: a heartbeat's fields take 4 + 1 + 1 + 1 + 1 + 1 = 9
            // bytes.
            Assert.Equal(9, frame[1]);
            var msg = new MavlinkParse().ReadPacket(new MemoryStream(frame));
            Assert.NotNull(msg);
            Assert.False(msg.ismavlink2);
            Assert.Equal(7, msg.sysid);
            Assert.Equal(1, msg.compid);
            Assert.Equal((uint)MAVLINK_MSG_ID.HEARTBEAT, msg.msgid);
            var back = msg.ToStructure<mavlink_heartbeat_t>();
            Assert.Equal(hb.custom_mode, back.custom_mode);
            Assert.Equal(hb.base_mode, back.base_mode);
            Assert.Equal(hb.system_status, back.system_status);
        }

        [Fact]
        public void Mavlink2Frame_WithHighMessageId_IsParsedBackAfterNoise()
        {
            // x and y are latitude and longitude scaled by 10^7, so 520000000 is 52 degrees.
            var item = new mavlink_mission_item_int_t { seq = 3, command = 16, x = 520000000, y = 133000000, z = 120.5f, frame = 3, mission_type = 1, target_system = 1 };
            byte[] frame = new MavlinkParse().GenerateMAVLinkPacket20(MAVLINK_MSG_ID.MISSION_ITEM_INT, item, false, 255, 190);
            var stream = new MemoryStream();
            // The noise ahead of the frame includes 0xFD, the MAVLink 2 start byte, so the parser
            // must drop that false start and still find the real frame.
            stream.Write(new byte[] { 0x00, 0xFD, 0x01 }, 0, 3);
            stream.Write(frame, 0, frame.Length);
            stream.Position = 0;

            var msg = new MavlinkParse().ReadPacket(stream);

            Assert.NotNull(msg);
            Assert.True(msg.ismavlink2);
            var back = msg.ToStructure<mavlink_mission_item_int_t>();
            Assert.Equal(item.x, back.x);
            Assert.Equal(item.y, back.y);
            Assert.Equal(item.z, back.z);
            Assert.Equal(item.seq, back.seq);
            Assert.Equal(item.mission_type, back.mission_type);
        }

        [Fact]
        public void CorruptedCrc_IsRejected()
        {
            byte[] frame = new MavlinkParse().GenerateMAVLinkPacket20(MAVLINK_MSG_ID.ATTITUDE, new mavlink_attitude_t { roll = 0.5f, pitch = 0.1f });
            // Flips every bit of the frame's last byte.
            frame[frame.Length - 1] ^= 0xFF;

            var parser = new MavlinkParse();
            Assert.Null(parser.ReadPacket(new MemoryStream(frame)));
            Assert.Null(MavlinkParse.ParseFrame(frame));
            // Only ReadPacket counts the bad checksum; ParseFrame is static and so leaves this
            // parser's counter alone.
            Assert.Equal(1, parser.badCRC);
        }

        [Fact]
        public void TruncatedMavlink2Payload_DecodesWithZeroFilledFields()
        {
            // Trailing zero fields are not sent: only time_boot_ms and roll travel.
            var att = new mavlink_attitude_t { time_boot_ms = 1234, roll = 1.5f };
            byte[] frame = new MavlinkParse().GenerateMAVLinkPacket20(MAVLINK_MSG_ID.ATTITUDE, att);
            // The attitude payload is seven 4-byte fields, 28 bytes in all, and trailing zero
            // bytes are cut. Roll 1.5f ends in the non-zero byte 0x3F, so 8 bytes remain.
            Assert.Equal(8, frame[1]);

            var msg = MavlinkParse.ParseFrame(frame);
            // ToStructure fills the bytes not sent with zeros.
            var back = msg.ToStructure<mavlink_attitude_t>();
            Assert.Equal(1234u, back.time_boot_ms);
            Assert.Equal(1.5f, back.roll);
            Assert.Equal(0f, back.yaw);
            Assert.Equal(0f, back.yawspeed);
        }

        [Fact]
        public void PartialFrame_IsCompletedByTheNextRead()
        {
            byte[] frame = new MavlinkParse().GenerateMAVLinkPacket20(MAVLINK_MSG_ID.VFR_HUD, new mavlink_vfr_hud_t { airspeed = 21f, alt = 100f });
            var parser = new MavlinkParse();
            int given = 0;
            // The read delegate first serves at most half the frame, advancing given as it goes,
            // so bytes already served are never served again.
            int available = frame.Length / 2;
            System.Func<byte[], int, int, int> read = (buf, off, count) =>
            {
                int n = System.Math.Min(count, available - given);
                System.Array.Copy(frame, given, buf, off, n);
                given += n;
                return n;
            };

            // The frame is incomplete, so the result is null, and the parser must keep the half it
            // has read.
            Assert.Null(parser.ReadPacket(read));
            available = frame.Length;
            // Now the rest is served, and the message decodes only if the first half was kept.
            var msg = parser.ReadPacket(read);
            Assert.Equal(21f, msg.ToStructure<mavlink_vfr_hud_t>().airspeed);
        }

        [Fact]
        public void OwnSystemReport_IsDecodedByCurrentState()
        {
            // The report's last field is 0, so MAVLink 2 leaves it out of the payload.
            var report = new mavlink_v2_extension_SysReport_t { systemMode = 7, recordingStatus = 1, activeSensor = 2, trackerStatus = 3, pitch = -30.5f, roll = 2.25f, fov = 12f, single_yaw_cmd = 0 };
            byte[] bytes = MavlinkUtil.StructureToByteArray(report);
            // The report's first three bytes travel as the extension's target network, system and
            // component fields, and the rest fill the payload from its start.
            var ext = new mavlink_v2_extension_t { message_type = 1, target_network = bytes[0], target_system = bytes[1], target_component = bytes[2], payload = new byte[249] };
            System.Array.Copy(bytes, 3, ext.payload, 0, bytes.Length - 3);
            var frame = MavlinkParse.ParseFrame(new MavlinkParse().GenerateMAVLinkPacket20(MAVLINK_MSG_ID.V2_EXTENSION, ext));

            var decoded = new mavlink_v2_extension_SysReport_t();
            // MavlinkParseNVMessage rebuilds the report from the raw frame buffer into decoded.
            new CurrentState().MavlinkParseNVMessage(frame.buffer, ref decoded);

            Assert.Equal(7, decoded.systemMode);
            Assert.Equal(3, decoded.trackerStatus);
            Assert.Equal(-30.5f, decoded.pitch);
            Assert.Equal(12f, decoded.fov);
            Assert.Equal(0f, decoded.single_yaw_cmd);
        }
    }
}
