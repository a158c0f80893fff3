/*
 * Holds monitoring state for a slide show session in plain public fields, not data-contract
 * members. Only pptStartOREnd gets a starting value; the rest keep their defaults (false, 0, null)
 * until set.
 */
using LessonPreparationToolAddIn.Enumeration;
using Microsoft.Office.Interop.PowerPoint;
using Core = Microsoft.Office.Core;
using System.Windows;

namespace LessonPreparationToolAddIn.Model.UdpModel
{
    public class JSZSModel
    {
        public bool monitor_flag;//是否监控
        public PPTStartOREnd pptStartOREnd;//点击最开始end表示文档已经点击关闭按钮,start点击开始菜单的幻灯片放映，没有点击结束放映按钮,ISNULL表示刚刚启动程序还没有点击过start
        public int all_count;//幻灯片总的页数
        /// <summary>
        /// Typed as object, so a reader must cast it to use it as a page number.
        /// </summary>
        public object current_position;//当前播放tool的第几页
        public string url_address;//用户请求的ip地址
        public string sp_tittle;//学科专业
        public string teachingType;//备课还是授课状态
        public string full_name;
        public string office_version;//判断office 2007 还是2010

        public JSZSModel()
        {
            pptStartOREnd = PPTStartOREnd.ISNULL;//准备播放
        }

    }
}
