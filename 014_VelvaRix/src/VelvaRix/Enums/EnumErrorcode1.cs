/*
 * Declares two enums: error codes whose members differ in value from EnumErrorCode's same-named
 * members, and two progress-update kinds.
 */
namespace VelvaRix.Enums
{
    public enum EnumErrorCode1
    {
        NULLJSONPARAMS = 0x00, // 传入JSON字段中有空值
        ERRORNORMAL = 0x01,
        ERROROTHER = 0x02,
        ErrorSucc = 0x03,
        ErrorNullParameters = 0X04,//空输入参数
        ErrorOther = 0X05,//其他错误

    }
    public enum EnumUpdateProgressType
    {
        EnumMaximumUpdate = 0x00, // （按实际数量）
        EnumValueUpdate = 0x01, // 完成数量
    }
}
