using System;
using System.Diagnostics;
using System.Net.Sockets;
using LessonPreparationToolAddIn.Constant;
using LessonPreparationToolAddIn.Control.Delegate;
using LessonPreparationToolAddIn.Enumeration;
using LessonPreparationToolAddIn.Model;
using LessonPreparationToolAddIn.Model.Login;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.UDPHandler;
using LessonPreparationToolAddIn.UDPHandler.UdpAnalysis;
using LessonPreparationToolAddIn.UDPHandler.UDPProtocol;
using LessonPreparationToolAddIn.View.Login;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools.Ribbon;

namespace LessonPreparationToolAddIn
{
    /// <summary>
    /// The add-in's start (what the host's Startup runs): configuration, the UDP channel and its
    /// command dispatcher, the host's slide-show and selection events, and the ribbon tab.
    /// </summary>
    public partial class ThisAddIn
    {
        /// <summary>The host: PowerPoint's Application (set by the generated Initialize).</summary>
        internal Microsoft.Office.Interop.PowerPoint.Application Application;

        /// <summary>The add-in's ribbon tab and its login split button (avatar and name).</summary>
        public static RibbonTab tab;
        public static RibbonSplitButton login_sb_temp;
        /// <summary>The tool browser process (CefDSWeb.exe) the add-in started.</summary>
        internal static Process cef_process;

        private bool edit_flag;
        private Shape sp_dws;
        private ShapeRange psp_dws;
        internal PPTORWPS app_ppt_wps = PPTORWPS.PPT;
        private IViewWindow iviewwindow;
        private RibbonControl lastBtn;
        private DelegateFactory del_event;
        private SSODemo sso_login_win;
        private LoginWin login_win;
        private System.Timers.Timer initial_t;
        private TimerParameterForCRM param_t = new TimerParameterForCRM();
        private bool bInBegin;
        private UdpClient uc;
        private object utilities;

        /// <summary>Created by the host with its factory and services (the constructor VSTO generates).</summary>
        public ThisAddIn(Microsoft.Office.Tools.Factory factory, IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            Globals.Factory = factory;
        }

        /// <summary>A side panel the add-in may show; none is opened in this version.</summary>
        internal interface IViewWindow
        {
            void ChangeVisible(bool visible);
        }

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            StaticParam.s_Verion = Application.Version;
            WebUtil.GetRegedit();
            WebUtil.GetLocalConfig();
            del_event = new DelegateFactory { impHandle = InitialLoginDelegate };
            DsUdpData.MessagePoster.MessageHandler += MessagePoster_MessageHandler;
            PreLessonAssistantHandler.InitUdp();
            Application.SlideShowBegin += Application_SlideShowBegin;
            Application.SlideShowNextSlide += Application_SlideShowNextSlide;
            Application.SlideShowEnd += Application_SlideShowEnd;
            Application.WindowSelectionChange += Application_WindowSelectionChange;
            CreateRibbon();
            CheckThirdLogin();
        }

