using System.Windows;

namespace RalvaRia.SyreMex.Windows
{
	/// <summary>
	/// The named elements of TeachingMainWindows.xaml and InitializeComponent; IComponentConnector.Connect
	/// (TeachingMainWindows.Connect.cs) sets the elements and their handlers by connection id.
	/// </summary>
	public partial class TeachingMainWindows
	{
		internal RalvaRia.SyreMex.Windows.TeachingMainWindows TeachMain;
		internal System.Windows.Controls.Grid m_backgroundgrid;
		internal System.Windows.Controls.InkCanvas m_inkcanvas;
		internal RalvaRia.SyreMex.Windows.UserControls.UCTime uctime;
		internal System.Windows.Controls.Grid m_ToolBar;
		internal System.Windows.Controls.StackPanel m_left_bottomBar;
		internal System.Windows.Controls.Button Btn_Menu;
		internal System.Windows.Controls.Primitives.Popup popup_menu;
		internal System.Windows.Controls.Button btn_localsource;
		internal System.Windows.Controls.Button m_CoursePackageBtn;
		internal System.Windows.Shapes.Path Path;
		internal System.Windows.Shapes.Path Path_0;
		internal System.Windows.Shapes.Path Path_1;
		internal System.Windows.Shapes.Path Path_2;
		internal System.Windows.Shapes.Path Path_3;
		internal System.Windows.Shapes.Path Path_4;
		internal System.Windows.Controls.Button m_CoursePackageBtn1;
		internal System.Windows.Shapes.Path Path_5;
		internal System.Windows.Controls.Button m_CoursePackageBtn2;
		internal System.Windows.Shapes.Path Path_11;
		internal System.Windows.Shapes.Path Path_12;
		internal System.Windows.Controls.Button m_OnlineStuBtn;
		internal System.Windows.Shapes.Path Path_tablebtn1;
		internal System.Windows.Shapes.Path Path_tablebtn2;
		internal System.Windows.Controls.TextBlock m_onlinestu;
		internal System.Windows.Controls.StackPanel m_center_bottomBar;
		internal System.Windows.Controls.Button m_ArrowBtn;
		internal System.Windows.Shapes.Path Path_tablebtn7;
		internal System.Windows.Controls.Button m_PaintBrushBtn;
		internal System.Windows.Shapes.Path Path_tablebtn8;
		internal System.Windows.Controls.Button m_RubberBtn;
		internal System.Windows.Shapes.Path Path_tablebtn12;
		internal System.Windows.Controls.Button m_InteractionBtn;
		internal System.Windows.Shapes.Path Path_tablebtn13;
		internal System.Windows.Shapes.Path Path_tablebtn14;
		internal System.Windows.Shapes.Polygon Path_tablebtn15;
		internal System.Windows.Controls.Button m_SubjectToolGridBtn;
		internal System.Windows.Shapes.Path Path_tablebtn16;
		internal System.Windows.Shapes.Ellipse Path_tablebtn17;
		internal System.Windows.Shapes.Ellipse Path_tablebtn18;
		internal System.Windows.Shapes.Ellipse Path_tablebtn19;
		internal System.Windows.Controls.StackPanel m_right_bottomBar;
		internal System.Windows.Controls.TextBlock m_RecordingScreenTextBlock;
		internal System.Windows.Controls.Border Bor_ExitCoursware;
		internal System.Windows.Controls.Button m_exitcourseware;
		internal System.Windows.Controls.Button m_ReturnDesktopBtn;
		internal System.Windows.Controls.Border m_LeftTurnPageBorder;
		internal System.Windows.Controls.Border m_LeftTurnPage;
		internal System.Windows.Controls.Button m_TopPagingBtn;
		internal System.Windows.Shapes.Path Path_tablebt;
		internal System.Windows.Controls.TextBlock m_currentpage;
		internal System.Windows.Controls.TextBlock m_totalpage;
		internal System.Windows.Controls.Button m_BottomPagingBtn;
		internal System.Windows.Shapes.Path Path_tableb;
		internal System.Windows.Controls.Border m_RightTurnPageBorder;
		internal System.Windows.Controls.Border m_RightTurnPage;
		internal System.Windows.Controls.Button m_TopPagingBtn1;
		internal System.Windows.Shapes.Path Path_tablebt1;
		internal System.Windows.Controls.TextBlock m_currentpage1;
		internal System.Windows.Controls.TextBlock m_totalpage1;
		internal System.Windows.Controls.Button m_BottomPagingBtn1;
		internal System.Windows.Shapes.Path Path_tableb1;
		internal System.Windows.Controls.Grid m_MInToolGrid;
		internal System.Windows.Controls.Button m_LeftMinToolBtn;
		internal System.Windows.Controls.Button m_RightMinToolBtn;
		internal System.Windows.Controls.StackPanel m_MinToolStackPanel;
		internal System.Windows.Controls.Primitives.Popup popup_interaction;
		internal System.Windows.Controls.Grid m_InteractionContainer;
		internal System.Windows.Controls.Grid m_InteractionGrig;
		internal System.Windows.Controls.StackPanel m_InteractionGrid;
		internal System.Windows.Controls.Button m_PushScreenBtn;
		internal System.Windows.Controls.TextBlock m_PushScreenTextBlock;
		internal System.Windows.Controls.Button m_ListenCarefulltBtn;
		internal System.Windows.Controls.TextBlock m_ListenCareFullTextBlock;
		internal System.Windows.Controls.Button m_QuestionBtn;
		internal System.Windows.Controls.Button m_SelectQuestionBtn;
		internal System.Windows.Controls.Button m_VoteBtn;
		internal System.Windows.Controls.Button m_SharePicBtn;
		internal System.Windows.Controls.Button m_CollectPicBtn;
		internal System.Windows.Controls.StackPanel m_CommonInteractionGrid;
		internal System.Windows.Controls.Button m_RandomSelectionBtn;
		internal System.Windows.Controls.Button m_GroupScoreBtn;
		internal System.Windows.Controls.Button m_HandBoardBtn;
		internal System.Windows.Controls.Button m_TimerBtn;
		internal System.Windows.Controls.Button m_ScreenShotBtn;
		internal System.Windows.Controls.Button m_SpotlightBtn;
		internal System.Windows.Controls.Button m_MagnifierBtn;
		internal System.Windows.Controls.Grid m_SecondMainGrid;
		internal System.Windows.Controls.DockPanel m_MinMainGrid;
		internal System.Windows.Controls.Grid m_MaxMinGrid;
		internal System.Windows.Controls.Button m_MinMaxBtn;
		internal System.Windows.Controls.Canvas m_MinCanvas;
		internal System.Windows.Shapes.Rectangle Rectangle;
		internal System.Windows.Shapes.Rectangle Rectangle_0;
		internal System.Windows.Shapes.Rectangle Rectangle_1;
		internal System.Windows.Shapes.Rectangle Rectangle_2;
		internal System.Windows.Shapes.Rectangle Rectangle_3;
		internal System.Windows.Shapes.Rectangle Rectangle_4;
		internal System.Windows.Shapes.Rectangle Rectangle_5;
		internal System.Windows.Shapes.Rectangle Rectangle_6;
		internal System.Windows.Shapes.Rectangle Rectangle_7;
		internal System.Windows.Shapes.Rectangle Rectangle_8;
		internal System.Windows.Shapes.Rectangle Rectangle_9;
		internal System.Windows.Shapes.Rectangle Rectangle_10;
		internal System.Windows.Shapes.Rectangle Rectangle_11;
		internal System.Windows.Shapes.Rectangle Rectangle_12;
		internal System.Windows.Shapes.Rectangle Rectangle_13;
		internal System.Windows.Shapes.Rectangle Rectangle_14;
		internal System.Windows.Shapes.Rectangle Rectangle_15;
		internal System.Windows.Shapes.Rectangle Rectangle_16;
		internal System.Windows.Shapes.Rectangle Rectangle_17;
		internal System.Windows.Shapes.Rectangle Rectangle_18;
		internal System.Windows.Shapes.Rectangle Rectangle_19;
		internal System.Windows.Shapes.Rectangle Rectangle_20;
		internal System.Windows.Shapes.Rectangle Rectangle_21;
		internal System.Windows.Shapes.Rectangle Rectangle_22;
		internal System.Windows.Shapes.Rectangle Rectangle_23;
		internal System.Windows.Shapes.Rectangle Rectangle_24;
		internal System.Windows.Shapes.Rectangle Rectangle_25;
		internal System.Windows.Shapes.Rectangle Rectangle_26;
		internal System.Windows.Shapes.Rectangle Rectangle_27;
		internal System.Windows.Shapes.Rectangle Rectangle_28;
		internal System.Windows.Shapes.Rectangle Rectangle_29;
		internal System.Windows.Shapes.Rectangle Rectangle_30;
		internal System.Windows.Shapes.Rectangle Rectangle_31;
		internal System.Windows.Shapes.Rectangle Rectangle_32;
		internal System.Windows.Shapes.Rectangle Rectangle_33;
		internal System.Windows.Shapes.Rectangle Rectangle_34;
		internal System.Windows.Shapes.Rectangle Rectangle_35;
		internal System.Windows.Shapes.Rectangle Rectangle_36;
		internal System.Windows.Shapes.Rectangle Rectangle_37;
		internal System.Windows.Shapes.Path Path_38;
		internal System.Windows.Controls.WrapPanel sp_Button;
		internal System.Windows.Controls.Grid m_SecondMainGridRight;
		internal System.Windows.Controls.StackPanel sp_rootRight;
		internal System.Windows.Controls.DockPanel dp_rootRight;
		internal System.Windows.Controls.Button m_OnlineStuBtntable;
		internal System.Windows.Shapes.Path Path_tablebtn1table;
		internal System.Windows.Shapes.Path Path_tablebtn2table;
		internal System.Windows.Controls.TextBlock m_onlinestutable;
		internal System.Windows.Controls.Border border1;
		internal System.Windows.Controls.Button m_MinArrowBtn;
		internal System.Windows.Shapes.Path Path_tablebtn20;
		internal System.Windows.Controls.Button m_MinPaintBrushBtn;
		internal System.Windows.Shapes.Path Path_tablebtn24;
		internal System.Windows.Controls.Button m_MinRubberBtn;
		internal System.Windows.Shapes.Path Path_tablebtn25;
		internal System.Windows.Controls.Button m_minSubjectToolGridBtn;
		internal System.Windows.Shapes.Path Path_mintablebtn16;
		internal System.Windows.Shapes.Ellipse Path_mintablebtn17;
		internal System.Windows.Shapes.Ellipse Path_mintablebtn18;
		internal System.Windows.Shapes.Ellipse Path_mintablebtn19;
		internal System.Windows.Controls.Button m_MinInteractionBtn;
		internal System.Windows.Shapes.Path Path_tablebtn21;
		internal System.Windows.Shapes.Path Path_tablebtn22;
		internal System.Windows.Shapes.Polygon Path_tablebtn23;
		internal System.Windows.Controls.TextBlock m_RecordingScreenTextBlockTable;
		internal System.Windows.Controls.Button m_ReturnPPTBtn;
		internal System.Windows.Controls.Button m_MinClessOverBtn;
		internal System.Windows.Controls.TextBlock m_ClassTypeLabeltable;
		internal System.Windows.Controls.Grid m_SecondMainGridLift;
		internal System.Windows.Controls.StackPanel sp_rootLift;
		internal System.Windows.Controls.DockPanel dp_rootLift;
		internal System.Windows.Controls.Grid m_SecondMainGridTop;
		internal System.Windows.Controls.StackPanel sp_rootTop;
		internal System.Windows.Controls.DockPanel dp_rootTop;
		internal System.Windows.Controls.Grid m_SecondMainGridBottom;
		internal System.Windows.Controls.StackPanel sp_rootBottom;
		internal System.Windows.Controls.DockPanel dp_rootBottom;
		internal System.Windows.Controls.Primitives.Popup pop_PenOrEraser;
		internal RalvaRia.SyreMex.Windows.UserControls.PenChildern m_penchildrenUI;
		internal RalvaRia.SyreMex.Windows.UserControls.EraserChildren m_eraserchildrenUI;
		internal System.Windows.Controls.Button m_hideBtn;
		internal System.Windows.Controls.Button m_hideBtn1;
		internal System.Windows.Controls.Button m_showBtn;
		internal System.Windows.Controls.Button m_showBtn1;
		internal System.Windows.Controls.Primitives.Popup popup_scrollviewer;
		internal System.Windows.Controls.ScrollViewer mScrollViewer;
		internal System.Windows.Controls.StackPanel m_imagecontrolcontainer;

		// The test-loading panel has connection id 200, which Connect does not handle; it is taken by name.
		internal RalvaRia.SyreMex.Windows.UserControls.TopDownloadClassTestWait m_topdownloadclasstestwiat;

		private bool _contentLoaded;

		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			System.Uri resourceLocater = new System.Uri("/RalvaRia;component/syremex/windows/teachingmainwindows.xaml", System.UriKind.Relative);
			Application.LoadComponent(this, resourceLocater);
			this.m_topdownloadclasstestwiat = (RalvaRia.SyreMex.Windows.UserControls.TopDownloadClassTestWait)this.FindName("m_topdownloadclasstestwiat");
		}
	}
}
