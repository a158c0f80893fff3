// Stand-in for the M2Mqtt library's MqttClient (uPLibrary.Networking.M2Mqtt); not the real
// library. Written from its callers: an MQTT 3.1.1 client over plain TCP that connects, subscribes,
// publishes (QoS 0, 1 and 2 hand-shakes), receives on a reader thread and reports through events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    public class MqttClient
    {
        public const int MQTT_BROKER_DEFAULT_PORT = 1883;
        const int KeepAliveSeconds = 60;
        const int TimeoutMs = 10000;

        readonly string m_host;
        readonly int m_port;
        TcpClient m_tcp;
        NetworkStream m_stream;
        readonly object m_writeLock = new object();
        Thread m_reader;
        Timer m_pingTimer;
        int m_nextId;
        int m_closed;
        // QoS 2 messages received (PUBREC sent, PUBREL not yet seen), so a resent one is not raised twice.
        readonly HashSet<ushort> m_inbound = new HashSet<ushort>();

        public event EventHandler ConnectionClosed;
        public event EventHandler<MqttMsgPublishEventArgs> MqttMsgPublishReceived;
        public event EventHandler<MqttMsgPublishedEventArgs> MqttMsgPublished;
        public event EventHandler<MqttMsgSubscribedEventArgs> MqttMsgSubscribed;
        public event EventHandler<MqttMsgUnsubscribedEventArgs> MqttMsgUnsubscribed;

        public MqttClient(string brokerHostName) : this(brokerHostName, MQTT_BROKER_DEFAULT_PORT)
        {
        }

        public MqttClient(string brokerHostName, int brokerPort)
        {
            m_host = brokerHostName;
            m_port = brokerPort;
        }

        /// <summary>
        /// Opens the TCP connection, sends CONNECT (clean session) and waits for CONNACK. Returns the
        /// broker's return code (0 = accepted); a refused connection closes the socket.
        /// </summary>
        public byte Connect(string clientId)
        {
            m_tcp = new TcpClient();
            m_tcp.Connect(m_host, m_port);
            m_stream = m_tcp.GetStream();
            m_stream.ReadTimeout = TimeoutMs;

            var body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);                  // protocol level 3.1.1
            body.WriteByte(0x02);               // clean session, no will, no user name
            body.WriteByte(KeepAliveSeconds >> 8);
            body.WriteByte(KeepAliveSeconds & 0xFF);
            WriteString(body, clientId);
            Send(0x10, body.ToArray());

            byte header;
            byte[] ack = ReadPacket(out header);
            if ((header >> 4) != 2 || ack.Length < 2)
                throw new IOException("MQTT broker sent no CONNACK");
            if (ack[1] != 0)
            {
                m_tcp.Close();
                return ack[1];
            }

            m_stream.ReadTimeout = Timeout.Infinite;
            m_pingTimer = new Timer(_ => { try { Send(0xC0, new byte[0]); } catch (Exception) { } },
                null, KeepAliveSeconds * 500, KeepAliveSeconds * 500);
            m_reader = new Thread(ReadLoop) { IsBackground = true, Name = "M2Mqtt reader" };
            m_reader.Start();
            return 0;
        }

        /// <summary>Sends SUBSCRIBE for the topics with their QoS; MqttMsgSubscribed follows the SUBACK.</summary>
        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            ushort id = NextId();
            var body = new MemoryStream();
            body.WriteByte((byte)(id >> 8));
            body.WriteByte((byte)id);
            for (int i = 0; i < topics.Length; i++)
            {
                WriteString(body, topics[i]);
                body.WriteByte(qosLevels[i]);
            }
            Send(0x82, body.ToArray());
            return id;
        }

        /// <summary>
        /// Sends PUBLISH. QoS 0 is reported as published at once; QoS 1 after PUBACK; QoS 2 after
        /// PUBREC/PUBREL/PUBCOMP. Throws when the connection is not open.
        /// </summary>
        public ushort Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            ushort id = qosLevel > 0 ? NextId() : (ushort)0;
            var body = new MemoryStream();
            WriteString(body, topic);
            if (qosLevel > 0)
            {
                body.WriteByte((byte)(id >> 8));
                body.WriteByte((byte)id);
            }
            body.Write(message, 0, message.Length);
            Send((byte)(0x30 | (qosLevel << 1) | (retain ? 1 : 0)), body.ToArray());
            if (qosLevel == 0)
                MqttMsgPublished?.Invoke(this, new MqttMsgPublishedEventArgs());
            return id;
        }

        /// <summary>Sends DISCONNECT and closes the connection.</summary>
        public void Disconnect()
        {
            try { Send(0xE0, new byte[0]); } catch (Exception) { }
            Close();
        }

        /// <summary>Closes the connection without a DISCONNECT packet.</summary>
        public void Close()
        {
            m_pingTimer?.Dispose();
            try { m_tcp?.Close(); } catch (Exception) { }
        }

        void ReadLoop()
        {
            try
            {
                while (true)
                {
                    byte header;
                    byte[] p = ReadPacket(out header);
                    ushort id = p.Length >= 2 ? (ushort)((p[0] << 8) | p[1]) : (ushort)0;
                    switch (header >> 4)
                    {
                        case 3: OnPublish(header, p); break;
                        case 4: MqttMsgPublished?.Invoke(this, new MqttMsgPublishedEventArgs()); break;        // PUBACK
                        case 5: Send(0x62, new[] { p[0], p[1] }); break;                                       // PUBREC -> PUBREL
                        case 6:                                                                                 // PUBREL -> PUBCOMP
                            lock (m_inbound) m_inbound.Remove(id);
                            Send(0x70, new[] { p[0], p[1] });
                            break;
                        case 7: MqttMsgPublished?.Invoke(this, new MqttMsgPublishedEventArgs()); break;        // PUBCOMP
                        case 9: MqttMsgSubscribed?.Invoke(this, new MqttMsgSubscribedEventArgs()); break;      // SUBACK
                        case 11: MqttMsgUnsubscribed?.Invoke(this, new MqttMsgUnsubscribedEventArgs()); break;
                    }
                }
            }
            catch (Exception)
            {
            }
            Close();
            if (Interlocked.Exchange(ref m_closed, 1) == 0)
                ConnectionClosed?.Invoke(this, EventArgs.Empty);
        }

        void OnPublish(byte header, byte[] p)
        {
            byte qos = (byte)((header >> 1) & 3);
            int topicLen = (p[0] << 8) | p[1];
            string topic = Encoding.UTF8.GetString(p, 2, topicLen);
            int pos = 2 + topicLen;
            ushort id = 0;
            if (qos > 0)
            {
                id = (ushort)((p[pos] << 8) | p[pos + 1]);
                pos += 2;
            }
            var message = new byte[p.Length - pos];
            Array.Copy(p, pos, message, 0, message.Length);

            bool raise = true;
            if (qos == 1)
                Send(0x40, new[] { (byte)(id >> 8), (byte)id });
            else if (qos == 2)
            {
                lock (m_inbound) raise = m_inbound.Add(id);
                Send(0x50, new[] { (byte)(id >> 8), (byte)id });
            }
            if (raise)
                MqttMsgPublishReceived?.Invoke(this, new MqttMsgPublishEventArgs(topic, message));
        }

        ushort NextId()
        {
            int id = Interlocked.Increment(ref m_nextId) & 0xFFFF;
            return id == 0 ? NextId() : (ushort)id;
        }

        void Send(byte header, byte[] body)
        {
            if (m_stream == null)
                throw new InvalidOperationException("MQTT client is not connected");
            var packet = new MemoryStream();
            packet.WriteByte(header);
            int len = body.Length;
            do
            {
                byte b = (byte)(len % 128);
                len /= 128;
                packet.WriteByte(len > 0 ? (byte)(b | 0x80) : b);
            } while (len > 0);
            packet.Write(body, 0, body.Length);
            lock (m_writeLock)
                m_stream.Write(packet.GetBuffer(), 0, (int)packet.Length);
        }

        byte[] ReadPacket(out byte header)
        {
            header = ReadByte();
            int len = 0, mul = 1;
            byte b;
            do
            {
                b = ReadByte();
                len += (b & 0x7F) * mul;
                mul *= 128;
            } while ((b & 0x80) != 0);
            var body = new byte[len];
            for (int read = 0; read < len;)
            {
                int n = m_stream.Read(body, read, len - read);
                if (n <= 0) throw new IOException("MQTT connection closed");
                read += n;
            }
            return body;
        }

        byte ReadByte()
        {
            int b = m_stream.ReadByte();
            if (b < 0) throw new IOException("MQTT connection closed");
            return (byte)b;
        }

        static void WriteString(Stream s, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            s.WriteByte((byte)(bytes.Length >> 8));
            s.WriteByte((byte)bytes.Length);
            s.Write(bytes, 0, bytes.Length);
        }
    }
}
