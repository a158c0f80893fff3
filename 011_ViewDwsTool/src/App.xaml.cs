/*
 * Opens the file named by the first command-line argument, un-gzips it and splits the UTF-8 text
 * into a movie path, a title and an optional serial file path. If a serial file is named, it is
 * read. A named mutex then lets only the first running process create a ShockWaveWindow. That
 * window gets the type, path, title and serial on its public fields before app_platform.Run shows
 * it. Any failure while reading or parsing the file ends Main quietly, with no window.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;

namespace ViewDwsTool
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {


        /// <summary>
        /// Reads gunzipped bytes from source in 1 KB chunks and writes them to dest until Read
        /// returns 0. The true leaveOpen argument keeps source open after the GZipStream is
        /// disposed, so the caller's using block still owns and closes it.
        /// </summary>
        private static void Decompress(Stream source, Stream dest)
        {

            using (System.IO.Compression.GZipStream cmps = new System.IO.Compression.GZipStream(source, System.IO.Compression.CompressionMode.Decompress, true))
            {
                byte[] buffer = new byte[1024];
                int baseSize = -1;
                while ((baseSize = cmps.Read(buffer, 0, buffer.Length)) > 0) dest.Write(buffer, 0, baseSize);
            }
        }

        /// <summary>
        /// 解压从SB3文件中读出字符串
        /// </summary>
        /// <param name="fileName">sb3文件</param>
        /// <returns></returns>
        public static string DecompressFile2String(string fileName)
        {
            // A missing file or data that is not gzip throws here. Main calls this inside its try
            // block, so that exception is caught and Main exits without a window.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                using (MemoryStream output = new MemoryStream())
                {
                    Decompress(fileStream, output);
                    // The whole payload is decoded in one call, so a multi-byte UTF-8 character
                    // split across two 1 KB chunks still decodes correctly.
                    return Encoding.UTF8.GetString(output.ToArray());
                }
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            // With no argument there is nothing to open, so the process ends before any WPF object
            // is created.
            if (args == null || args.Length == 0)
                return;

            string resource_path="";
            string resource_title="";
            string resource_serial="";
            string serial_filename = "";
            try
            {
            string source_data=DecompressFile2String(args[0]);
            // The separator is this two-character string, so no field value may contain it.
            char[] charArray = { (char)0x7A, (char)0 };

            // Field 0 is the movie path, field 1 the title, and field 2, if present, the serial
            // file. Fewer than two fields throws, and Main exits before any window is created.
            String[] strArraypath = source_data.Split(new string[] { new string(charArray) }, StringSplitOptions.None);

            resource_path = strArraypath[0];
            resource_title = strArraypath[1];


            if (strArraypath.Length >2)
            {
                //当前第二个参数是dsp其序列号文件，读取之
                serial_filename = strArraypath[2];
                bool read_result =App.ReadTxtFile(serial_filename, ref resource_serial);

                // A missing or unreadable serial file does not stop playback, because the window
                // then gets an empty serial.
                if (!read_result) resource_serial = "";
            }



            // WPF allows only one Application per AppDomain, and constructing a second one throws.
            // The shared instance is therefore created only once.
            if (app_platform == null) app_platform = new System.Windows.Application();


                // Lifts the per-host limit on concurrent connections for this process.
                System.Net.ServicePointManager.DefaultConnectionLimit = int.MaxValue;

                //确保一个进程
                bool bReturn;
                // bReturn is true only when this call created the named mutex, and so owns it
                // because initiallyOwned is true. A second process started while the first is
                // running gets false and skips to the empty else branch.
                System.Threading.Mutex myobj = new System.Threading.Mutex(true, "i8UmKI9yt4i7Gg0hJkCD", out bReturn);
                if (bReturn)
                {
                    try
                    {
                        ShockWaveWindow w = new ShockWaveWindow();

                        // The type is picked from a case-insensitive extension test, so "Clip.SWF"
                        // gives SWF, and every other path, even one with no extension, gives DWS.
                        if(resource_path.ToLower().EndsWith(".swf"))
                            w.resource_type = SourceType.SWF;
                        else 
                            w.resource_type = SourceType.DWS;

                        w.resource_path = resource_path;
                        w.resource_name = resource_title;
                        w.resource_serial = resource_serial;

                        app_platform.MainWindow = w;
                        app_platform.ShutdownMode = ShutdownMode.OnMainWindowClose;
                        // Run blocks until the application shuts down. With OnMainWindowClose,
                        // that happens when w closes.
                        app_platform.Run(w);
                        myobj.ReleaseMutex();
                    }
                    catch (Exception ex)
                    {
                        ;
                    }
                    finally
                    {
                        myobj.ReleaseMutex();
                    }
                }
                else
                {
                    // 已有实例在运行
                }
            }

            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns true and puts the whole file, read as UTF-8, into re_txt_content. On any
        /// exception it returns false. The assignment happens only after ReadToEnd succeeds, so the
        /// ref argument keeps its old value on failure. The finally block closes whichever streams
        /// were opened.
        /// </summary>
        public static bool ReadTxtFile(string _file_path,ref string re_txt_content)
        {
            bool bRe = false;
            System.IO.FileStream fs = null;
            System.IO.StreamReader sr = null;
            try
            {
                fs = System.IO.File.OpenRead(_file_path);
                sr = new StreamReader(fs, Encoding.UTF8);

                re_txt_content = sr.ReadToEnd();
                bRe = true;
            }
            catch (Exception e)
            {
                bRe = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
                if (sr != null)
                {
                    sr.Close();
                }
            }
            return bRe;
        }

        /// <summary>
        /// Set by Main before the window is run, and shared by the whole process.
        /// </summary>
        public static Application app_platform = null;
    }
}
