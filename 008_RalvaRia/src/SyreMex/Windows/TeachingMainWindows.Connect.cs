using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using RalvaRia.SyreMex.Tool;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.WindowsAPI;
using System.Drawing.Imaging;
using log4net;
using RalvaRia.WindowsAPI;
using MahApps.Metro.Controls;
using NewScreenTool;
using System.Windows.Shapes;
using RalvaRia.SyreMex.Windows;

namespace RalvaRia.SyreMex.Windows
{
	/// <summary>
	/// TeachingMainWindows.xaml 的交互逻辑
	/// </summary>
	public partial class TeachingMainWindows : Window, IDisposable, IComponentConnector
	{
		/// <summary>
		/// InitializeComponent
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
				case 1:
					this.TeachMain = ((RalvaRia.SyreMex.Windows.TeachingMainWindows)(target));
					this.TeachMain.Closed += new System.EventHandler(this.Window_Closed);
					this.TeachMain.Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
					this.TeachMain.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.Window_PreviewKeyDown);
					this.TeachMain.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.Window_PreviewKeyUp);
					this.TeachMain.ContentRendered += new System.EventHandler(this.OnContentRendered_Window);
					this.TeachMain.Closing += new System.ComponentModel.CancelEventHandler(this.OnWindowClosing);
					return;
				case 2:
					this.m_backgroundgrid = ((System.Windows.Controls.Grid)(target));
					return;
				case 3:
					this.m_inkcanvas = ((System.Windows.Controls.InkCanvas)(target));
					
					this.m_inkcanvas.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseDown_inkcanvas);
					return;
				case 4:
					this.uctime = ((RalvaRia.SyreMex.Windows.UserControls.UCTime)(target));
					return;
				case 5:
					this.m_ToolBar = ((System.Windows.Controls.Grid)(target));
					
					this.m_ToolBar.MouseEnter += new System.Windows.Input.MouseEventHandler(this.M_BtnGroup_MouseEnter);
					
					this.m_ToolBar.MouseLeave += new System.Windows.Input.MouseEventHandler(this.M_BtnGroup_MouseLeave);
					return;
				case 6:
					this.m_left_bottomBar = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 7:
					this.Btn_Menu = ((System.Windows.Controls.Button)(target));
					
					this.Btn_Menu.Click += new System.Windows.RoutedEventHandler(this.OnClick_m_UserBtn);
					return;
				case 8:
					this.popup_menu = ((System.Windows.Controls.Primitives.Popup)(target));
					return;
				case 9:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnClickClassInfo);
					return;
				case 10:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.m_ClassStatisticalBtn_Click);
					return;
				case 11:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.m_ClassExportBtn_Click);
					return;
				case 12:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.m_PersonFileBtn_Click);
					return;
				case 13:
					this.btn_localsource = ((System.Windows.Controls.Button)(target));
					
					this.btn_localsource.Click += new System.Windows.RoutedEventHandler(this.btn_localsource_Click);
					return;
				case 14:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnClick_QR);
					return;
				case 15:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnClickChangeBackGround);
					return;
				case 16:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnClick_Exit);
					return;
				case 17:
					this.m_CoursePackageBtn = ((System.Windows.Controls.Button)(target));
					return;
				case 18:
					this.Path = ((System.Windows.Shapes.Path)(target));
					return;
				case 19:
					this.Path_0 = ((System.Windows.Shapes.Path)(target));
					return;
				case 20:
					this.Path_1 = ((System.Windows.Shapes.Path)(target));
					return;
				case 21:
					this.Path_2 = ((System.Windows.Shapes.Path)(target));
					return;
				case 22:
					this.Path_3 = ((System.Windows.Shapes.Path)(target));
					return;
				case 23:
					this.Path_4 = ((System.Windows.Shapes.Path)(target));
					return;
				case 24:
					this.m_CoursePackageBtn1 = ((System.Windows.Controls.Button)(target));
					return;
				case 25:
					this.Path_5 = ((System.Windows.Shapes.Path)(target));
					return;
				case 26:
					this.m_CoursePackageBtn2 = ((System.Windows.Controls.Button)(target));
					return;
				case 27:
					this.Path_11 = ((System.Windows.Shapes.Path)(target));
					return;
				case 28:
					this.Path_12 = ((System.Windows.Shapes.Path)(target));
					return;
				case 29:
					this.m_OnlineStuBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_OnlineStuBtn.Click += new System.Windows.RoutedEventHandler(this.OnClick_m_OnlineStuBtn);
					return;
				case 30:
					this.Path_tablebtn1 = ((System.Windows.Shapes.Path)(target));
					return;
				case 31:
					this.Path_tablebtn2 = ((System.Windows.Shapes.Path)(target));
					return;
				case 32:
					this.m_onlinestu = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 33:
					this.m_center_bottomBar = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 34:
					this.m_ArrowBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_ArrowBtn.Click += new System.Windows.RoutedEventHandler(this.OnMouseClick_choosebtn);
					return;
				case 35:
					this.Path_tablebtn7 = ((System.Windows.Shapes.Path)(target));
					return;
				case 36:
					this.m_PaintBrushBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_PaintBrushBtn.Click += new System.Windows.RoutedEventHandler(this.OnMouseClick_penbtn);
					return;
				case 37:
					this.Path_tablebtn8 = ((System.Windows.Shapes.Path)(target));
					return;
				case 38:
					this.m_RubberBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_RubberBtn.Click += new System.Windows.RoutedEventHandler(this.OnMouseClick_eraserbtn);
					return;
				case 39:
					this.Path_tablebtn12 = ((System.Windows.Shapes.Path)(target));
					return;
				case 40:
					this.m_InteractionBtn = ((System.Windows.Controls.Button)(target));
					return;
				case 41:
					this.Path_tablebtn13 = ((System.Windows.Shapes.Path)(target));
					return;
				case 42:
					this.Path_tablebtn14 = ((System.Windows.Shapes.Path)(target));
					return;
				case 43:
					this.Path_tablebtn15 = ((System.Windows.Shapes.Polygon)(target));
					return;
				case 44:
					this.m_SubjectToolGridBtn = ((System.Windows.Controls.Button)(target));
					return;
				case 45:
					this.Path_tablebtn16 = ((System.Windows.Shapes.Path)(target));
					return;
				case 46:
					this.Path_tablebtn17 = ((System.Windows.Shapes.Ellipse)(target));
					return;
				case 47:
					this.Path_tablebtn18 = ((System.Windows.Shapes.Ellipse)(target));
					return;
				case 48:
					this.Path_tablebtn19 = ((System.Windows.Shapes.Ellipse)(target));
					return;
				case 49:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnAppraiseClick);
					return;
				case 50:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnShowDownloadList);
					return;
				case 51:
					this.m_right_bottomBar = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 52:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnClick_m_ClessOverBtn);
					return;
				case 53:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.m_RecordingScreenBtn_Click);
					return;
				case 54:
					this.m_RecordingScreenTextBlock = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 55:
					this.Bor_ExitCoursware = ((System.Windows.Controls.Border)(target));
					return;
				case 56:
					this.m_exitcourseware = ((System.Windows.Controls.Button)(target));
					
					this.m_exitcourseware.Click += new System.Windows.RoutedEventHandler(this.OnClic_CloseCourse);
					return;
				case 57:
					this.m_ReturnDesktopBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_ReturnDesktopBtn.Click += new System.Windows.RoutedEventHandler(this.OnClick_m_ReturnDesktopBtn);
					return;
				case 58:
					this.m_LeftTurnPageBorder = ((System.Windows.Controls.Border)(target));
					return;
				case 59:
					this.m_LeftTurnPage = ((System.Windows.Controls.Border)(target));
					return;
				case 60:
					this.m_TopPagingBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_TopPagingBtn.Click += new System.Windows.RoutedEventHandler(this.m_TopPagingBtn_Click);
					return;
				case 61:
					this.Path_tablebt = ((System.Windows.Shapes.Path)(target));
					return;
				case 62:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.LeftTurnPageShowPPTThumb);
					return;
				case 63:
					this.m_currentpage = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 64:
					this.m_totalpage = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 65:
					this.m_BottomPagingBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_BottomPagingBtn.Click += new System.Windows.RoutedEventHandler(this.m_BottomPagingBtn_Click);
					return;
				case 66:
					this.Path_tableb = ((System.Windows.Shapes.Path)(target));
					return;
				case 67:
					this.m_RightTurnPageBorder = ((System.Windows.Controls.Border)(target));
					return;
				case 68:
					this.m_RightTurnPage = ((System.Windows.Controls.Border)(target));
					return;
				case 69:
					this.m_TopPagingBtn1 = ((System.Windows.Controls.Button)(target));
					
					this.m_TopPagingBtn1.Click += new System.Windows.RoutedEventHandler(this.m_TopPagingBtn_Click);
					return;
				case 70:
					this.Path_tablebt1 = ((System.Windows.Shapes.Path)(target));
					return;
				case 71:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.RightTurnPageShowPPTThumb);
					return;
				case 72:
					this.m_currentpage1 = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 73:
					this.m_totalpage1 = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 74:
					this.m_BottomPagingBtn1 = ((System.Windows.Controls.Button)(target));
					
					this.m_BottomPagingBtn1.Click += new System.Windows.RoutedEventHandler(this.m_BottomPagingBtn_Click);
					return;
				case 75:
					this.Path_tableb1 = ((System.Windows.Shapes.Path)(target));
					return;
				case 76:
					this.m_MInToolGrid = ((System.Windows.Controls.Grid)(target));
					return;
				case 77:
					this.m_LeftMinToolBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_LeftMinToolBtn.Click += new System.Windows.RoutedEventHandler(this.m_LeftMinToolBtn_Click);
					return;
				case 78:
					this.m_RightMinToolBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_RightMinToolBtn.Click += new System.Windows.RoutedEventHandler(this.m_RightMinToolBtn_Click);
					return;
				case 79:
					this.m_MinToolStackPanel = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 80:
					this.popup_interaction = ((System.Windows.Controls.Primitives.Popup)(target));
					
					this.popup_interaction.Closed += new System.EventHandler(this.Popup_interaction_Closed);
					return;
				case 81:
					this.m_InteractionContainer = ((System.Windows.Controls.Grid)(target));
					return;
				case 82:
					this.m_InteractionGrig = ((System.Windows.Controls.Grid)(target));
					return;
				case 83:
					this.m_InteractionGrid = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 84:
					this.m_PushScreenBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_PushScreenBtn.Click += new System.Windows.RoutedEventHandler(this.OnClick_PushScreenBtn);
					return;
				case 85:
					this.m_PushScreenTextBlock = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 86:
					this.m_ListenCarefulltBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_ListenCarefulltBtn.Click += new System.Windows.RoutedEventHandler(this.m_ListenCarefulltBtn_Click);
					return;
				case 87:
					this.m_ListenCareFullTextBlock = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 88:
					this.m_QuestionBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_QuestionBtn.Click += new System.Windows.RoutedEventHandler(this.m_QuestionBtn_Click);
					return;
				case 89:
					this.m_SelectQuestionBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_SelectQuestionBtn.Click += new System.Windows.RoutedEventHandler(this.m_SelectQuestionBtn_Click);
					return;
				case 90:
					this.m_VoteBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_VoteBtn.Click += new System.Windows.RoutedEventHandler(this.m_VoteBtn_Click);
					return;
				case 91:
					this.m_SharePicBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_SharePicBtn.Click += new System.Windows.RoutedEventHandler(this.m_SharePicBtn_Click);
					return;
				case 92:
					this.m_CollectPicBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_CollectPicBtn.Click += new System.Windows.RoutedEventHandler(this.m_CollectPicBtn_Click);
					return;
				case 93:
					this.m_CommonInteractionGrid = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 94:
					this.m_RandomSelectionBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_RandomSelectionBtn.Click += new System.Windows.RoutedEventHandler(this.m_RandomSelectionBtn_Click);
					return;
				case 95:
					this.m_GroupScoreBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_GroupScoreBtn.Click += new System.Windows.RoutedEventHandler(this.m_GroupScoreBtn_Click);
					return;
				case 96:
					this.m_HandBoardBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_HandBoardBtn.Click += new System.Windows.RoutedEventHandler(this.m_HandBoardBtn_Click);
					return;
				case 97:
					this.m_TimerBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_TimerBtn.Click += new System.Windows.RoutedEventHandler(this.m_TimerBtn_Click);
					return;
				case 98:
					this.m_ScreenShotBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_ScreenShotBtn.Click += new System.Windows.RoutedEventHandler(this.m_ScreenShotBtn_Click);
					return;
				case 99:
					this.m_SpotlightBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_SpotlightBtn.Click += new System.Windows.RoutedEventHandler(this.m_SpotlightBtn_Click);
					return;
				case 100:
					this.m_MagnifierBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_MagnifierBtn.Click += new System.Windows.RoutedEventHandler(this.m_MagnifierBtn_Click);
					return;
				case 101:
					this.m_SecondMainGrid = ((System.Windows.Controls.Grid)(target));
					return;
				case 102:
					this.m_MinMainGrid = ((System.Windows.Controls.DockPanel)(target));
					return;
				case 103:
					this.m_MaxMinGrid = ((System.Windows.Controls.Grid)(target));
					
					this.m_MaxMinGrid.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.m_MaxMinGrid_MouseLeftButtonDown);
					
					this.m_MaxMinGrid.MouseMove += new System.Windows.Input.MouseEventHandler(this.m_MaxMinGrid_MouseMove);
					
					this.m_MaxMinGrid.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.m_MaxMinGrid_MouseUp);
					return;
				case 104:
					this.m_MinMaxBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_MinMaxBtn.Click += new System.Windows.RoutedEventHandler(this.m_MinMaxBtn_Click);
					
					this.m_MinMaxBtn.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.m_MaxMinGrid_MouseLeftButtonDown);
					
					this.m_MinMaxBtn.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(this.m_MaxMinGrid_MouseMove);
					
					this.m_MinMaxBtn.PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(this.m_MaxMinGrid_MouseUp);
					return;
				case 105:
					this.m_MinCanvas = ((System.Windows.Controls.Canvas)(target));
					return;
				case 106:
					this.Rectangle = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 107:
					this.Rectangle_0 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 108:
					this.Rectangle_1 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 109:
					this.Rectangle_2 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 110:
					this.Rectangle_3 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 111:
					this.Rectangle_4 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 112:
					this.Rectangle_5 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 113:
					this.Rectangle_6 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 114:
					this.Rectangle_7 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 115:
					this.Rectangle_8 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 116:
					this.Rectangle_9 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 117:
					this.Rectangle_10 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 118:
					this.Rectangle_11 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 119:
					this.Rectangle_12 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 120:
					this.Rectangle_13 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 121:
					this.Rectangle_14 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 122:
					this.Rectangle_15 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 123:
					this.Rectangle_16 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 124:
					this.Rectangle_17 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 125:
					this.Rectangle_18 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 126:
					this.Rectangle_19 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 127:
					this.Rectangle_20 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 128:
					this.Rectangle_21 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 129:
					this.Rectangle_22 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 130:
					this.Rectangle_23 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 131:
					this.Rectangle_24 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 132:
					this.Rectangle_25 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 133:
					this.Rectangle_26 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 134:
					this.Rectangle_27 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 135:
					this.Rectangle_28 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 136:
					this.Rectangle_29 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 137:
					this.Rectangle_30 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 138:
					this.Rectangle_31 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 139:
					this.Rectangle_32 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 140:
					this.Rectangle_33 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 141:
					this.Rectangle_34 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 142:
					this.Rectangle_35 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 143:
					this.Rectangle_36 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 144:
					this.Rectangle_37 = ((System.Windows.Shapes.Rectangle)(target));
					return;
				case 145:
					this.Path_38 = ((System.Windows.Shapes.Path)(target));
					return;
				case 146:
					this.sp_Button = ((System.Windows.Controls.WrapPanel)(target));
					
					this.sp_Button.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.m_MaxMinGrid_MouseLeftButtonDown);
					
					this.sp_Button.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(this.m_MaxMinGrid_MouseMove);
					
					this.sp_Button.PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(this.m_MaxMinGrid_MouseUp);
					return;
				case 147:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);
					return;
				case 148:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);
					return;
				case 149:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);
					return;
				case 150:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);
					return;
				case 151:
					this.m_SecondMainGridRight = ((System.Windows.Controls.Grid)(target));
					return;
				case 152:
					this.sp_rootRight = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 153:
					this.dp_rootRight = ((System.Windows.Controls.DockPanel)(target));
					return;
				case 154:
					this.m_OnlineStuBtntable = ((System.Windows.Controls.Button)(target));
					
					this.m_OnlineStuBtntable.Click += new System.Windows.RoutedEventHandler(this.OnClick_m_OnlineStuBtn);
					return;
				case 155:
					this.Path_tablebtn1table = ((System.Windows.Shapes.Path)(target));
					return;
				case 156:
					this.Path_tablebtn2table = ((System.Windows.Shapes.Path)(target));
					return;
				case 157:
					this.m_onlinestutable = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 158:
					this.border1 = ((System.Windows.Controls.Border)(target));
					return;
				case 159:
					this.m_MinArrowBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_MinArrowBtn.Click += new System.Windows.RoutedEventHandler(this.OnMouseClick_choosebtn);
					return;
				case 160:
					this.Path_tablebtn20 = ((System.Windows.Shapes.Path)(target));
					return;
				case 161:
					this.m_MinPaintBrushBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_MinPaintBrushBtn.Click += new System.Windows.RoutedEventHandler(this.OnMouseClick_penbtn);
					return;
				case 162:
					this.Path_tablebtn24 = ((System.Windows.Shapes.Path)(target));
					return;
				case 163:
					this.m_MinRubberBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_MinRubberBtn.Click += new System.Windows.RoutedEventHandler(this.OnMouseClick_eraserbtn);
					return;
				case 164:
					this.Path_tablebtn25 = ((System.Windows.Shapes.Path)(target));
					return;
				case 165:
					this.m_minSubjectToolGridBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_minSubjectToolGridBtn.Click += new System.Windows.RoutedEventHandler(this.SubjectToolBtn_MouseDown);
					return;
				case 166:
					this.Path_mintablebtn16 = ((System.Windows.Shapes.Path)(target));
					return;
				case 167:
					this.Path_mintablebtn17 = ((System.Windows.Shapes.Ellipse)(target));
					return;
				case 168:
					this.Path_mintablebtn18 = ((System.Windows.Shapes.Ellipse)(target));
					return;
				case 169:
					this.Path_mintablebtn19 = ((System.Windows.Shapes.Ellipse)(target));
					return;
				case 170:
					this.m_MinInteractionBtn = ((System.Windows.Controls.Button)(target));
					return;
				case 171:
					this.Path_tablebtn21 = ((System.Windows.Shapes.Path)(target));
					return;
				case 172:
					this.Path_tablebtn22 = ((System.Windows.Shapes.Path)(target));
					return;
				case 173:
					this.Path_tablebtn23 = ((System.Windows.Shapes.Polygon)(target));
					return;
				case 174:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.m_ScreenShotBtn_Click);
					return;
				case 175:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.m_RecordingScreenBtn_Click);
					return;
				case 176:
					this.m_RecordingScreenTextBlockTable = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 177:
					
					((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OnAppraiseClick);
					return;
				case 178:
					this.m_ReturnPPTBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_ReturnPPTBtn.Click += new System.Windows.RoutedEventHandler(this.m_ReturnPPTBtn_Click);
					return;
				case 179:
					this.m_MinClessOverBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_MinClessOverBtn.Click += new System.Windows.RoutedEventHandler(this.OnClick_m_ClessOverBtn);
					return;
				case 180:
					this.m_ClassTypeLabeltable = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 181:
					this.m_SecondMainGridLift = ((System.Windows.Controls.Grid)(target));
					return;
				case 182:
					this.sp_rootLift = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 183:
					this.dp_rootLift = ((System.Windows.Controls.DockPanel)(target));
					return;
				case 184:
					this.m_SecondMainGridTop = ((System.Windows.Controls.Grid)(target));
					return;
				case 185:
					this.sp_rootTop = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 186:
					this.dp_rootTop = ((System.Windows.Controls.DockPanel)(target));
					return;
				case 187:
					this.m_SecondMainGridBottom = ((System.Windows.Controls.Grid)(target));
					return;
				case 188:
					this.sp_rootBottom = ((System.Windows.Controls.StackPanel)(target));
					return;
				case 189:
					this.dp_rootBottom = ((System.Windows.Controls.DockPanel)(target));
					return;
				case 190:
					this.pop_PenOrEraser = ((System.Windows.Controls.Primitives.Popup)(target));
					return;
				case 191:
					this.m_penchildrenUI = ((RalvaRia.SyreMex.Windows.UserControls.PenChildern)(target));
					return;
				case 192:
					this.m_eraserchildrenUI = ((RalvaRia.SyreMex.Windows.UserControls.EraserChildren)(target));
					return;
				case 193:
					this.m_hideBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_hideBtn.Click += new System.Windows.RoutedEventHandler(this.HideButton_Click);
					return;
				case 194:
					this.m_hideBtn1 = ((System.Windows.Controls.Button)(target));
					
					this.m_hideBtn1.Click += new System.Windows.RoutedEventHandler(this.HideButton_Click);
					return;
				case 195:
					this.m_showBtn = ((System.Windows.Controls.Button)(target));
					
					this.m_showBtn.Click += new System.Windows.RoutedEventHandler(this.ShowButton_Click);
					return;
				case 196:
					this.m_showBtn1 = ((System.Windows.Controls.Button)(target));
					
					this.m_showBtn1.Click += new System.Windows.RoutedEventHandler(this.ShowButton_Click);
					return;
				case 197:
					this.popup_scrollviewer = ((System.Windows.Controls.Primitives.Popup)(target));
					
					this.popup_scrollviewer.Closed += new System.EventHandler(this.Popup_scrollviewer_Closed);
					return;
				case 198:
					this.mScrollViewer = ((System.Windows.Controls.ScrollViewer)(target));
					
					this.mScrollViewer.ManipulationBoundaryFeedback += new System.EventHandler<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>(this.MScrollViewer_ManipulationBoundaryFeedback);
					return;
				case 199:
					this.m_imagecontrolcontainer = ((System.Windows.Controls.StackPanel)(target));
					return;
			}
			this._contentLoaded = true;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static TeachingMainWindows()
        {
            RalvaRia.SyreMex.Windows.TeachingMainWindows.IsVisbleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(RalvaRia.SyreMex.Windows.TeachingMainWindows), new UIPropertyMetadata(false));
            RalvaRia.SyreMex.Windows.TeachingMainWindows.objLock = new object();
            RalvaRia.SyreMex.Windows.TeachingMainWindows.viewFileLock = new object();
            RalvaRia.SyreMex.Windows.TeachingMainWindows.avatar_lock_flag = new object();
            RalvaRia.SyreMex.Windows.TeachingMainWindows.lock_flag = new object();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetManageWindowsOwner()
        {
            try
            {
                RalvaRia.SyreMex.Tool.CommonTools.ManageWindows.m_staticmanagewindows.SetOwner(this);
            }
            catch (Exception exceptoon)
            {
                RalvaRia.ObteRix.InfoLog.write("ShowQuestionContent:" + exceptoon.Message + " " + exceptoon.StackTrace, true);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BringWindowToFront()
        {
            if (this.m_index >= 3)
            {
                this.temptimer.Stop();
                this.m_index = 0;
            }
            else
            {
                this.Topmost = false;
                this.Topmost = true;
                RalvaRia.WindowsAPI.Win32APIS.SetFocus(this.Handle);
                this.m_index++;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClearBackground()
        {
            try
            {
                this.m_backgroundgrid.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 255, 255));
            }
            catch (Exception exceptoon)
            {
                RalvaRia.ObteRix.InfoLog.write("loadImageByPath:" + exceptoon.Message + " " + exceptoon.StackTrace, true);
            }
        }
    }
}
