/*
 * Implements the login window's side features: a query that can turn on a shared broadcast flag,
 * switching between two account input modes, fetching a captcha image, a third-party login,
 * switching to offline mode, and five branded visual styles. Results go into static state shared
 * with the rest of the program (SystemConfigInfo, UserInfo, SysInfoData, DsUseParam) and into
 * window fields such as m_bLogining, m_isYuAccountLogin and batch_model. ThirdLogin takes an
 * object argument and routes its title messages through Dispatcher.Invoke, so it can run on a
 * worker thread. On success it hands off to DologinWithToken once the token is stored.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Security.Cryptography;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalvaRia.Entities;
using RalvaRia.ServerInterface;
using RalvaRia.SyreMex.Data;
using RalvaRia.ObteRix;
using RalvaRia.ObvoTor;
using MahApps.Metro.Controls;
using RalvaRia.Login.CustomUserControl;
using ObviBex;
using System.Windows.Interop;
using System.Windows.Forms.Integration;
using NewScreenTool;
using System.Collections.Concurrent;
using System.Web.UI;

namespace RalvaRia.Login
{
    /// <summary>
    /// LoginWin.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWin : Window
    {

        /// <summary>
        /// Runs once for the type, before any LoginWin member is first used, and fills the static
        /// timeHosts array with two host names.
        /// </summary>
        static LoginWin()
        {
            timeHosts = new string[] { "time1.example", "time2.example" };
        }

        /// <summary>
        ///  广播展示
        /// </summary>
        /// <returns></returns>
        public bool CheckIsShowBroadCast()
        {
            // ret means only that the request and parsing got through. It stays true when no panel
            // matches, so it does not tell whether the broadcast flag was set.
            bool ret = false;
            try
            {
                string url = "";
                // In school mode a fixed local server is used. Otherwise the path is appended
                // directly to s_server, so s_server needs its trailing separator.
                if (SystemConfigInfo.s_isSchool)
                {
                    url = "http://localhost:8080/dsyz_v2/S9AE7833E_v1_0/login/getnotifications_dsyz_admin.do";
                }
                else
                {
                    url = SystemConfigInfo.s_server + "S9AE7833E_v1_0/login/getnotifications_dsyz_admin.do";
                }
                HttpParamsModel httpParamModel = new HttpParamsModel();
                httpParamModel.Url = url;
                httpParamModel.Outtimer = 5000;
                string resultStr = WebUtil.HttpWebRequestAPI(httpParamModel);
                // An Errormsg that is empty after trimming counts as success. Any text there is
                // logged as a failure and the method returns false.
                if (httpParamModel.Errormsg.Trim().Equals(""))
                {
                    ret = true;
                    // The response must be a JSON object holding a custom_panels array. If that
                    // array is missing, the foreach over null throws, and the catch turns the true
                    // set just above back into false.
                    JObject jobject = (JObject)JsonConvert.DeserializeObject(resultStr);
                    foreach (var item in (JArray)jobject["custom_panels"])
                    {
                        // A panel without tu_id throws here and also ends in the catch. This
                        // method only ever sets the flag to true, so when nothing matches, the
                        // flag keeps its earlier value.
                        if (((string)((JObject)item)["tu_id"]).Equals("tu-5828-30277406-00f6b5b5"))
                        {
                            SysInfoData.m_staticsysinfodata.m_bMustShowBroadCast = true;
                            // The copy in DsUseParam is updated only when that instance already
                            // exists.
                            if (DsUseParam.m_staticuseparam != null)
                            {
                                DsUseParam.m_staticuseparam.m_bMustShowBroadCast = SysInfoData.m_staticsysinfodata.m_bMustShowBroadCast;
                            }

                            break;
                        }
                    }
                }
                else
                {
                    ret = false;
                    InfoLog.write("获取是否消息广播失败:" + httpParamModel.Errormsg, true);
                }

            }
            catch (Exception e1)
            {
                ret = false;
                InfoLog.write("获取是否消息广播出异常:" + e1.Message + " StackTrace:" + e1.StackTrace, true);
            }
            return ret;
        }


        //进入关于我们页面
        private void onShowAboutUs(object sender, MouseButtonEventArgs e)
        {
            // ShowDialog blocks until the About window closes. ShowInTaskbar false keeps it off
            // the taskbar.
            AboutUs about = new AboutUs() { ShowInTaskbar = false };
            about.ShowDialog();
        }
        /// <summary>
        /// 账号密码登录选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickCountSelect(object sender, RoutedEventArgs e)
        {
            // The mapping crosses over: Tag "yuAccount" calls SetLoginType("0"), which clears
            // m_isYuAccountLogin, and "account" calls "1", which sets it. Other tags do nothing.
            string tagValue = (sender as Button).Tag.ToString();
            if (tagValue == "yuAccount")
            {
                SetLoginType("0");
            }
            else if (tagValue == "account")
            {
                SetLoginType("1");
            }
        }

        private void SetLoginType(string type)
        {
            // Each branch highlights one tab, hides the other tab's underline and picks watermark
            // index 1 or 2. Strings other than "0" and "1" change nothing.
            if (type == "0")
            {
                m_isYuAccountLogin = false;
                Btn_Account.Foreground = accountSelectedForegroundColor;
                bor_underline_account.Visibility = Visibility.Visible;

                Btn_YuAccount.Foreground = accountUnSelectedForegroundColor;
                bor_underline_yuaccount.Visibility = Visibility.Hidden;

                m_UserLabel.SetWaterText(1);


            }
            else if (type == "1")
            {
                m_isYuAccountLogin = true;
                Btn_YuAccount.Foreground = accountSelectedForegroundColor;
                bor_underline_yuaccount.Visibility = Visibility.Visible;

                Btn_Account.Foreground = accountUnSelectedForegroundColor;
                bor_underline_account.Visibility = Visibility.Hidden;

                m_UserLabel.SetWaterText(2);
            }

        }

        //图片动画
        private void Viewbox_MouseEnter(object sender, MouseEventArgs e)
        {
            // The refresh icon grows from 30 to 40 on hover; M_vb_refresh_MouseLeave sets it back
            // to 30.
            m_vb_refresh.Width = 40;
            m_vb_refresh.Height = 40;

        }

        private void M_vb_refresh_MouseLeave(object sender, MouseEventArgs e)
        {
            m_vb_refresh.Width = 30;
            m_vb_refresh.Height = 30;
        }
 
        //UCD 获取验证码
        public void GetCaptcha()
        {
            // Declared outside the try so the catch can log the raw response that failed to parse.
            string captchaResult = "";
            try
            {
                // Success is judged from the deserialized Status field, not from Errormsg.
                captchaResult = WebUtil.HttpWebRequestAPI(new HttpParamsModel()
                {
                    Outtimer = 15000,
                    Url = SystemConfigInfo.s_server + "S900FBF63_v1_3/login/captcha.do",
                    Method = "GET"
                });
                // Stored in the batch_model field rather than a local, so the last captcha
                // response stays on the window after this method returns.
                batch_model = (CaptchaModel)StaticFunctionHelper.Serializerjson(captchaResult, typeof(CaptchaModel));
                if (batch_model.Status.Equals("success"))
                {
                    //转换图片
                    byte[] bitmapData = Convert.FromBase64String(batch_model.Data.ImageBase);
                    // StreamSource must be assigned between BeginInit and EndInit. EndInit decodes
                    // the base64 image bytes.
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = new System.IO.MemoryStream(bitmapData);
                    bitmapImage.EndInit();
                    img_captcha.Source = bitmapImage;
                }
                else
                {
                    // A non-success status shows the "erroptimage" resource. FindResource throws
                    // if that key is missing, and the catch logs it.
                    img_captcha.Source = (ImageSource)this.FindResource("erroptimage");
                }
            }
            catch (Exception e1)
            {
                InfoLog.write("获取验证码失败 " + captchaResult, true);
                InfoLog.write("获取验证码出异常 " + e1.Message + e1.StackTrace, true);
            }
        }

        private void OnClick_RefreshCaptcha(object sender, RoutedEventArgs e)
        {
            // Clicking refresh just fetches a new captcha. RefreshCaptchaImage does the same.
            GetCaptcha();
        }

        //UCD 自动选中验证码密码框内容
        private void YzmLabelGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // Selecting everything on focus means the next keystrokes replace the old code.
                m_YzmLabel.SelectAll();
            }
            catch (Exception e1)
            {
                InfoLog.write("自动选中验证码密码框内容异常:" + e1.Message + " StackTrace:" + e1.StackTrace, true);
            }
        }



        //第三方账号登录
        public void ThirdLogin(object obj)
        {
            // The cast comes before the try, so an argument that is not a LoginStruct is not
            // caught by this method's handler.
            LoginStruct loginPar = (LoginStruct)obj;
            string login_user = loginPar.login_user;
            string http_url = "";


            try
            {
                // The logging-in state is set first and reset on every failure path below. On
                // success it is left set and the flow continues in DologinWithToken.
                m_bLogining = true;
                SetLoginingState(true);

                http_url = SystemConfigInfo.s_server + "S900FBF63_v1_3/login/login.do?login_user=" + login_user + "&password=" + StaticVariableEnum.strUA + "&login_type=third";

                HttpParamsModel httpParams = new HttpParamsModel();
                httpParams.Outtimer = 15000;
                httpParams.Url = http_url;
                httpParams.Method = "GET";
                string result = WebUtil.HttpWebRequestAPI(httpParams);
                if (httpParams.Errormsg.Trim().Equals(""))
                {
                    // Non-JSON text, or a response without "status", throws here. The catch then
                    // resets the login state without showing a title message.
                    JObject js_result = JObject.Parse(result);
                    if (js_result["status"].ToString() == "success")
                    {
                        // "data" is turned back into a string and parsed again, so it must be a
                        // JSON object. Any other shape throws into the catch.
                        JObject js_data = JObject.Parse(js_result["data"].ToString());
                        // Token and expiry are overwritten only when present. Otherwise the values
                        // from an earlier login remain in UserInfo.
                        if (js_data.Property("unique_token") != null)
                        {
                            UserInfo.s_token = js_data["unique_token"].ToString();
                        }
                        if (js_data.Property("access_token_expires") != null)
                        {
                            // int.Parse throws on a non-integer expiry. That path ends in the
                            // catch, so DologinWithToken is not reached.
                            UserInfo.s_expire = int.Parse(js_data["access_token_expires"].ToString());
                        }
                        DologinWithToken();
                    }
                    else
                    {
                        m_bLogining = false;
                        SetLoginingState(false);
                        InfoLog.write("登录失败 " + js_result, true);
                        string errorInfo = "";
                        if (js_result.Property("error_desc") != null)
                        {
                            errorInfo = js_result["error_desc"].ToString();
                        }
                        //错误界面优化
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SetTitleTipInfo("登录失败");
                        }));
                    }
                }
                else
                {
                    InfoLog.write("登录失败  " + httpParams.Errormsg, true);

                    m_bLogining = false;
                    SetLoginingState(false);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // A transport failure, seen as a non-empty Errormsg, shows the
                        // network-error title instead.
                        SetTitleTipInfo("网络异常");
                    }));
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, and no title is shown for exceptions.
                InfoLog.write("登录出异常  " + e.Message, true);

                m_bLogining = false;
                SetLoginingState(false);
            }

        }
        /// <summary>
        /// 切换到离线模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickSwitchOffline(object sender, RoutedEventArgs e)
        {
            try
            {
                // Marks the login as successful even though no server login took place. The
                // offline flag is mirrored into DsUseParam when that instance exists.
                m_bLoginSuccess = true;
                SystemConfigInfo.s_IsOffline = true;
                if (DsUseParam.m_staticuseparam != null)
                {
                    DsUseParam.m_staticuseparam.m_isOffLine = SystemConfigInfo.s_IsOffline;
                }
                // The window is hidden, not closed, so the window and its fields stay alive.
                this.Visibility = Visibility.Hidden;
            }
            catch (Exception e1)
            {
                InfoLog.write("切换到离线模式异常:" + e1.Message + "StackTrace:" + e1.StackTrace, true);
            }
        }




        #region 登录界面样式切换
        /// <summary>
        /// Each Apply…Style method sets the title, icon and background and shows exactly one of the
        /// five login buttons. This one shows m_loginBtn.
        /// </summary>
        private void ApplyChangKeStyle()
        {
            Title = "帝搜畅课";
            LoginWin_ICon = "Image/DSICon.png";
            LoginWinBackground = "Image/loginbackgroup.png";
            m_loginBtn.Visibility = Visibility.Visible;
            m_loginBtn1.Visibility = Visibility.Hidden;
            m_loginBtn2.Visibility = Visibility.Hidden;
            m_loginBtn3.Visibility = Visibility.Hidden;
            m_loginBtn4.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows only m_loginBtn1.
        /// </summary>
        private void ApplyKeTangStyle()
        {
            Title = "帝搜课堂";
            LoginWin_ICon = "Image/DSZXICON.png";
            LoginWinBackground = "Image/loginbackgroup_zx.png";
            m_loginBtn.Visibility = Visibility.Hidden;
            m_loginBtn1.Visibility = Visibility.Visible;
            m_loginBtn2.Visibility = Visibility.Hidden;
            m_loginBtn3.Visibility = Visibility.Hidden;
            m_loginBtn4.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows only m_loginBtn2.
        /// </summary>
        private void ApplyZhiBoStyle()
        {
            Title = "帝搜直播";
            LoginWin_ICon = "Image/DSZBICON.png";
            LoginWinBackground = "Image/loginbackgroup_zb.png";
            m_loginBtn.Visibility = Visibility.Hidden;
            m_loginBtn1.Visibility = Visibility.Hidden;
            m_loginBtn2.Visibility = Visibility.Visible;
            m_loginBtn3.Visibility = Visibility.Hidden;
            m_loginBtn4.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Uses the same title as ApplyChangKeStyle but a different icon and background, and shows
        /// only m_loginBtn3.
        /// </summary>
        private void ApplyChangKeZxygzStyle()
        {
            Title = "帝搜畅课";
            LoginWin_ICon = "Image/DSZXYGZZOC.png";
            LoginWinBackground = "Image/loginbackgroup_zxygz.png";
            m_loginBtn.Visibility = Visibility.Hidden;
            m_loginBtn1.Visibility = Visibility.Hidden;
            m_loginBtn2.Visibility = Visibility.Hidden;
            m_loginBtn3.Visibility = Visibility.Visible;
            m_loginBtn4.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows only m_loginBtn4.
        /// </summary>
        private void ApplySuiXingStyle()
        {
            Title = "帝搜随行";
            LoginWin_ICon = "Image/DSXCICON.png";
            LoginWinBackground = "Image/loginbackgroup_xc.png";
            m_loginBtn.Visibility = Visibility.Hidden;
            m_loginBtn1.Visibility = Visibility.Hidden;
            m_loginBtn2.Visibility = Visibility.Hidden;
            m_loginBtn3.Visibility = Visibility.Hidden;
            m_loginBtn4.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 获取验证码(UCD)
        /// </summary>
        private void RefreshCaptchaImage()
        {
            GetCaptcha();
        }


        /// <summary>
        /// 登录按钮文字循环追加(UCD)
        /// </summary>
        private void AppendLoginBtnText()
        {
            // Each call adds one "a" until the text reaches 10 characters, and the next call
            // clears it. For example, calls 1 to 10 give lengths 1 to 10 and call 11 gives "", so
            // the loop repeats every 11 calls.
            if ((m_loginBtnContent.Text.ToString().Length) >= 10)
            {
                m_loginBtnContent.Text = "";
                return;
            }
            m_loginBtnContent.Text = m_loginBtnContent.Text + "a";
        }

        /// <summary>
        /// 登录按钮文字循环追加(UCZ)
        /// </summary>
        private void AppendLoginBtnText1()
        {
            // Same 11-call cycle as AppendLoginBtnText, applied to m_loginBtnContent1.
            if ((m_loginBtnContent1.Text.ToString().Length) >= 10)
            {
                m_loginBtnContent1.Text = "";
                return;
            }
            m_loginBtnContent1.Text = m_loginBtnContent1.Text + "a";
        }

        /// <summary>
        /// 登录按钮文字循环追加(UCJ)
        /// </summary>
        private void AppendLoginBtnText2()
        {
            // Same cycle applied to m_loginBtnContent2.
            if ((m_loginBtnContent2.Text.ToString().Length) >= 10)
            {
                m_loginBtnContent2.Text = "";
                return;
            }
            m_loginBtnContent2.Text = m_loginBtnContent2.Text + "a";
        }

        /// <summary>
        /// 登录按钮文字循环追加(UCG)
        /// </summary>
        private void AppendLoginBtnText3()
        {
            // Same cycle applied to m_loginBtnContent3. Text already over 10 characters is cleared
            // on the next call, because the check is >=.
            if ((m_loginBtnContent3.Text.ToString().Length) >= 10)
            {
                m_loginBtnContent3.Text = "";
                return;
            }
            m_loginBtnContent3.Text = m_loginBtnContent3.Text + "a";
        }
        #endregion
    }
}
