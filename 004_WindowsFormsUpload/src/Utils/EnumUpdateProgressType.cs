/*
 * Selects whether a progress update sets the maximum (the file count) or the current value.
 */
namespace WindowsFormsUpload.Utils
{
    public enum EnumUpdateProgressType
    {
        EnumMaximumUpdate = 0,//设定显示上传文件的数量
        EnumValueUpdate = 1,  //显示进度
    }
}
