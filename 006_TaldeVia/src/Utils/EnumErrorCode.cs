/*
 * Numeric codes that Program stores in method_ret and returns as the exit code, e.g. 16 after
 * three failed upload attempts.
 */
namespace TaldeVia.Utils
{
    /// <summary>
    /// 错误码定义
    /// </summary>
    public enum EnumErrorCode
    {
        ErrorSucc = 0,
        ErrorNullParameters = 1,
        /// <summary>
        /// ErrorInvalidParameters shares the value 1 with ErrorNullParameters, so the two cannot be
        /// told apart once cast to int.
        /// </summary>
        ErrorInvalidParameters = 1,
        ErrorCookieInfoIsNull = 2,

        ErrorFileNotExists = 3,
        ErrorPathNotExists = 4,
        ErrorOther = 5,
        ErrorCreateZipFail = 6,
        ErrorSerializeFail = 7,

        ErrorConfigFileContentIsNull = 8,

        ErrorOssDomainNameWrong = 9,
        ErrorGetOssInfoFail = 10,
        ErrorGetOssInfoIsNull = 11,
        ErrorGetOssInfoBucketNameIsNull = 12,
        ErrorGetAssignFailed = 13,
        ErrorSerializeAssignFailed = 14,
        ErrorUpdateAssignFailed = 15,
        ErrorUploadAliyunFailed = 16,
        ErrorInvalidFileId = 17,
    }
}
