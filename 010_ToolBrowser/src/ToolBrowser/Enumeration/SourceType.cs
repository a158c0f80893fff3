namespace ToolBrowser.Enumeration
{
    /// <summary>
    /// Kind of teaching material the browser can open. Members take implicit values from their
    /// position starting at zero, so inserting or reordering them changes the number behind every
    /// later member wherever those numbers are cast or stored.
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// mp4
        /// </summary>
        MP4,

        /// <summary>
        /// swf
        /// </summary>
        SWF,

        /// <summary>
        /// dws
        /// </summary>
        DWS,

        /// <summary>
        /// Html5
        /// </summary>
        HTML5,

        /// <summary>
        /// exe
        /// </summary>
        EXE,

        /// <summary>
        /// azw文件，指需要使用word打开的文件
        /// </summary>
        WORD,

        TEST,

        /// <summary>
        /// img图片
        /// </summary>
        IMG,

        /// <summary>
        /// mp3
        /// </summary>
        MP3,

        /// <summary>
        /// zip文件
        /// </summary>
        ZIP,

        /// <summary>
        /// xls 或 其它的表格文件
        /// </summary>
        EXCEL,

        TXT,

        /// <summary>
        /// HTML is a separate member from HTML5 and HTML3D.
        /// </summary>
        HTML,

        /// <summary>
        /// 下载产品用的到的QTP插件
        /// </summary>
        QT,

        /// <summary>
        /// 模型
        /// </summary>
        HTML3D,

        /// <summary>
        /// 问卷文件
        /// </summary>
        QUESTION,
    }
}
