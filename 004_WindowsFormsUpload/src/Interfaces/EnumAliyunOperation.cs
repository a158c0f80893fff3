/*
 * Two cloud operation kinds: question upload 0, resource upload 1.
 */
namespace WindowsFormsUpload.Interfaces
{
    public enum EnumAliyunOperation
    {
        AliyunOperationUploadQuestion = 0,
        AliyunOperationUploadResource = 1
    }
}
