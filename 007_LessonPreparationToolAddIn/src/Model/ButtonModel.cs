/*
 * Builds the data behind one button: for a given button name it sets name and label, looks up a
 * module ID in one fixed table and an image path in another, and loads bitmaps from disk under the
 * configured base path. The named constructor fills both tables first, then reads each image file
 * through CopyBitmap, which copies the decoded image so no file stream stays attached to it. Two
 * names load extra images: 时间起 gets a first and a current image, and 登录 gets a login and a
 * sign-out image. The remaining members are plain accessors that callers may set after
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LessonPreparationToolAddIn.ObvoTor;
using System.IO;

namespace LessonPreparationToolAddIn.Model
{
    /// <summary>  
    /// 按钮模型类
    /// </summary>  
    public class ButtonModel
    {
        /// <summary>  
        /// 按钮图片路径
        /// </summary>  
        string s_Path;
        /// <summary>  
        /// id
        /// </summary>  
        private string id;

        /// <summary>  
        /// 按钮的标签名
        /// </summary>  
        private string label;
        /// <summary>  
        /// 模块ID
        /// </summary>  
        private string module_id;
        /// <summary>  
        /// 按钮的名字
        /// </summary>  
        private string name;
        /// <summary>  
        /// 按钮对应的model
        /// </summary>  
        private object model;
        /// <summary>  
        /// 按钮图片
        /// </summary>  
        private System.Drawing.Bitmap b_image;
        /// <summary>  
        /// 按钮图片
        /// </summary>  
        private System.Drawing.Bitmap b_image_first;
        /// <summary>  
        /// 按钮图片
        /// </summary>  
        private System.Drawing.Bitmap b_image_current;
        /// <summary>  
        /// 按钮图片
        /// </summary>  
        private System.Drawing.Bitmap b_image_login;
        /// <summary>  
        /// 按钮图片
        /// </summary>  
        private System.Drawing.Bitmap b_image_signout;
        //对应关系
        /// <summary>  
        /// 模块与CRM模块对应
        /// </summary>  
        private Dictionary<string, string> d_crm;
        /// <summary>  
        /// 模块与图片路径对应
        /// </summary>  
        private Dictionary<string, string> d_image_path;
        /// <summary>  
        /// 按钮按下方式
        /// </summary>  
        private StartType b_starttype;
        /// <summary>  
        /// 登录标志
        /// </summary>  
        private bool b_login_flag;
        /// <summary>  
        /// 按钮模型类构造函数
        /// </summary>  
        public ButtonModel()
        {
            #region 对应关系
            // The base path is read once here; strings are immutable, so a later change to
            // SystemConfigInfo.s_Path does not reach an existing instance. This constructor leaves
            // module_id and every bitmap null, and Model starts as a non-null placeholder object.
            s_Path = SystemConfigInfo.s_Path;
            id = "";
            label = "";
            name = "";
            model = new object();
            //初始化一个字典
            d_crm = new Dictionary<string, string>()
            {
                {"K12备课","808cb191-8f21-6a61-1453-5484fb1fb66e"},
                {"读写备课","b7ed4f7f-0335-eefd-03c9-c50499f10b81"},
                {"课件","8b5f0c4e-bf68-2189-1c09-ec83f14e62e8"},
                {"作战备课","6539e4fa-cf1b-0f68-9728-9bdfe789e734"},
                {"中学备课","6539e4fa-cf1b-0f68-9728-9bdfe789e734"},
                {"备课资料","9f9fcc2f-4c1b-4764-3e73-08fbd62be0ab"},
                {"时间起","f75b3c39-b8ee-7cfa-8d55-6b042ad6bb6d"},
                {"用户管理","35ceb3b4-f71c-93e3-ec49-5577bacb4d74"},
                {"登录","7ce97a6d-ad47-35c5-41bf-60fd19c5c37d"}
            };
            //初始化图片路径
            d_image_path = new Dictionary<string, string>()
            {
                {"K12备课","Skin\\Assets\\k12.png"},
                {"读写备课","Skin\\Assets\\dxkj.png"},
                {"课件","Skin\\Assets\\kjk.png"},
                {"作战备课","Skin\\Assets\\zzbk.png"},
                {"中学备课","Skin\\Assets\\zxbk.png"},
                {"备课资料","Skin\\Assets\\bkzl.png"},
                {"时间起","Skin\\Assets\\timing_normal.png"},
                {"登录","Skin\\Assets\\login_normal.png"},
                {"时间起_first","Skin\\Assets\\timing_press.png"},
                {"时间起_press","Skin\\Assets\\timing_press.png"},
                {"登录_normal","Skin\\Assets\\login_normal.png"},
                {"登出","Skin\\Assets\\signout.png"},
                {"用户管理","Skin\\Assets\\user_normal.png"}
            };
            #endregion
        }
        /// <summary>  
        /// 按钮模型类构造函数
        /// </summary>  
        public ButtonModel(string temp_name)
        {
            #region 对应关系
            // Same setup as the parameterless constructor; both tables must be filled before the
            // lookups below, which index them by temp_name.
            s_Path = SystemConfigInfo.s_Path;
            id = "";
            label = "";
            name = "";
            model = new object();
            //初始化一个字典
            d_crm = new Dictionary<string, string>()
            {
                {"K12备课","808cb191-8f21-6a61-1453-5484fb1fb66e"},
                {"读写备课","b7ed4f7f-0335-eefd-03c9-c50499f10b81"},
                {"课件","8b5f0c4e-bf68-2189-1c09-ec83f14e62e8"},
                {"作战备课","6539e4fa-cf1b-0f68-9728-9bdfe789e734"},
                {"中学备课","6539e4fa-cf1b-0f68-9728-9bdfe789e734"},
                {"备课资料","9f9fcc2f-4c1b-4764-3e73-08fbd62be0ab"},
                {"时间起","f75b3c39-b8ee-7cfa-8d55-6b042ad6bb6d"},
                {"用户管理","35ceb3b4-f71c-93e3-ec49-5577bacb4d74"},
                {"登录","7ce97a6d-ad47-35c5-41bf-60fd19c5c37d"}
            };
            //初始化图片路径
            d_image_path = new Dictionary<string, string>()
            {
                {"K12备课","Skin\\Assets\\k12.png"},
                {"读写备课","Skin\\Assets\\dxkj.png"},
                {"课件","Skin\\Assets\\kjk.png"},
                {"作战备课","Skin\\Assets\\zzbk.png"},
                {"中学备课","Skin\\Assets\\zxbk.png"},
                {"备课资料","Skin\\Assets\\bkzl.png"},
                {"时间起","Skin\\Assets\\timing_normal.png"},
                {"登录","Skin\\Assets\\login_normal.png"},
                {"时间起_first","Skin\\Assets\\timing_press.png"},
                {"时间起_press","Skin\\Assets\\timing_press.png"},
                {"登录_normal","Skin\\Assets\\login_normal.png"},
                {"登出","Skin\\Assets\\signout.png"},
                {"用户管理","Skin\\Assets\\user_normal.png"}
            };
            #endregion
            // Name and label both take the lookup key, so they stay equal unless a caller changes
            // one later.
            name = temp_name;
            label = temp_name;
            // A name missing from d_crm leaves Module_id null rather than throwing; for example 登出
            // is a key only in d_image_path, so it gets an image path but no module ID.
            if (d_crm.ContainsKey(temp_name))
            {
                Module_id = d_crm[temp_name].ToString();
            }
            // Unlike the d_crm check above, this indexer is unguarded, so a name absent from
            // d_image_path throws KeyNotFoundException before any file is opened. The path is
            // plain concatenation: with s_Path "C:\App\" the name K12备课 gives
            // C:\App\Skin\Assets\k12.png.
            string s = s_Path + d_image_path[temp_name];
            // String.Equals is an ordinal comparison, so only the exact name 时间起 takes this
            // branch.
            if (temp_name.Equals("时间起"))
            {
                #region 从本地路径加载首图片
                // Keys are built by suffix, so 时间起 + "_first" gives 时间起_first. Both _first and
                // _press map to timing_press.png, so B_image_first and B_image_current end up as
                // two separate bitmaps of one file. These opens are not preceded by File.Exists,
                // so a missing file throws FileNotFoundException out of the constructor.
                using (Stream st = new FileStream(s_Path + d_image_path[temp_name + "_first"], FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The Bitmap is copied from the stream's image, so it does not depend on the
                    // stream that is closed right after.
                    B_image_first = CopyBitmap(st);
                    st.Close();
                }
                using (Stream st1 = new FileStream(s_Path + d_image_path[temp_name + "_press"], FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    B_image_current = CopyBitmap(st1);
                    st1.Close();
                }
                #endregion
            }
            else if (temp_name.Equals("登录"))
            {
                // The login name loads two images, login_normal.png into B_image_login and
                // signout.png into B_image_signout; as above, a missing file throws.
                using (Stream st = new FileStream(s_Path + d_image_path["登录_normal"], FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    B_image_login = CopyBitmap(st);
                    st.Close();
                }
                using (Stream st1 = new FileStream(s_Path + d_image_path["登出"], FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    B_image_signout = CopyBitmap(st1);
                    st1.Close();
                }
            }
            // The main image is loaded last and only if its file exists; if it does not, B_image
            // stays null, while the branch images above have already been loaded or have thrown.
            if (File.Exists(s))
            {
                // FileShare.ReadWrite lets this open succeed even while another handle has the
                // file open for reading or writing.
                using (Stream st = new FileStream(s, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    B_image = CopyBitmap(st);
                    st.Close();
                }
            }
        }


        /// <summary>
        /// Decodes the stream, from its current position, into a temporary Bitmap and returns a new
        /// Bitmap made from it. The temporary one is disposed when the using block ends, and the
        /// caller owns the returned copy and is responsible for disposing it. Data that is not a
        /// valid image makes the Bitmap constructor throw ArgumentException.
        /// </summary>
        private static Bitmap CopyBitmap(Stream st)
        {
            using (Bitmap tmp = new Bitmap(st))
            {
                return new Bitmap(tmp);
            }
        }

        /// <summary>  
        /// 按钮id
        /// </summary>  
        public String Id
        {
            // Both constructors set this to an empty string, and nothing else in this class
            // assigns it.
            get { return id; }
            set { id = value; }
        }


        /// <summary>  
        /// 按钮的标签名
        /// </summary>  
        public String Label
        {
            get { return label; }
            set { label = value; }
        }

        /// <summary>  
        /// 按钮的名字
        /// </summary>  
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>  
        /// 按钮对应的model
        /// </summary>  
        public object Model
        {
            get { return model; }
            set { model = value; }
        }

        /// <summary>  
        /// 按钮的图片
        /// </summary>  
        public System.Drawing.Bitmap B_image
        {
            // Null after the parameterless constructor, or when the image file for the name did
            // not exist.
            get { return b_image; }
            set { b_image = value; }
        }
        /// <summary>  
        /// 按钮的图片
        /// </summary>  
        public System.Drawing.Bitmap B_image_first
        {
            // Only the 时间起 path of the named constructor fills this; all other names leave it
            // null.
            get { return b_image_first; }
            set { b_image_first = value; }
        }
        /// <summary>  
        /// 按钮的图片
        /// </summary>  
        public System.Drawing.Bitmap B_image_current
        {
            // Filled only for 时间起, from the same file as B_image_first but as a separate bitmap.
            get { return b_image_current; }
            set { b_image_current = value; }
        }
        /// <summary>  
        /// 按钮的图片
        /// </summary>  
        public System.Drawing.Bitmap B_image_login
        {
            // Filled only when the button name is 登录; null otherwise.
            get { return b_image_login; }
            set { b_image_login = value; }
        }
        /// <summary>  
        /// 按钮的图片
        /// </summary>  
        public System.Drawing.Bitmap B_image_signout
        {
            // Filled only when the button name is 登录; null otherwise.
            get { return b_image_signout; }
            set { b_image_signout = value; }
        }

        /// <summary>  
        /// 按钮按下方式
        /// </summary>  
        internal StartType B_starttype
        {
            // Neither constructor assigns this, so it holds the default value of StartType until a
            // caller sets it.
            get { return b_starttype; }
            set { b_starttype = value; }
        }

        /// <summary>  
        /// 登录标志
        /// </summary>  
        internal bool B_login_flag
        {
            // False until a caller sets it; nothing in this class reads or writes it.
            get { return b_login_flag; }
            set { b_login_flag = value; }
        }
        /// <summary>  
        /// 按钮的模块ID
        /// </summary>  
        public String Module_id
        {
            // Null after the parameterless constructor and for names absent from d_crm.
            get { return module_id; }
            set { module_id = value; }
        }
    }
}
