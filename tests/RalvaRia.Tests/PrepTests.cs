using System;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;
using LessonPreparationToolAddIn.View;
using RalvaRia.ObvoTor;
using RalvaRia.PelleMex.DSPLUserControl.Model;
using RalvaRia.PelleMex.DSPLWindow;
using Xunit;

namespace RalvaRia.Tests
{
    /// <summary>
    /// The course-package requests the lesson-preparation upload window (PPTUploadWindow) sends
    /// before it uploads the deck, run through the window's own GetCurrentTerm and GetResTypeID
    /// against stubs/PlatformServer on 127.0.0.1. The window is WPF: it is made without its
    /// constructor, its fields typed with the WPF look-alikes, and given the node the teacher picked.
    /// </summary>
    public class PrepTests
    {
        // StartUp (the upload thread): the term (/cfg/date), then GetResTypeID: the node's package,
        // created by the form POST when the lookup finds none, and the package's resource types,
        // where the courseware-package type gives the resource type id. A second upload to the
        // same node finds the package the first one created.
        [Fact]
        public void UploadRequestsCreateTheNodesPackageOnceAndFindItsResourceType()
        {
            var standIn = new StandInServer();
            string oldToken = UserInfo.s_token;
            try
            {
                UserInfo.s_token = StandInToken.Login(standIn.Port);
                UserInfo.s_person_id = "1001";
                UserInfo.s_identity_id = "3";
                UserInfo.s_person_name = "Teacher One";
                UserInfo.s_stage_id = "3";

                var window = (PPTUploadWindow)FormatterServices.GetUninitializedObject(typeof(PPTUploadWindow));
                var node = new TreeModel();
                typeof(TreeModel).GetProperty("TagObject").SetValue(node, new DsTreeNodeBK { Structure_id = "n1", Structure_name = "Unit 1" });
                window._lstcb = node;
                window._currentScheme = new Scheme { SchemeId = "s1", SchemeName = "S" };
                window._currentSubject = new Subject { SubjectId = "9" };
                window.lstSchemeProcess = new DsSchemeProcessModel();
                Field("_cur_select_volume_id").SetValue(window, "v1");
                MethodInfo term = typeof(PPTUploadWindow).GetMethod("GetCurrentTerm", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo resType = typeof(PPTUploadWindow).GetMethod("GetResTypeID", BindingFlags.NonPublic | BindingFlags.Instance);

                Assert.Equal(0, term.Invoke(window, null));
                Assert.Equal(DateTime.Now.Year + "-1", Field("strIssue").GetValue(window));

                var args = new object[] { "" };
                Assert.Equal(0, resType.Invoke(window, args));
                string package = (string)Field("strPackageID").GetValue(window);
                string find = SystemConfigInfo.s_server + "/preparation/structure/package?teacher_id=1001&scheme_id=s1&stage_id=3&structure_id=n1&volume_id=v1";
                string stored = RalvaRia.ObteRix.WebUtil.HttpWebRequestAPI(new RalvaRia.ServerInterface.HttpParamsModel { Method = "GET", Url = find });
                Assert.Equal((string)JObject.Parse(stored)["data"][0]["package_id"], package);
                Assert.Equal("1", Field("strResTypeID").GetValue(window));

                Field("strResTypeID").SetValue(window, "");
                Assert.Equal(0, resType.Invoke(window, args));
                Assert.Equal(package, Field("strPackageID").GetValue(window));
                Assert.Equal("1", Field("strResTypeID").GetValue(window));
            }
            finally
            {
                UserInfo.s_token = oldToken;
                standIn.Dispose();
            }
        }

        // The bridge to the lesson assistant and the add-in (DsUdpSend) sends each message to its
        // port on 127.0.0.1. A message whose send fails (its port left unset) is dropped, and the
        // next message still goes out.
        [Fact]
        public void AssistantBridgeSendsOnAfterASendFails()
        {
            using (var assistant = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                var bridge = new RalvaRia.PelleMex.DSPreLessonAssistant.DsUdpSend();
                bridge.SendMessage(new RalvaRia.PelleMex.DSPreLessonAssistant.DsUdpData.DSMSG { COMMAND = "openDisk", GUID = "g1", CUSTOM = "a" });
                bridge.SendMessage(new RalvaRia.PelleMex.DSPreLessonAssistant.DsUdpData.DSMSG { COMMAND = "openDisk", GUID = "g2", CUSTOM = "b",
                    TARGETPORT = ((System.Net.IPEndPoint)assistant.Client.LocalEndPoint).Port });
                assistant.Client.ReceiveTimeout = 5000;
                var from = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);

                Assert.Equal("openDisk$g2$b", System.Text.Encoding.UTF8.GetString(assistant.Receive(ref from)));
            }
        }

        static FieldInfo Field(string name)
        {
            return typeof(PPTUploadWindow).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }
    }
}