        /// <summary>
        /// Builds the tab: the login and teaching group (shown at start), the tools group and the
        /// courseware group. Each control carries a ButtonModel whose Id and Name are its
        /// EvreDorCustom id; the groups carry a GroupModel with their visibility at start.
        /// </summary>
        private void CreateRibbon()
        {
            RibbonFactory factory = Globals.Factory.GetRibbonFactory();
            tab = factory.CreateRibbonTab();
            tab.Name = "LessonPreparationTab";
            tab.Label = "课前教学助手";

            RibbonGroup teach = AddGroup(factory, "授课", true);
            login_sb_temp = factory.CreateRibbonSplitButton();
            ButtonModel login = NewButtonModel(EvreDorCustom.DSLi, "登录");
            login_sb_temp.Tag = login;
            login_sb_temp.Label = login.Label + EvreDorCustom.LOGIN_NAME1;
            login_sb_temp.Click += RibbonControlButton_Click;
            RibbonButton login_item = factory.CreateRibbonButton();
            login_item.Tag = login;
            login_item.Label = EvreDorCustom.LOGIN_DATA;
            login_item.Click += RibbonControlButton_Click;
            login_sb_temp.Items.Add(login_item);
            teach.Items.Add(login_sb_temp);
            AddButton(factory, teach, EvreDorCustom.DSHQ, "授课", true);
            AddButton(factory, teach, EvreDorCustom.KAISHI, "开始上课", true);
            RibbonButton tool_btn = factory.CreateRibbonButton();
            tool_btn.Tag = NewButtonModel("", "打开工具");
            tool_btn.Label = "打开工具";
            tool_btn.Click += Rb_btn_temp_Click;
            teach.Items.Add(tool_btn);

            RibbonGroup tools = AddGroup(factory, "教学工具", false);
            AddButton(factory, tools, EvreDorCustom.DSSHOW, "实操", false);
            AddButton(factory, tools, EvreDorCustom.DSBD, "脑图", false);
            AddButton(factory, tools, EvreDorCustom.DSBAN, "电子白板", false);
            AddButton(factory, tools, EvreDorCustom.XKHD, "学科活动", false);

            RibbonGroup courseware = AddGroup(factory, "课件", false);
            AddButton(factory, courseware, EvreDorCustom.UPLOADOW, "更新资源", false);
        }

        private RibbonGroup AddGroup(RibbonFactory factory, string label, bool visible)
        {
            RibbonGroup group = factory.CreateRibbonGroup();
            group.Label = label;
            group.Tag = new GroupModel(label, visible);
            group.Visible = visible;
            tab.Groups.Add(group);
            return group;
        }

        private void AddButton(RibbonFactory factory, RibbonGroup group, string id, string label, bool visible)
        {
            RibbonToggleButton button = factory.CreateRibbonToggleButton();
            ButtonModel bm = NewButtonModel(id, label);
            button.Tag = bm;
            button.Label = label;
            button.Image = bm.B_image;
            button.Visible = visible;
            button.Click += RibbonControlButton_Click;
            group.Items.Add(button);
        }

        private static ButtonModel NewButtonModel(string id, string label)
        {
            return new ButtonModel { Id = id, Name = id, Label = label, Module_id = id };
        }

        /// <summary>Starts a show of the slides start..end (1-based) of the presentation.</summary>
        private void ShowCurrentPPT(int start, int end, Presentation pres)
        {
            SlideShowWindow wn = pres.SlideShowSettings.Run();
            if (start > 1 && start <= end)
                wn.View.GotoSlide(start, Microsoft.Office.Core.MsoTriState.msoTrue);
        }

        /// <summary>Commands other programs send to the add-in (UDP 38321, COMMAND$GUID$CUSTOM).</summary>
        internal static class AddInCommand
        {
            /// <summary>The platform's page buttons (CUSTOM empty).</summary>
            public const string PreviousSlide = "1004";
            public const string NextSlide = "1005";
            /// <summary>CUSTOM: the 1-based slide number.</summary>
            public const string LocationSlide = "LocationSlide";
            /// <summary>CUSTOM: 1 = show from the first slide, 0 = from the selected slide.</summary>
            public const string ShowPpt = "ShowPptFromTeaching";
            /// <summary>CUSTOM: the platform's login JSON (LoginModel), handed over after it logged in.</summary>
            public const string LoginMessage = "returnLoginMessage";
            /// <summary>CUSTOM: LoginModelWithID, whose login_data is that login JSON.</summary>
            public const string SendToOffice = "sendToOffice";
            /// <summary>The tool browser's reports of what its pages chose (CUSTOM: its JSON, read by ImpleInsertResourceControl).</summary>
            public const string InsertResource = "InsertResource";
            public const string InsertHtmlTool = "InsertHtmlTool";
            public const string ExternalInsertHtmlTool = "ExternalInsertHtmlTool";
            public const string AddSubjectTool = "MSG_ADD_SUBJECTMUTIABLE_TOOL";
            public const string InsertQuestion = "-6";
            public const string MaterialImage = "SOURCEMATERIALCOMPLETIONRESULTSIMAGE";
            public const string MaterialPpt = "SOURCEMATERIALCOMPLETIONRESULTSPPT";
            public const string DownResult = "dsapp.downresult";
            public const string InsertSZResource = "InsertSZResource";
            public const string TeachTool = "TeachTool";
            public const string TeachToolModel = "TeachToolModel";
        }

