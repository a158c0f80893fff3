namespace ViewDwsTool
{
    /// <summary>
    /// Values run 0 to 13 by declaration order; reordering members changes their numeric values.
    /// </summary>
    public enum SourceType
    {
        MP4,//视频
        SWF,//Flash动画
        DWS,//模拟实训
        HTML5,//动画
        EXE,//运行程序
        WORD,//WORD打开
        TEST,//测试
        IMG,//水晶图片文件
        MP3,//mp3
        ZIP,//压缩包
        EXCEL,//excel
        TXT,//文本
        HTML,//html
        QT//qt
    }
}
