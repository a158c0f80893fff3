/*
 * Progress callback given to the uploaders: total as text, value as double.
 */
namespace WindowsFormsUpload.Interfaces
{
    public delegate void ChangeProgressBar(string total, double value);
}
