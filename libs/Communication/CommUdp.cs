using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace Communication
{
    /// <summary>
    /// A UDP link. As a client it sends to DestIP:DestPort and reads the replies on the same socket; as a
    /// server (the listening constructor) it answers whoever sent last.
    /// With a 32-byte key every datagram is AES-256-CBC with PKCS7 padding, the random 16-byte IV in front of
    /// the cipher text; a datagram that does not decrypt is dropped. With an empty key datagrams are plain.
    /// </summary>
    public class CommUdp : ICommsSerial
    {
        readonly byte[] _key;
        readonly int _listenPort;
        readonly List<byte> _received = new List<byte>();
        UdpClient _client;
        IPEndPoint _remote;

        public CommUdp(byte[] key)
        {
            if (key == null) key = new byte[0];
            if (key.Length != 0 && key.Length != 32)
                throw new ArgumentException("The AES key must be 32 bytes", nameof(key));
            _key = key;
        }

        /// <summary>A link that listens on a port of 127.0.0.1 and answers the last sender.</summary>
        public CommUdp(byte[] key, int listenPort) : this(key)
        {
            _listenPort = listenPort;
        }

        public string DestIP { get; set; }
        public string DestPort { get; set; }
        public bool IsOpen => _client != null;
        public bool DtrEnable { get; set; }
        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public int ReadTimeout { get; set; } = 500;

        public int BytesToRead
        {
            get
            {
                Receive();
                lock (_received) return _received.Count;
            }
        }

        public void Open()
        {
            if (_listenPort > 0)
            {
                _client = new UdpClient(new IPEndPoint(IPAddress.Loopback, _listenPort));
                return;
            }
            IPAddress address;
            if (!IPAddress.TryParse(DestIP, out address))
                address = Dns.GetHostAddresses(DestIP).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            _remote = new IPEndPoint(address, int.Parse(DestPort));
            _client = new UdpClient(0);
        }

        public void Close()
        {
            _client?.Close();
            _client = null;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            var client = _client;
            var remote = _remote;
            if (client == null) throw new InvalidOperationException("The link is not open");
            if (remote == null) return;
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            if (_key.Length > 0) data = Encrypt(data);
            client.Send(data, data.Length, remote);
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            Receive();
            lock (_received)
                if (_received.Count > 0) return Take(buffer, offset, count);
            var client = _client;
            if (client == null) return 0;
            if (client.Client.Poll(ReadTimeout * 1000, SelectMode.SelectRead))
                Receive();
            lock (_received) return Take(buffer, offset, count);
        }

        int Take(byte[] buffer, int offset, int count)
        {
            int n = Math.Min(count, _received.Count);
            _received.CopyTo(0, buffer, offset, n);
            _received.RemoveRange(0, n);
            return n;
        }

        /// <summary>Moves the waiting datagrams into the read buffer.</summary>
        void Receive()
        {
            var client = _client;
            try
            {
                while (client != null && client.Available > 0)
                {
                    IPEndPoint from = null;
                    byte[] data = client.Receive(ref from);
                    if (_key.Length > 0) data = Decrypt(data);
                    if (data == null) continue;
                    if (_listenPort > 0) _remote = from;
                    lock (_received) _received.AddRange(data);
                }
            }
            catch (ObjectDisposedException)
            {
                // Closed by another thread.
            }
            catch (SocketException)
            {
                // The other side is not listening (ICMP port unreachable): nothing to read.
            }
        }

        byte[] Encrypt(byte[] plain)
        {
            using (var aes = CreateAes())
            {
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    return aes.IV.Concat(cipher).ToArray();
                }
            }
        }

        /// <summary>The plain bytes, or null when the datagram was not encrypted with this key.</summary>
        byte[] Decrypt(byte[] data)
        {
            if (data.Length < 32 || data.Length % 16 != 0) return null;
            using (var aes = CreateAes())
            {
                aes.IV = data.Take(16).ToArray();
                try
                {
                    using (var decryptor = aes.CreateDecryptor())
                        return decryptor.TransformFinalBlock(data, 16, data.Length - 16);
                }
                catch (CryptographicException)
                {
                    return null;
                }
            }
        }

        Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.KeySize = 256;
            aes.Key = _key;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
