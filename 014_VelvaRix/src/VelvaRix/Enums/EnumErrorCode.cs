namespace VelvaRix.Enums
{
    /// <summary>
    /// Values are fixed explicitly from 0x00 to 0x19 with no gaps, so reordering or adding members
    /// never shifts existing numbers that callers receive.
    /// </summary>
    public enum EnumErrorCode
    {
        ErrorSucc = 0x00, // 成功
        ErrorNullParameters = 0x01, // 传入JSON字段中有空值
        ErrorFileNotExists = 0x02, // 文件不存在
        ErrorBehaviorNull = 0x03, // 传入行为为空
        ErrorOther = 0x04, // 其他错误
        ErrorCreateZipFail = 0x05, //生成批处理失败
        Error07Save2PdfNotExists = 0x06, //07保存为PDF不存在
        ErrorAliyunSdkWrong = 0x07, // 阿里云SDK返回错误
        ErrorUploadFileFail = 0x08, // 上传OSS文件失败
        ErrorXml = 0x09, //XML解析异常
        ErrorXmlRootNameIsnotSame = 0x0A,
        ArgumentsCountInvalid = 0x0B,//输入参数个数不对
        JsonToXmlFail = 0x0C,//Json转换为xml异常抛出
        XmlCombineFail = 0x0D,//xml字符串拼接成XmlDocument对象失败
        ExceptionOccurs = 0x0e,//异常
        IsValidStructureExceptionOccurs = 0x0f,//测评效验方法异常发生
        InstallJsonExceptionOccurs = 0x10, //解析问式中考json文件发生异常
        NullParameters = 0x11, //传入的输入参数json为空
        IsValidStructureNullParameters = 0x12, //传入的输入参数json为空	
        DownloadPngNullParameters = 0x13, //下载图片传入的输入参数为空
        InstallJsonNullParameters = 0x14, //解析问卷中考json文件传入的输入参数为空
        DownloadJsonFail = 0x15, //生成的中间结果保存文件写失败
        DownloadPngFail = 0x16, //下载图片失败
        TempDataXmlFileNotExist = 0x17,//测评效验方法临时数据文件不存在
        InvalidStructureData = 0x18,//调用测评时输入参数中xml格式模板数据格式不正确
        StructureDataCountIsZero = 0x19,//调用测评时输入参数中结构化数据个数为0
    }
}
