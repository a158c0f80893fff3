using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;
using RalvaRia.CalteLor.DsCommModel;
using RalvaRia.Enumeration;
using RalvaRia.ObvoTor;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.PelleMex.DSPLWindow;
using Xunit;

namespace RalvaRia.Tests
{
    /// <summary>
    /// The deck update window (PPTUploadAndUpdataWindow, 更新课件) after a login: DoUpload puts the deck
    /// to the object storage, and at 100% its ChangeProgressBar registers it with stubs/PlatformServer.
    /// The window is WPF: it is made without its constructor, its controls are the WPF look-alikes
    /// (the bar keeps its value, BeginInvoke runs at once).
    /// </summary>
    public class RegistrationTests
    {
        const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>The window's DoUpload of the deck as its upload thread calls it (no deck: only the
        /// uploader's report of fileId's key at 100%); true when the registration ended in NotifyUploadSucEvent.</summary>
        static bool Upload(JsUploadModel model, string deck, string fileId)
        {
            var window = (PPTUploadAndUpdataWindow)FormatterServices.GetUninitializedObject(typeof(PPTUploadAndUpdataWindow));
            var tab = (PPTUserControl)FormatterServices.GetUninitializedObject(typeof(PPTUserControl));
            tab.CurrentJsUploadModel = model;
            object bar = Activator.CreateInstance(Type.GetType("System.Windows.Controls.ProgressBar, PresentationFramework", true));
            bar.GetType().GetProperty("Maximum").SetValue(bar, 100.0);
            object name = Activator.CreateInstance(Type.GetType("System.Windows.Controls.TextBox, PresentationFramework", true));
            name.GetType().GetProperty("Text").SetValue(name, "Lesson 1.pptx");
            typeof(PPTUploadAndUpdataWindow).GetField("pptUserControl", Own).SetValue(window, tab);
            typeof(PPTUploadAndUpdataWindow).GetField("progressBarUpload", Own).SetValue(window, bar);
            typeof(PPTUploadAndUpdataWindow).GetField("tb1", Own).SetValue(window, name);
            typeof(PPTUploadAndUpdataWindow).GetField("sure_btn", Own).SetValue(window, Activator.CreateInstance(Type.GetType("System.Windows.Controls.Button, PresentationFramework", true)));
            bool registered = false;
            window.NotifyUploadSucEvent += () => registered = true;
            object[] args = { deck, fileId, ".pptx", "" };
            if (deck == null) window.ChangeProgressBar("/resource/" + fileId.Substring(0, 2) + "/" + fileId + ".pptx", 100);
            else Assert.True((bool)typeof(PPTUploadAndUpdataWindow).GetMethod("DoUpload", Own).Invoke(window, args), (string)args[3]);
            return registered;
        }

        // A new deck is inserted, placed under the id the insert answers and given its use type; an
        // edit updates the deck the platform holds under its resource id, and fails for an id the
        // platform does not hold; an insert naming a key never stored is refused.
        [Fact]
        public void DeckUpdateRegistersANewDeckAndUpdatesAnEditedOne()
        {
            var standIn = new StandInServer();
            string deck = Path.Combine(standIn.Storage, "deck.pptx");
            try
            {
                standIn.LogIn();
                byte[] bytes = Enumerable.Range(0, 90000).Select(i => (byte)(i * 11)).ToArray();
                File.WriteAllBytes(deck, bytes);
                var model = new JsUploadModel { Subject_id = "9", SchemeId = "s1", VolumeID = "v1", Structureid = "n1", Termid = "t1",
                    Coursepackageid = "p1", Resourcetypeid = "1", Suiteid = "u1", Gradeid = "3" };

                string fileId = Guid.NewGuid().ToString().ToUpper();
                Assert.True(Upload(model, deck, fileId));
                Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(standIn.Storage, SystemConfigInfo.s_bucket_name, "resource", fileId.Substring(0, 2), fileId + ".pptx")));

                // The deck the teacher opened from the platform, as the platform registered it.
                string held = RalvaRia.ObteRix.WebUtil.HttpWebRequestAPI(new RalvaRia.ServerInterface.HttpParamsModel { Method = "POST",
                    Url = SystemConfigInfo.s_server + "datooss/api/UploadResource/insertUploadResource", Content = "{\"resourcename\":\"QQ==\",\"extendname\":\"pptx\",\"filekey\":\"" + fileId + "\",\"myusername\":\"1001\"}" });
                model.BFromOpenOrEdit = true;
                model.Open_or_creat = PPTOpenOREdit.Edit;
                model.resource_id_int = (string)JObject.Parse(held)["resource_myinfo_id"];
                Assert.True(Upload(model, deck, Guid.NewGuid().ToString().ToUpper()));
                model.resource_id_int = "-1";
                Assert.False(Upload(model, deck, Guid.NewGuid().ToString().ToUpper()));
                model.BFromOpenOrEdit = false;
                Assert.False(Upload(model, null, Guid.NewGuid().ToString().ToUpper()));
            }
            finally
            {
                standIn.Dispose();
            }
        }
    }
}
