using System.Windows;

namespace EditerDwsTool
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// 视频文件
        /// </summary>
        MP4,
        /// <summary>
        /// SWF 文件
        /// </summary>
        SWF,
        /// <summary>
        /// DWS 文件
        /// </summary>
        DWS,
        /// <summary>
        /// DWS2 DEWPlayer容器 DWS2文件
        /// </summary>
        HTML5,
        /// <summary>
        /// EXE
        /// </summary>
        EXE,
		/// <summary>
		/// Word
		/// </summary>
		WORD,
		/// <summary>
		/// Test
		/// </summary>
		TEST,
		/// <summary>
		/// 图片
		/// </summary>
		IMG,
		/// <summary>
		/// MP3
		/// </summary>
		MP3,
		/// <summary>
		/// zip
		/// </summary>
		ZIP,
		/// <summary>
		/// Excel
		/// </summary>
		EXCEL,
		/// <summary>
		/// 记事本文件
		/// </summary>
		TXT,
		/// <summary>
		/// 网页文件
		/// </summary>
		HTML,
        /// <summary>
        /// 录屏幕文件
        /// </summary>
        QT,
        
    }

    /// <summary>
    /// Window state the tool tracks: MAX is maximised, NOR is normal. The members take the default
    /// values 0 and 1, so adding one before NOR changes NOR's numeric value.
    /// </summary>
    public enum DSWindowState
    {
        /// <summary>
        /// Maximised window state.
        /// </summary>
        MAX,
        /// <summary>
        /// Normal window state.
        /// </summary>
        NOR,
    }
}
