namespace WindowsFormsUpload.Utils
{
    /// <summary>
    /// These values also travel as plain ints, and Upload returns 4 for ErrorOther. Keep existing
    /// numbers fixed and add new codes at the end.
    /// </summary>
    public enum EnumErrorCode
    {
        ErrorSucc = 0,
        ErrorNullParameters = 1, //参数为空
        ErrorFileNotExists = 2,//文件不存在
        ErrorBehaviorNull = 3,//传入的操作类型为空
        ErrorOther = 4,//其他错误
        ErrorCreateZipFail = 5,//生成zip文件失败
        Error07Save2PdfNotExists = 6,//没有导出pdf文件
        ErrorAliyunSdkWrong = 7,//OSSSDK-dll存在问题
        ErrorUploadFileFail = 8,//上传文件失败

        ErrorXml = 9,//exportxml文件错误
        ErrorXmlRootNameIsnotSame = 10,//exportxml文件里的root name不一致

        ArgumentsCountInvalid = 11, //json或图片为空

        JsonToXmlFail = 12, //json转xml失败

        XmlCombineFail = 13,//xml合成失败

        ExceptionOccurs = 14, //发生异常

        IsValidStructureExceptionOccurs = 15,//发生异常

        InstallJsonExceptionOccurs = 16,//发生异常

        NullParameters = 17, // 参数为空

        IsValidStructureNullParameters = 18, // 参数为空

        DownloadPngNullParameters = 19, // 参数为空

        InstallJsonNullParameters = 20, // 参数为空

        DownloadJsonFail = 21, // 下载json文件失败

        DownloadPngFail = 22, // 下载png文件失败

        TempDataXmlFileNotExist = 23, // TempData.xml文件不存在

        InvalidStructureData = 24,

        StructureDataCountIsZero = 25
    }
}
