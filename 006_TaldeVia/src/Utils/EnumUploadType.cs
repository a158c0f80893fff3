/*
 * Tells config entries that are single files apart from directories that must be expanded.
 */
namespace TaldeVia.Utils
{
    public enum EnumUploadType
    {
        UploadTypeFile = 0,
        UploadTypeDirectory = 1
    }
}
