/*
 * Hosts an embedded Chromium browser that shows the question-selection page, and hides itself
 * instead of closing unless IsDisposed is set. ResetCEF builds the browser control on first use,
 * or when the old one is disposed, and otherwise reloads the page while shrunk to 1x1 behind other
 * content. When loading finishes, the loading-state handler brings the panel forward and restores
 * the size. Each frame-load end registers a JavaScript object named "testTest", whose callback
 * forwards the chosen question data through PreLessonAssistantHandler and hides the window.
 * Callers must set IsDisposed before Close for the browser to be disposed.
 */
using RalvaRia.CalteLor;
using RalvaRia.CalteLor.Hander;
using CefSharp;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.PelleMex.DSPreLessonAssistant;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.Question
{
    /// <summary>
    /// SelectQuestionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectQuestionWindow : Window
    {
        //控件
        private DSCEFControl cef_lesson = null;
        //数据
        private bool browser_Loading = true;//CEF加载状态（控制显示）
        /// <summary>
        /// Window_Closing reads this flag: when true, the browser is disposed and the close
        /// proceeds; when false, the close is cancelled and the window stays alive for reuse.
        /// </summary>
        public bool IsDisposed = false;

        public SelectQuestionWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ResetCEF：重置CEF
        /// </summary>
        public void ResetCEF() 
        {
            try
            {
                string mWeb = StaticURL.strSelectQuestionURL;
                // A live control is reused by reloading the URL; a new one is built only when none
                // exists or the previous one was disposed.
                if (cef_lesson == null || cef_lesson.IsDispose())
                {
                    cef_lesson = new DSCEFControl();
                    cef_lesson.URL = mWeb;
                    cef_lesson.UCFrameLoadEnd += Cef_lesson_UCFrameLoadEnd;
                    cef_lesson.LoadingStateChangedEvent += Cef_lesson_LoadingStateChangedEvent;

                    cef_lesson.Width = this.Width;
                    // The window height less a fixed 77 is the same offset reapplied after loading
                    // completes, so both paths give the browser the same height.
                    cef_lesson.Height = this.Height - 77;
                    cef_lesson.Visibility = Visibility.Visible;

                    // The control is added to root_lesson only here, on creation; the reload path
                    // relies on it already being a child.
                    this.root_lesson.Children.Add(cef_lesson);
                }
                else
                {
                    //修改索引（防止低部）
                    Panel.SetZIndex(root_lesson, -1);

                    //调整大小
                    cef_lesson.Width = 1;
                    // The 1x1 size, together with ZIndex -1, keeps stale or half-loaded content
                    // out of view until the loading-state handler sees IsLoading false and
                    // restores both.
                    cef_lesson.Height = 1;

                    cef_lesson.LoadURL(mWeb);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[坤坤]ResetCEF:" + ex.Message, true);
            }


        }

        /// <summary>
        /// 网页加载结束
        /// </summary>
        private void Cef_lesson_UCFrameLoadEnd()
        {
            try
            {
                // A fresh handler is created and registered on every frame-load end, so the page's
                // JavaScript object is bound after each load.
                SelectQuestionHandler mSQH = new SelectQuestionHandler();
                //添加网页通知
                mSQH.addTesthandler += SQH_addTesthandler;
                //1.浏览器增加jsQuaryhandler;
                cef_lesson.RegJavascript("testTest", mSQH);
            }
            catch (Exception ex)
            {
                InfoLog.write("[坤坤]Cef_lesson_UCFrameLoadEnd:" + ex.Message, true);
            }

        }

        /// <summary>
        /// 发送开启题目
        /// </summary>
        /// <param name="questionData"></param>
        private void SQH_addTesthandler(string questionData)
        {
            try
            {
                //发送数据(题目加载窗口)
                PreLessonAssistantHandler.SendMessageToMyself(questionData);
                // Hiding rather than closing keeps the window and browser alive, so a later
                // ResetCEF can reload the page without rebuilding the control.
                HideWindow();
            }
            catch (Exception ex)
            {
                InfoLog.write("[YB]SQH_addTesthandler:" + ex.Message, true);
            }

        }

        /// <summary>
        /// 监视CEF加载状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cef_lesson_LoadingStateChangedEvent(object sender, LoadingStateChangedEventArgs e)
        {
            try
            {
                //加载完成，显示网页
                if (!e.IsLoading)
                {
                    //记录CEF加载状态（控制显示）
                    browser_Loading = e.IsLoading;

                    //显示CEF
                    this.Dispatcher.Invoke(() =>
                    {
                        //修改索引
                        Panel.SetZIndex(root_lesson, 0);
                    });

                    //异步等一会显示内容（防止卡顿）
                    Task.Factory.StartNew(() =>
                    {
                        // The action is queued at Background priority, and its 500 ms sleep runs
                        // on the UI thread. The resize to root_lesson.ActualWidth therefore
                        // happens after pending layout work and that delay.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                        {
                            System.Threading.Thread.Sleep(500);
                            //弹出先准备准备（固定尺寸 避免尺寸错误）
                            cef_lesson.Width = root_lesson.ActualWidth;
                            cef_lesson.Height = this.Height - 77;
                        }));
                    });
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[坤坤]Cef_lesson_LoadingStateChangedEvent:" + ex.Message, true);
            }

        }

        /// <summary>
        /// HideWindow
        /// </summary>
        public void HideWindow()
        {
            try
            {
                //隐藏窗口
                this.Dispatcher.Invoke(() =>
                {
                    this.Hide();
                });
            }
            catch (Exception ex)
            {
                InfoLog.write("[坤坤]HideWindow:" + ex.Message, true);
            }

        }

        /// <summary>
        /// The close button only hides the window; it never triggers Window_Closing.
        /// </summary>
        private void OnMouseClickCloseBtn(object sender, RoutedEventArgs e)
        {
            HideWindow();
        }

        private void ResetData()
        {

        }

        /// <summary>
        /// 窗口关闭通知（包含右上角关闭、窗口自身调用关闭）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (IsDisposed)
                {
                    ResetData();
                    cef_lesson.Dispose();
                }
                else
                {
                    // Cancelling turns the title-bar close into a no-op; the window stays alive
                    // for reuse unless IsDisposed was set first.
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("[坤坤]HideWindow:" + ex.Message, true);
            }

        }
    }
}
