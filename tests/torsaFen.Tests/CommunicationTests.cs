/*
 * Checks CommUdp on loopback. A server built with a key and a listening port and a client built
 * with the same key and a destination exchange datagrams both ways, with and without encryption. A
 * receiver holding another key does not get the sent bytes back, and a key that is not 32 bytes is
 * refused with ArgumentException. The server is given no destination, so its reply in the first
 * test depends on it having received the client's datagram first.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Communication;
using Xunit;

namespace torsaFen.Tests
{
    public class CommunicationTests
    {
        /// <summary>
        /// Lets the system pick a free loopback port by binding TCP to port 0, then releases it so
        /// the UDP link can use that number.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Gathers up to count bytes over at most 20 reads, since one Read may return fewer. It
        /// returns only the bytes actually received, so a short result fails the comparison instead
        /// of being padded with zeros.
        /// </summary>
        static byte[] Receive(ICommsSerial link, int count)
        {
            var buffer = new byte[count];
            int got = 0;
            for (int tries = 0; tries < 20 && got < count; tries++)
                got += link.Read(buffer, got, count - got);
            return buffer.Take(got).ToArray();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CommUdp_CarriesDatagramsBothWays(bool encrypted)
        {
            // When encrypted, the bytes 1 to 32 form the key; an empty array gives the unencrypted
            // link.
            byte[] key = encrypted ? Enumerable.Range(1, 32).Select(i => (byte)i).ToArray() : new byte[0];
            int port = FreePort();
            var server = new CommUdp(key, port);
            server.Open();
            var client = new CommUdp(key) { DestIP = "127.0.0.1", DestPort = port.ToString() };
            client.Open();
            try
            {
                byte[] hello = { 0xFD, 1, 2, 3, 4, 5 };
                client.Write(hello, 0, hello.Length);
                Assert.Equal(hello, Receive(server, hello.Length));

                byte[] reply = { 9, 8, 7 };
                server.Write(reply, 0, reply.Length);
                Assert.Equal(reply, Receive(client, reply.Length));
            }
            finally
            {
                client.Close();
                server.Close();
            }
        }

        [Fact]
        public void CommUdp_DropsWhatAnotherKeyEncrypted()
        {
            int port = FreePort();
            // Sets a 200 ms ReadTimeout on the server's reads, since this datagram may yield
            // nothing readable.
            var server = new CommUdp(Enumerable.Repeat((byte)7, 32).ToArray(), port) { ReadTimeout = 200 };
            server.Open();
            var client = new CommUdp(Enumerable.Repeat((byte)8, 32).ToArray()) { DestIP = "127.0.0.1", DestPort = port.ToString() };
            client.Open();
            try
            {
                byte[] hello = Enumerable.Range(0, 40).Select(i => (byte)i).ToArray();
                client.Write(hello, 0, hello.Length);
                Thread.Sleep(100);
                byte[] got = Receive(server, hello.Length);
                // Passes both when nothing arrives and when different bytes arrive.
                Assert.NotEqual(hello, got);
            }
            finally
            {
                client.Close();
                server.Close();
            }
        }

        [Fact]
        public void CommUdp_RefusesAKeyThatIsNot32Bytes()
        {
            Assert.Throws<ArgumentException>(() => new CommUdp(new byte[16]));
        }
    }
}
