/*
 * Selects what a snap progress update sets: count 0 or index 1.
 */
namespace WindowsFormsUpload.Interfaces
{
    public enum EnumUpdateSnapProcessType
    {
        UpdateSnapCount = 0,
        UpdateSnapIndex = 1
    }
}
