/*
 * Holds process-wide static settings for the add-in: the slide width and height, an integer named
 * IEndPoint, the PowerPoint application instance, a keyed table of TeachModel upload records and a
 * version string. The width, height and application stay 0 and null until other code assigns them,
 * and only code in this assembly can set the two dimensions.
 */
using Microsoft.Office.Interop.PowerPoint;
using LessonPreparationToolAddIn.Model.UdpModel;
using System.Collections.Generic;

namespace LessonPreparationToolAddIn.ObvoTor
{
    class StaticParam
    {
        /// <summary>
        /// PPT宽度
        /// </summary>
        public static int SlideWidth
        {
            get;
            internal set;
        }

        /// <summary>
        /// PPT高度
        /// </summary>
        public static int SlideHeight
        {
            get;
            internal set;
        }

        public static int IEndPoint = 38321;

        /// <summary>
        /// PPT实例
        /// </summary>
        public static Microsoft.Office.Interop.PowerPoint.Application app = null;

        /// <summary>
        /// 学科版目录上传信息
        /// </summary>
        public static Dictionary<string, TeachModel> DirUploadInfo = new Dictionary<string, TeachModel>();

        public static string s_Verion = "";

    }
}