        /// <summary>
        /// Handles a command received on 38321. A non-empty CUSTOM is base64(gzip(base64(text)))
        /// as every sender of this protocol writes it.
        /// </summary>
        private void MessagePoster_MessageHandler(DsUdpData.DSMSG msg)
        {
            try
            {
                string custom = string.IsNullOrEmpty(msg.CUSTOM) ? "" : StaticFunctionHelper.Base64ToStr(StaticFunctionHelper.GZipDecompressString(msg.CUSTOM));
                switch (msg.COMMAND)
                {
                    case AddInCommand.NextSlide:
                        NextSlide();
                        break;
                    case AddInCommand.PreviousSlide:
                        PreviousSlide();
                        break;
                    case AddInCommand.LocationSlide:
                        LocationSlide(int.Parse(custom));
                        break;
                    case AddInCommand.ShowPpt:
                        ShowPptFromTeaching(int.Parse(custom), Application.ActivePresentation.FullName);
                        break;
                    case AddInCommand.LoginMessage:
                    case AddInCommand.SendToOffice:
                        if (msg.COMMAND == AddInCommand.SendToOffice)
                            custom = ((LoginModelWithID)StaticFunctionHelper.Serializerjson(custom, typeof(LoginModelWithID))).login_data;
                        LoginFromSignare lfs = new LoginFromSignare();
                        lfs.AnalysisLoginJson(custom);
                        if (SystemConfigInfo.m_bLoginSuccess && lfs.s_login_model != null)
                            InitialUiFromCRM(lfs.s_login_model.Crm_info.Result_info.Product_list);
                        break;
                    case AddInCommand.InsertResource:
                        new ImpleInsertResourceControl().AnalysisMaterial(custom, "Resource", "File", "Path", "ResType", "Title");
                        break;
                    case AddInCommand.MaterialImage:
                    case AddInCommand.MaterialPpt:
                        new ImpleInsertResourceControl().AnalysisMaterial(custom, "allfiles", "file", "fileid", "filetype", "filename");
                        break;
                    case AddInCommand.DownResult:
                        new ImpleInsertResourceControl().AnalysisMaterial(custom, "result", "path", "folderpath", "restype", "title");
                        break;
                    case AddInCommand.InsertHtmlTool:
                    case AddInCommand.ExternalInsertHtmlTool:
                        new ImpleInsertResourceControl().AnalysisHtmlTool(custom);
                        break;
                    case AddInCommand.AddSubjectTool:
                        new ImpleInsertResourceControl().AnalysisSubjectTool(custom);
                        break;
                    case AddInCommand.InsertQuestion:
                        new ImpleInsertResourceControl().AnalysisQuestion(custom);
                        break;
                    case AddInCommand.InsertSZResource:
                        new ImpleInsertResourceControl().SZAnalysis(custom);
                        break;
                    case AddInCommand.TeachTool:
                        new ImpleInsertResourceControl().AnalysisTeachTool(custom);
                        break;
                    case AddInCommand.TeachToolModel:
                        new ImpleInsertResourceControl().AnalysisTeachToolModel((LoginModelWithID)StaticFunctionHelper.Serializerjson(custom, typeof(LoginModelWithID)));
                        break;
                    default:
                        InfoLog.write("未处理的UDP命令：" + msg.COMMAND, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("UDP命令处理出错：" + msg.COMMAND + " " + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }
    }

    /// <summary>The add-in's globals (VSTO generates this class): the add-in and the host's factory.</summary>
    internal sealed partial class Globals
    {
        private Globals()
        {
        }

        internal static ThisAddIn ThisAddIn { get; set; }

        internal static Microsoft.Office.Tools.Factory Factory { get; set; }
    }
}
