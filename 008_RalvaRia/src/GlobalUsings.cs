// Names the code uses for types that are built elsewhere.
// DSUtil is another name the code gives this program's RalvaRia.ObteRix (InfoLog, WebUtil, StaticFunctionHelper).
global using DSUtil = RalvaRia.ObteRix;
// The download parameters are built once with the shared downloader (015 LorreLixDll, 007's copy).
global using DownParamModel = LessonPreparationToolAddIn.MultiThreadDownLoadFile.DownParamModel;
// Lesson-preparation models built from 007's files (linked in RalvaRia.csproj).
global using DsTreeNodeBK = LessonPreparationToolAddIn.View.DsTreeNodeBK;
global using DsVolumeSchemeModel = LessonPreparationToolAddIn.View.DsVolumeSchemeModel;
global using SectionListModel = LessonPreparationToolAddIn.View.SectionListModel;
global using BB_List = LessonPreparationToolAddIn.View.BB_List;
global using Scheme = LessonPreparationToolAddIn.View.Scheme;
global using Subject = LessonPreparationToolAddIn.View.Subject;
global using DsSchemeProcessModel = LessonPreparationToolAddIn.View.DsSchemeProcessModel;
global using DsTeachProcessModel = LessonPreparationToolAddIn.View.DsTeachProcessModel;
global using InsertResourceResult = LessonPreparationToolAddIn.View.InsertResourceResult;
// StaticVariableEnum.stw: the teaching overlay, under another name.
global using SyreMexWindow = RalvaRia.SyreMex.Windows.TeachingMainWindows;
// The shared downloader's namespace, under the short name several callers use (as in LorreLixDll).
global using MutThreadDownLoadFile = LorreLix.MutThreadDownLoadFile;
global using DownMsg = LorreLix.MutThreadDownLoadFile.DownMsg;
// DSIdealSchoolWindow and EvreDorSchoolWindow are one window; its DSIdealSchoolWindow*.cs pieces are
// built as parts of EvreDorSchoolWindow, and the code names it by both names.
global using DSIdealSchoolWindow = RalvaRia.EvreDorSchoolWindow;
// The class picker under another name (the code's SelectClassWindow).
global using SZSelectClassWindow = RalvaRia.SyreMex.Windows.SelectClassWindow;
// The main window under a third name (DownLoadWindow reads its web model).
global using QuareLiaWindow = RalvaRia.EvreDorSchoolWindow;
// More lesson-preparation models and the browser handlers built from 007's and 010's files (linked in RalvaRia.csproj).
global using VolumeList = LessonPreparationToolAddIn.View.VolumeList;
global using BB = LessonPreparationToolAddIn.View.BB;
global using DSSection = LessonPreparationToolAddIn.View.DSSection;
global using ResType = LessonPreparationToolAddIn.View.ResType;
global using SaveResType = LessonPreparationToolAddIn.View.SaveResType;
global using Structure = LessonPreparationToolAddIn.View.Structure;
global using SaveResourceResult = LessonPreparationToolAddIn.View.SaveResourceResult;
global using RequestHandler = ToolBrowser.Hander.RequestHandler;
global using MenuHandler = ToolBrowser.Hander.MenuHandler;
global using SubjectToolHandler = ToolBrowser.Hander.SubjectToolHandler;
// 010's handlers log through ObteRix.InfoLog; in this program that is RalvaRia.ObteRix.
global using ObteRix = RalvaRia.ObteRix;
// Names the code gives without their full namespace.
global using DSPLPPT = RalvaRia.PelleMex.DSPLPPT;
global using FileDownloader = LorreLix.MutThreadDownLoadFile.FileDownloader;
global using MainWindow = RalvaRia.SyreMex.Windows.TeachingMainWindows;
// 008 names its own HTTP parameter model; 014 (VelvaRix.Interfaces) has one of the same name.
global using HttpParamsModel = RalvaRia.ServerInterface.HttpParamsModel;
global using DSPreLessonAssistant = RalvaRia.PelleMex.DSPreLessonAssistant;
global using NetTools = RalvaRia.SyreMex.Tool.NetTools;
global using AnswerUtil = ZalviRen.AnswerControls.AnswerUtil;
