/*
 * Appends one UTF-8 line to a log file on each Write call, opening and closing the file every
 * time. When LogFile is empty, the first call picks a new GUID-named .log file in the temp
 * directory, and later calls on the same instance reuse that file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;

using TaldeVia.Utils;

namespace TaldeVia.Utils
{
    class LogWriter
    {
        #region CONSTANTS

        public string LogFile = string.Empty;
        #endregion

        #region METHODS

        public void Write(string info)
        {
            if(string.IsNullOrEmpty(LogFile))
            {
                LogFile = Path.GetTempPath();
                // A backslash is added only when the temp path lacks one, so the GUID name becomes
                // its own path segment.
                LogFile += (LogFile.EndsWith("\\") ? "" : "\\");
                LogFile += Guid.NewGuid().ToString() + ".log";
            }
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                if(fs == null)
                {
                    fs = new FileStream(LogFile, FileMode.Append, FileAccess.Write);
                }
                if(sw == null)
                {
                    sw = new StreamWriter(fs, Encoding.UTF8);
                }

                sw.WriteLine(info);
            }
            catch(Exception)
            {
            }
            finally
            {
                // The writer is closed before the stream so its buffered text reaches the file
                // first.
                if(null != sw)
                {
                    sw.Flush();
                    sw.Close();
                }
                if(null != fs)
                {
                    fs.Close();
                }
            }
        }

        #endregion
    }
}
