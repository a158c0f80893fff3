using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using uPLibrary.Networking.M2Mqtt;
using Xunit;

namespace ObviBex.Tests
{
    /// <summary>
    /// The hub as the main program starts it: DsUseParam, then MQTTThread.StartMQTTClient, which
    /// connects to the broker on 127.0.0.1 as "ObviBex". A second client plays the tablets.
    /// </summary>
    public class HubFixture : IDisposable
    {
        public readonly MqttClient Tablet = new MqttClient("127.0.0.1");
        readonly ConcurrentDictionary<string, BlockingCollection<JObject>> m_inbox = new ConcurrentDictionary<string, BlockingCollection<JObject>>();

        public HubFixture()
        {
            DsUseParam.m_staticuseparam = new DsUseParam("");
            DsUseParam.m_staticuseparam.m_classid = "301";
            // The main program's server check (008 OnUseParamStuLoginEvent) lets the class join.
            DsUseParam.m_staticuseparam.UseParamStuLoginEvent += () => true;
            DsUseParam.m_staticuseparam.m_mqttthread.StartMQTTClient();

            Tablet.MqttMsgPublishReceived += (s, e) =>
                Inbox(e.Topic).Add(JObject.Parse(Encoding.UTF8.GetString(e.Message)));
            Tablet.Connect("ObviBexTests-" + Guid.NewGuid().ToString("N"));
            Tablet.Subscribe(new[] { "whiteboard_gettopic" }, new byte[] { 2 });
            // The hub answers a whiteboard login (code 0) once its own subscriptions stand.
            for (int i = 0; i < 20; i++)
            {
                Publish("whiteboard_topic", new JObject { ["code"] = "0" });
                JObject ans;
                if (Inbox("whiteboard_gettopic").TryTake(out ans, 500)) return;
            }
            throw new TimeoutException("ObviBex did not answer through the broker on 127.0.0.1:1883");
        }

        public BlockingCollection<JObject> Inbox(string topic)
        {
            return m_inbox.GetOrAdd(topic, _ => new BlockingCollection<JObject>());
        }

        public void Listen(string topic)
        {
            Tablet.Subscribe(new[] { topic }, new byte[] { 2 });
            System.Threading.Thread.Sleep(300);
        }

        public void Publish(string topic, JObject msg)
        {
            Tablet.Publish(topic, Encoding.UTF8.GetBytes(msg.ToString()), 2, false);
        }

        public JObject Next(string topic)
        {
            JObject msg;
            Assert.True(Inbox(topic).TryTake(out msg, 10000), "no answer on topic " + topic);
            return msg;
        }

        public void Dispose()
        {
            DsUseParam.m_staticuseparam.m_mqttthread.m_flag = false;
            DsUseParam.m_staticuseparam.m_mqttthread.m_mqttclient.Disconnect();
            Tablet.Disconnect();
        }
    }

    public class MQTTThreadTests : IClassFixture<HubFixture>
    {
        readonly HubFixture m_hub;

        public MQTTThreadTests(HubFixture hub)
        {
            m_hub = hub;
        }

        static JObject StudentLogin(string user)
        {
            return new JObject
            {
                ["code"] = "0", ["user"] = user, ["id"] = "client-" + user, ["dsideal"] = "", ["status"] = "1",
                ["pwd"] = "", ["person_id"] = "7001", ["person_name"] = "Student One", ["identify_id"] = "6",
                ["new_push"] = "1", ["class_id"] = "301", ["core"] = "1", ["ver"] = "4.2.0", ["ip"] = "127.0.0.1",
                ["push"] = "1", ["scrname"] = "screen.apk", ["scrver"] = "1.0.0"
            };
        }

        [Fact]
        public void StudentLoginIsRecordedAndAnsweredOnTheUsersTopic()
        {
            m_hub.Listen("stu1001");
            m_hub.Publish("server_topic", StudentLogin("stu1001"));

            JObject ans = m_hub.Next("stu1001");
            Assert.Equal("0", (string)ans["code"]);
            Assert.Equal("1", (string)ans["res"]);
            Assert.Equal("7001", (string)ans["personid"]);
            Assert.Equal("client-stu1001", (string)ans["id"]);
            Assert.Contains(DsUseParam.m_staticuseparam.m_stuarr, s => (string)s["user"] == "stu1001" && (string)s["ip"] == "127.0.0.1");
        }

        [Fact]
        public void LoginWithoutPersonIdIsRefusedWithCode99()
        {
            m_hub.Listen("stu1002");
            JObject login = StudentLogin("stu1002");
            login.Remove("person_id");
            m_hub.Publish("server_topic", login);

            Assert.Equal("99", (string)m_hub.Next("stu1002")["code"]);
            Assert.DoesNotContain(DsUseParam.m_staticuseparam.m_stuarr, s => (string)s["user"] == "stu1002");
        }
    }

    public class StaticToolTests
    {
        [Fact]
        public void WriteAndSaveTxtReportsWhetherTheTextWasSaved()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ObviBex.Tests." + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(dir, "note.txt");
            // The folder does not exist yet, so nothing can be written.
            Assert.False(StaticTool.WriteAndSaveTxt(file, "hello"));
            Directory.CreateDirectory(dir);
            try
            {
                Assert.True(StaticTool.WriteAndSaveTxt(file, "hello"));
                Assert.Equal("hello", File.ReadAllText(file));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
