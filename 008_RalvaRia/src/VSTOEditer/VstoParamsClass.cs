using RalvaRia.VSTOEditer;

namespace RalvaRia.VSTOEditer
{
    /// <summary>
    /// Holds the page container, window and size handed to the embedded editor; setters are
    /// internal so only this assembly fills them in.
    /// </summary>
    public class VstoParamsClass
    {
        /// <summary>
        /// 父Grid，即该页面的容器
        /// </summary>
        public System.Windows.Controls.Grid ParentG { get; internal set; }
        /// <summary>
        /// PelleMexWindow页面
        /// </summary>
        public PelleMexWindow Dspl { get; internal set; }
        /// <summary>
        /// 页面宽度
        /// </summary>
        public double DsplWidth { get; internal set; }
        /// <summary>
        /// 页面高度
        /// </summary>
        public double DsplHeight { get; internal set; }
    }
}
