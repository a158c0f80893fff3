/*
 * Routes digital-pen points, keyed by each student's device MAC address, into per-question answer
 * cards, and turns finished answer areas into answers reported for the whole class. GetPaperInfo
 * rebuilds the per-MAC cards from the server layout. SetScanBinary and SetMacBinaryCode pick the
 * card number a MAC writes to, and AddWritePointData feeds points only into that card. One
 * background thread drains m_upload_data_collection: objective areas go as point strings to a
 * recognition service, while others are drawn to an image, uploaded and registered, and each
 * result lands in the area's m_answer. SendAnsToServer then posts every non-empty answer of every
 * student.
 */
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest;
using RalvaRia.UpLoadAndDownLoad;
using RalvaRia.WindowsAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace RalvaRia.SyreMex.Tool.ClassroomTestHWBRecTool
{
    /// <summary>
    /// Holds the per-student answer state for one test paper and runs the upload worker. Callers
    /// reach it through the static m_CTHWBRTool instance, so every method below shares the same
    /// dictionaries, temp folder and upload thread.
    /// </summary>
    public  class ClassroomTestHWBRecTool
    {
        /// <summary>
        /// Created when the type is first used. Its constructor starts the upload thread and
        /// empties the temp image folder, so touching this field has those side effects.
        /// </summary>
        public static ClassroomTestHWBRecTool m_CTHWBRTool = new ClassroomTestHWBRecTool();

        /// <summary>
        /// Used in the GetPaperInfo request, in each card's m_zujuanid and in the ques_id_char
        /// field of SendAnsToServer. Set it before calling GetPaperInfo, because the cards are
        /// built for whatever value it holds then.
        /// </summary>
        public string m_CurrentTestPaperID;  //当前测试卷的id

        /// <summary>
        /// Producer side is public. The single consumer is SendDataToServer, whose Take blocks
        /// while the collection is empty, so items are processed one at a time in the order they
        /// were added.
        /// </summary>
        public BlockingCollection<AnswerCardArea> m_upload_data_collection; //上传试题的集合   将需要识别的答题区上传到服务器进行识别   主观题夹图片上传到oss  客观题调用识别接口结果回来直接做保存上报  

        /// <summary>
        /// Runs SendDataToServer for the life of the process. As a background thread it does not
        /// keep the application alive on exit.
        /// </summary>
        private Thread m_upload_data_thread;//上传试题的线程

        /// <summary>
        /// Inner keys are card numbers as strings, "1" to "n", built by GetPaperInfo. They are
        /// looked up with the int from m_mac_binarycode converted by ToString, so the two maps must
        /// use the same numbering.
        /// </summary>
        private Dictionary<string, Dictionary<string, AnswerCard>> m_paper_info_dic;//key是mac地址   value是学生当前此时间段的试题答题卡信息 key试题id   Value试题

        /// <summary>
        /// A value of 0 means no card is selected for that MAC, and AddWritePointData then drops
        /// its points. A nonzero value must match an inner key of m_paper_info_dic for that MAC.
        /// </summary>
        private Dictionary<string, int> m_mac_binarycode; //记录当前的mac地址对应 点击书写的按钮 对应的那道试题

        /// <summary>
        /// Rendered answer images are written here under GUID names before upload. Names are
        /// appended directly, so the path keeps its trailing slash.
        /// </summary>
        private string m_uploadtemppath;//上传图片的文件夹

        /// <summary>
        /// SendDataToServer clears this flag when it takes an item. It sets it back only after
        /// finishing an item and finding the collection empty, so true means the queue was drained
        /// at that moment.
        /// </summary>
        public bool m_canuploadresult;

        /// <summary>
        /// SavePicAndSendToServer draws subjective strokes with this pen. SavePicAndSendToServer2
        /// replaces the field with a 25-wide pen, and any drawing done afterwards uses that width.
        /// </summary>
        private Pen m_pen;//用来画答题区的画笔

        /// <summary>
        /// Static, so it is shared across instances. SetMacBinaryCode, SetScanBinary and
        /// AddWritePointData take it, so a card switch and the routing of a point do not
        /// interleave.
        /// </summary>
        private static object objLock = new object();

        public ClassroomTestHWBRecTool()
        {
            // Default paper id, kept until a caller assigns m_CurrentTestPaperID.
            m_CurrentTestPaperID = "1071374_2016101214560_538";
            m_upload_data_collection = new BlockingCollection<AnswerCardArea>();
            m_paper_info_dic = new Dictionary<string, Dictionary<string, AnswerCard>>();
            m_mac_binarycode = new Dictionary<string, int>();
            // The image folder sits under the executable's directory. The path is built with
            // forward slashes.
            m_uploadtemppath = Application.StartupPath + "/EduWin/image/handwritetemp/";
            m_canuploadresult = true;
            m_pen = new Pen(Color.Black, 5);
            // The worker starts here and immediately blocks in Take until the first area is
            // queued.
            m_upload_data_thread = new Thread(SendDataToServer);
            m_upload_data_thread.IsBackground = true;
            m_upload_data_thread.Start();
            m_pen.StartCap = LineCap.Round;
            m_pen.EndCap = LineCap.Round;
            // On start the folder is either created or emptied, so image files left from an
            // earlier run are removed.
            if (!Directory.Exists(m_uploadtemppath))
            {
                Directory.CreateDirectory(m_uploadtemppath);
            }
            else
            {
                DeleteFolder(m_uploadtemppath);
            }
        }

        /// <summary>
        /// Removes everything inside path but not path itself. Files marked ReadOnly get their
        /// attributes reset first, because File.Delete refuses read-only files. A subdirectory that
        /// directly holds files is emptied by recursion and then removed with the non-recursive
        /// Directory.Delete.
        /// </summary>
        public void DeleteFolder(string path)
        {
            foreach (string d in Directory.GetFileSystemEntries(path))
            {
                if (File.Exists(d))
                {

                    FileInfo fileInfo = new FileInfo(d);
                    // The read-only test works on the attribute flags' string form, for example
                    // "ReadOnly, Archive".
                    if (fileInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo.Attributes = FileAttributes.Normal;
                    File.Delete(d);

                }
                else
                {
                    DirectoryInfo direcInfo = new DirectoryInfo(d);
                    if (direcInfo.GetFiles().Length != 0)
                    {

                        DeleteFolder(direcInfo.FullName);///递归删除子文件夹 

                    }
                    Directory.Delete(d);

                }
            }

        }

        /// <summary>
        /// 上传数据到服务器   无论主观题 还是客观题 都需要 提交到服务器进行处理
        /// </summary>
        private void SendDataToServer()
        {
            // Loops forever on the background thread. The catch swallows any exception from one
            // item, so a failed upload or recognition does not end the worker.
            while (true)
            {
                try
                {
                    // Blocks until an item is available. Items are handled strictly one after
                    // another, including the retry sleeps inside the senders.
                    AnswerCardArea data = m_upload_data_collection.Take();
                    m_canuploadresult = false;
                    // Question type 1 is sent as raw points for recognition. Every other type is
                    // rendered to an image and stored as a resource.
                    if (data.m_ques_type == 1)//客观题直接提交到识别服务器
                    {
                        SendDataToRecognition(data);
                    }
                    else//主观题夹图片传oss
                    {
                        SavePicAndSendToServer(data);
                    }
                    // The flag goes back to true only when nothing is left after this item. An
                    // item added during processing keeps it false until that item is done.
                    if (m_upload_data_collection.Count == 0)
                    {
                        m_canuploadresult = true;
                    }
                }
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// 上传数据做描点画线  不缩放
        /// </summary>
        private void SavePicAndSendToServer2(AnswerCardArea data)
        {
            // Renders the area at full pen resolution. Each point is shifted so the area's
            // top-left lands at (25,25) on a canvas 50 pixels larger than the area. The ink's
            // bounding box is cropped with a 25-pixel margin and centred on a square canvas 100
            // pixels larger than the longer side. The result is resized to 128x128, saved as PNG
            // and posted through UploadImage.
            double w = data.m_w ;
            double h = data.m_h;
            PointF fir = new PointF(0, 0);
            // The "B" GUID format gives a braced name such as "{...}", upper-cased, so each render
            // gets a new file name.
            string namestr = System.Guid.NewGuid().ToString("B").ToUpper() + ".png";
            m_pen = new Pen(Color.Black, 25);
            m_pen.StartCap = LineCap.Round;
            m_pen.EndCap = LineCap.Round;
            try
            {
                // Example: an area with m_w=300 and m_h=200 gets a 350x250 canvas.
                using (Bitmap new_map = new Bitmap((int)w + 50, (int)h + 50))//按照当前提供的x和 y以及平滑系数 截取图片数据
                {
                    Graphics temp_graphics = Graphics.FromImage(new_map);
                    temp_graphics.Clear(Color.White);
                    temp_graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    int count = data.m_data.Count;
                    // The minimum starts at the canvas size and the maximum at zero, so the first
                    // point sets both. Points with p equal to 0 also widen the box, because the
                    // bounds are updated before the pressure test.
                    Point m_min = new Point((int)w + 50, (int)h + 50);
                    Point m_max = new Point(0, 0);
                    for (int i = 0; i < count; i++)
                    {
                        HandWritePointData pressentrain = data.m_data[i];
                        // Example: with m_lx=100 and m_ly=50, the point (110,90) maps to (35,65).
                        HandWritePointData fresentrain = new HandWritePointData { p = pressentrain.p, x = pressentrain.x - (int)data.m_lx + 25, y = pressentrain.y - (int)data.m_ly + 25 };
                        if (fresentrain.x <= m_min.X)
                        {
                            m_min.X = fresentrain.x;
                        }
                        if (fresentrain.y <= m_min.Y)
                        {
                            m_min.Y = fresentrain.y;
                        }
                        if (fresentrain.x >= m_max.X)
                        {
                            m_max.X = fresentrain.x;
                        }
                        if (fresentrain.y >= m_max.Y)
                        {
                            m_max.Y = fresentrain.y;
                        }
                        // Nonzero pressure means the pen is down. A point draws a segment only
                        // when the previous raw point also had nonzero pressure. The first point,
                        // or a point after a pen-up, only sets the start of a new stroke.
                        if (fresentrain.p != 0)
                        {

                            //这里开始描点
                            if (i == 0)
                            {
                                fir = new PointF(fresentrain.x, fresentrain.y);
                            }
                            else
                            {
                                if (data.m_data[i - 1].p == 0)
                                {
                                    fir = new PointF(fresentrain.x, fresentrain.y);
                                }
                                else
                                {
                                    temp_graphics.DrawLine(m_pen, fir, new PointF(fresentrain.x, fresentrain.y));
                                    fir = new PointF(fresentrain.x, fresentrain.y);
                                }
                            }
                        }
                    }
                    // The crop starts 25 pixels before the leftmost and topmost ink and adds 25 on
                    // each side. Ink spanning x 35..135 and y 65..125 gives a 150x110 crop taken
                    // from (10,40).
                    Image scuttlmapimg = cutImage(new_map, new Point(m_min.X - 25, m_min.Y - 25), m_max.X - m_min.X + 50, m_max.Y - m_min.Y + 50);
                    int temp = 0;
                    // The longer side of the ink box sets the square size, so the aspect ratio
                    // survives the later resize to 128x128.
                    if (m_max.Y - m_min.Y >= m_max.X - m_min.X)
                    {
                        temp = m_max.Y - m_min.Y;
                    }
                    else
                    {
                        temp = m_max.X - m_min.X;
                    }
                    // Continuing the example: the longer side is 100, so the square is 200x200.
                    temp = temp + 100;
                    using (Bitmap m_temp_answer_img = new Bitmap(temp, temp))
                    {
                        Graphics m_temp_anser_graphics = Graphics.FromImage(m_temp_answer_img);
                        m_temp_anser_graphics.Clear(Color.White);
                        //开始计算图片
                        m_temp_anser_graphics.DrawImage(scuttlmapimg, (int)((temp - m_max.X + m_min.X - 25) * 0.5), (int)((temp - m_max.Y + m_min.Y - 25) * 0.5));
                        // KiResizeImage returns null on failure. Save then throws, and the catch
                        // below logs the error.
                        Bitmap temp_last_answer = KiResizeImage(m_temp_answer_img, 128, 128, 0);
                        temp_last_answer.Save(m_uploadtemppath + namestr, ImageFormat.Png);
                        UploadImage(m_uploadtemppath + namestr);
                    }
               
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("发送图片到服务器异常：" + ex.Message, true);
                Console.WriteLine("发送图片到服务器异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 将src图片缩放到newW*newH，图片大小可能会改变
        /// </summary>
        /// <param name="bmp">原图</param>
        /// <param name="newW">想要生成的宽</param>
        /// <param name="newH">想要生成的高</param>
        /// <returns>Bitmap | null</returns>
        public static Bitmap KiResizeImage(Bitmap bmp, int newW, int newH, int Mode)
        {
            // Stretches the whole source onto a newW by newH bitmap with bicubic interpolation,
            // ignoring the source's aspect ratio. The caller owns the returned bitmap, and any
            // exception yields null instead of throwing.
            try
            {
                Bitmap b = new Bitmap(newW, newH);
                Graphics g = Graphics.FromImage(b);

                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(bmp, new System.Drawing.Rectangle(0, 0, newW, newH), new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.GraphicsUnit.Pixel);
                g.Dispose();
                return b;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 上传图片文件
        /// </summary>
        /// <param name="imgPath"></param>
        public void UploadImage(string imgPath)
        {
            // Posts one file as multipart/form-data to a fixed handwriting endpoint. The reply is
            // only printed to the console, and network errors propagate to the caller.
            HttpWebRequest req = WebRequest.Create("http://192.168.6.16:8080/HandWriteServer/HandWriteServlet") as HttpWebRequest;
            req.AllowAutoRedirect = true;
            req.Method = "POST";
            //分割线
            string boundary = DateTime.Now.Ticks.ToString("x");//分割符
            req.ContentType = "multipart/form-data; boundary=" + boundary;

            //定义请求体开始
            byte[] itemBoundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");// 开始区域
            byte[] endBoundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");//结束区域
            // The form file name is the text after the last backslash in imgPath.
            int pos = imgPath.LastIndexOf("\\");
            string fileName = imgPath.Substring(pos + 1);
            StringBuilder sbHeader = new StringBuilder(string.Format("Content-Disposition:form-data;name=\"file\";filename=\"{0}\";", fileName));
            byte[] postHeaderBytes = Encoding.UTF8.GetBytes(sbHeader.ToString());
            //打开文件  读入流
            FileStream fs = new FileStream(imgPath, FileMode.Open, FileAccess.Read);
            byte[] fileByte = new byte[fs.Length];
            fs.Read(fileByte, 0, fileByte.Length);
            fs.Close();
            Stream reqStream = req.GetRequestStream();
            // The body order is opening boundary, part header, raw file bytes, then closing
            // boundary with the trailing "--".
            reqStream.Write(itemBoundaryBytes, 0, itemBoundaryBytes.Length);
            reqStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
            reqStream.Write(fileByte, 0, fileByte.Length);
            reqStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
            reqStream.Close();
            HttpWebResponse httpRep = req.GetResponse() as HttpWebResponse;
            StreamReader sr = new StreamReader(httpRep.GetResponseStream(), Encoding.UTF8);
            var html = sr.ReadToEnd();
            Console.WriteLine(html);
        }

        /// <summary>
        /// 裁剪图片流
        /// </summary>
        /// <param name="SrcImage">原始图片对象</param>
        /// <param name="pos">原始图片的X、Y坐标起点</param>
        /// <param name="cutWidth">目标图片宽度</param>
        /// <param name="cutHeight">目标图片的高度</param>
        /// <returns>裁剪后的图片对象</returns>
        private Image cutImage(Image SrcImage, Point pos, int cutWidth, int cutHeight)
        {

            // Copies a cutWidth by cutHeight rectangle starting at pos into a new 32bpp bitmap.
            // The caller owns the returned image.
            Bitmap map = new Bitmap(cutWidth, cutHeight, PixelFormat.Format32bppRgb);
            Graphics gh = Graphics.FromImage(map);
            Rectangle spaceRect = new Rectangle(pos.X, pos.Y, cutWidth, cutHeight);
            Rectangle rect_2 = new Rectangle(0, 0, cutWidth, cutHeight);
            // The source rectangle is mapped one-to-one in pixels onto the destination, so no
            // scaling happens here.
            gh.DrawImage(SrcImage, rect_2, spaceRect, GraphicsUnit.Pixel); ;
            gh.Dispose();
            return map;
        }

        /// <summary>
        /// For every MAC with a selected card, asks that card to send its current data. A MAC is
        /// skipped when its selection is 0 or it has no card dictionary.
        /// </summary>
        public void SendCurrentDataToServer()
        {
            try
            {
                foreach (var source in m_mac_binarycode)
                {
                    string value = source.Value.ToString();
                    string mac = source.Key;
                    if (!value.Equals("0") && m_paper_info_dic.ContainsKey(mac))
                    {
                        // A selection number with no matching card throws here. The catch logs it,
                        // and MACs later in the enumeration are not visited.
                        m_paper_info_dic[mac][value].SendCurrentData();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("上报当前所有学生的数据异常：" + ex.Message + "\n" + ex.StackTrace, true);
            }
        }


        /// <summary>
        /// 获取ossKey、fileid、oss签名
        /// </summary>
        /// <param name="filename">上传文件名称</param>
        /// <param name="fileGUID">文件id</param>
        private WindowsFormsUpload.Interfaces.OssSignatureInfo GetSingnatrue(string filename, string fileGUID)
        {
            //加上后缀后文件名
            string onFilename = filename;


            // Builds the OSS key and fetches an upload signature for one file. Example: resource
            // path "/res" and file "{3F...}.jpg" give the key "bucket/res/{3/{3F...}.jpg", with
            // the leading slash removed before the bucket is prefixed.
            WindowsFormsUpload.Interfaces.OssSignatureInfo configItem = new WindowsFormsUpload.Interfaces.OssSignatureInfo();
            configItem.FileName = onFilename;
            string uploadPath = SystemConfigInfo.s_resource_path;
            try
            {
                //资源路径
                uploadPath = uploadPath + "/" + onFilename.Substring(0, 2) + "/" + onFilename;
                //公有云需要获取oss资源路径
                {
                    configItem.OssKey = string.Format("{0}/{1}", SystemConfigInfo.s_bucket_name, uploadPath.StartsWith("/") ? uploadPath.Substring(1) : uploadPath);
                }
                configItem.FileId = fileGUID;
                configItem.OssSignature = string.Empty;
                string strData = string.Empty;
                WindowsFormsUpload.Interfaces.SignatureReturn infos = null;
                string strMark = "";
                string strUrl = SyreMex.Data.SysInfoData.m_staticsysinfodata.bhybaseurl;
                strUrl += @"/getSignatureInfos?plats=&data=[";
                // The one entry names the file and its OssKey, so the signature is issued for
                // that key.
                strUrl += string.Format(@"{{""name_space"":"""",""FileName"":""{0}"",""OssKey"":""{1}",
                      configItem.FileName,
                      configItem.OssKey);
                strUrl += @"""},";
                // Drops the comma after the last entry so the array closes as valid JSON.
                strUrl = strUrl.Substring(0, strUrl.Length - 1);
                strUrl += @"]";
                // A failed request is only logged. Parsing below still runs on whatever strData
                // holds.
                bool isok = WebUtil.get_assign(strUrl, ref strData, ref strMark, true, false) == ReHttpMark.http_com_success;
                if (!isok)
                {
                    InfoLog.write("加入任务，获取签名请求报错！", true);
                }
                // When parsing fails, infos stays null. The next line then throws, the catch logs
                // it, and the returned item keeps an empty OssSignature.
                if (WindowsFormsUpload.Interface.GetWebMessage.GetSignatureInfos(strData, ref infos) != ReHttpMark.http_com_success)
                    InfoLog.write("加入任务，获取签名请求解析错误！", true);
                configItem.OssSignature = infos.SignatureList[0].SignatureDetail;
                configItem.SignatureTime = infos.SignatureList[0].Date_Time;
            }
            catch (Exception ex)
            {
                InfoLog.write("加入任务异常，" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
            return configItem;
        }

        /// <summary>
        /// 保存答案问题数据并发送到服务器
        /// </summary>
        /// <param name="data"></param>
        /// <param name="tryNum">Attempts left. A failure calls this method again only while more than one is left.</param>
        private void SavePicAndSendToServer(AnswerCardArea data, int tryNum = 3)
        {
            //定义画布大小
            int w = (int)(data.m_w / 6.0);
            // Shrinks the area by a factor of 6. Example: m_w=600 and m_h=305.9 give a 100x50
            // canvas, since both values truncate. An area under 6 pixels on a side makes a
            // zero-size Bitmap, which throws into the outer catch and its retry.
            int h = (int)data.m_h / 6;

            //定义初始化的坐标
            System.Drawing.PointF fir = new System.Drawing.PointF(0, 0);
            //定义文件名称
            string namestr = System.Guid.NewGuid().ToString("B").ToUpper();
          
            string camestrStudent = namestr + ".jpg";

            try
            {
                string studenturl = "";
                //处理学生图片数据
                using (Bitmap map = new Bitmap(w, h))//按照当前提供的x和 y以及平滑系数 截取图片数据
                {
                    // GetHbitmap creates a separate GDI bitmap handle. It is released with
                    // DeleteObject after the image is saved.
                    IntPtr hbitmap = map.GetHbitmap();
                    Graphics temp_graphics = Graphics.FromImage(map);
                    temp_graphics.Clear(Color.White);
                    int count = data.m_data.Count;
                    for (int i = 0; i < count; i++)
                    {
                        HandWritePointData pressentrain = data.m_data[i];
                        // Example: with m_lx=100 and m_ly=50, the raw point (220,110) lands at
                        // (20,10) on the reduced canvas. Integer division truncates toward zero.
                        HandWritePointData fresentrain = new HandWritePointData { p = pressentrain.p, x = (pressentrain.x - (int)data.m_lx) / 6, y = (pressentrain.y - (int)data.m_ly) / 6 };
                        // Strokes follow the same pen-down rule as SavePicAndSendToServer2: a
                        // segment is drawn only between consecutive points that both have nonzero
                        // pressure.
                        if (fresentrain.p != 0)
                        {

                            //这里开始描点
                            if (i == 0)
                            {
                                fir = new PointF(fresentrain.x, fresentrain.y);
                            }
                            else
                            {
                                if (data.m_data[i - 1].p == 0)
                                {
                                    fir = new PointF(fresentrain.x, fresentrain.y);
                                }
                                else
                                {
                                    temp_graphics.DrawLine(m_pen, fir, new PointF(fresentrain.x, fresentrain.y));
                                    fir = new PointF(fresentrain.x, fresentrain.y);
                                }
                            }
                        }
                    }
                    // The JPEG is written to the temp folder. Both upload paths below read it from
                    // there.
                    map.Save(this.m_uploadtemppath + camestrStudent, System.Drawing.Imaging.ImageFormat.Jpeg);//保存图片到临时文件夹
                    temp_graphics.Dispose();
                    map.Dispose();
                    WindowsAPI.Win32APIS.DeleteObject(hbitmap);//清空释放图片资源
                    GC.Collect();
                }

                studenturl = "";

                // Private deployment posts the file straight to the resource server. The transform
                // key is "/handwrite/", then the first two characters of the name, then the name.
                if (!SystemConfigInfo.s_isCloud)//私有云
                {
                    studenturl = PostFileToServer(this.m_uploadtemppath + camestrStudent, "/handwrite/" + new string(camestrStudent.ToCharArray()[0], 1) + new string(camestrStudent.ToCharArray()[1], 1) + "/" + camestrStudent, camestrStudent);
                }
                else
                {
                    // Cloud deployment uploads under the same path layout. It uses the signature
                    // from GetSingnatrue, whose file id is namestr.
                    string uploadPath ="/handwrite/" + namestr.Substring(0, 2) + "/" + namestr+".jpg";
                    string onFilename=namestr+".jpg";
                    var ossurl = this.GetSingnatrue(onFilename,namestr);

                    string send_base_url = ObvoTor.SystemConfigInfo.s_oss_url;
                    if (send_base_url.Contains("//"))
                    {
                        send_base_url = send_base_url.Substring(send_base_url.IndexOf("//") + 2);
                    }

                    string s_server = ObvoTor.SystemConfigInfo.s_server;
                    if (s_server.Contains("//"))
                    {
                        s_server = s_server.Substring(s_server.IndexOf("//") + 2);
                    }

                    string temp = m_uploadtemppath + camestrStudent;
                    studenturl = UpLoadAndDownLoad.DSFileUp.StartUp(null, SystemConfigInfo.s_prococol, send_base_url, s_server, ossurl.OssSignature, ossurl.SignatureTime,
                        SystemConfigInfo.s_bucket_name, SystemConfigInfo.s_accesskey_id, UserInfo.s_cookie_message, temp,
                          uploadPath, SystemConfigInfo.s_isCloud, false, 10);
                }
                // Only an empty return from either upload path counts as success. Any other text
                // is treated as the failure reason.
                if (studenturl.Equals(""))//上传成功就接着保存资源信息
                {
                    string url = ObvoTor.SystemConfigInfo.s_server + "/bId/recognition/v2/resource/saveStudent";
                    // photo_path is the GUID without the ".jpg" extension. The student name and
                    // title are Base64-encoded and then URL-encoded so they survive the form body.
                    string strContent = "photo_path=" + namestr
                      + "&student_id=" + data.m_stuid
                      + "&student_name=" + HttpUtility.UrlEncode(DSUtil.StaticFunctionHelper.strTobase64(data.m_stuname))
                       + "&title_name=" + HttpUtility.UrlEncode(DSUtil.StaticFunctionHelper.strTobase64(namestr));
                    try
                    {
                        HttpParamsModel model = new HttpParamsModel();
                        model.Url = url;
                        model.Content = strContent;
                        model.Method = "POST";
                        model.Outtimer = 10000;
                        model.ContentType = "application/x-www-form-urlencoded"; 
                        string result = WebUtil.HttpWebRequestAPI(model);
                        if (model.Errormsg.Trim().Equals(""))
                        {
                            JObject temp = (JObject)JsonConvert.DeserializeObject(result);
                            if (temp["status"].ToString().ToLower().Equals("true"))
                            {

                                // m_answer becomes the uploaded file name. SendAnsToServer sends
                                // it as file_id, together with the resource ids copied below, and
                                // areas whose m_answer stays empty are left out of the report.
                                data.m_answer = namestr;
                                InfoLog.write("保存问题返回的值为：" + data.m_answer + "\r\n", true);
                                Console.WriteLine("保存问题返回的值为：" + data.m_answer + "\r\n" + temp);
                                data.m_resource_id_char = temp["resource_id_char"].ToString();
                                data.m_resource_id_int = temp["resource_id_int"].ToString();
                                data.m_resource_info_id = temp["resource_info_id"].ToString();
                                data.m_resource_myinfo_id = temp["resource_myinfo_id"].ToString();

                            }
                            else
                            {
                                string temp_error = result;
                                InfoLog.write("资源服务器返回结果失败，url:" + url + ",data:" + temp_error, true);
                                Console.WriteLine("资源服务器返回结果失败，url:" + url + ",data:" + temp_error);
                                // Every failure path here waits one second and calls this method
                                // again while tryNum allows. That redraws the image with a new GUID
                                // and re-uploads it, and it blocks the upload queue until it
                                // succeeds or the tries are used up, leaving m_answer empty.
                                Thread.Sleep(1000);
                                if (tryNum > 1) SavePicAndSendToServer(data, tryNum - 1);
                            }
                        }
                        else
                        {
                            string error = model.Errormsg;
                            InfoLog.write("资源服务器连接失败，url:" + url + ",错误信息:" + error, true);
                            Console.WriteLine("资源服务器连接失败，url:" + url + ",错误信息:" + error);
                            Thread.Sleep(1000);
                            if (tryNum > 1) SavePicAndSendToServer(data, tryNum - 1);
                        }
                    }
                    catch (Exception ext)
                    {
                        InfoLog.write("资源服务器出现异常，url:" + url + ",异常信息:" + ext.Message, true);
                        Console.WriteLine("资源服务器出现异常，url:" + url + ",异常信息:" + ext.Message);
                        Thread.Sleep(1000);
                        if (tryNum > 1) SavePicAndSendToServer(data, tryNum - 1);
                    }

                }
                else
                {
                    // A failed upload is logged only. Unlike the save and exception paths, it is
                    // not retried, and m_answer stays unchanged.
                    Console.WriteLine("发送主观题图片失败...." + studenturl);
                    InfoLog.write("发送主观题图片失败...." + studenturl, true);
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("发送主观题图片失败" + ex.Message + "\n" + ex.StackTrace, true);
                Console.WriteLine("发送主观题图片失败" + ex.Message);
                GC.Collect();
                Thread.Sleep(1000);
                // Exceptions from drawing, saving or uploading also retry the whole method with a
                // new GUID while tries remain.
                if (tryNum > 1) SavePicAndSendToServer(data, tryNum - 1);
            }
        }

        /// <summary>
        /// 上传图片到服务器
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string PostFileToServer(string filePath, string keyvalue,string fileName)
        {
            // Builds the whole multipart body in memory: a file part named "image", then a text
            // field "transform" carrying keyvalue, then the closing boundary. Returns "" when the
            // server answers HTTP 200 with status true. Otherwise it returns the reply JSON, a
            // fixed error text or the exception message.
            try
            {
                //分割线
                string boundary = "----" + DateTime.Now.Ticks.ToString("x");//创建分隔符  避免重复
                byte[] boudaryDatabin = Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");
             
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                byte[] bodyStrbin = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");

                string chuangjianworldstr = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n\r\n", "image", fileName);
                byte[] chuangjianworldbin = Encoding.UTF8.GetBytes(chuangjianworldstr);
                MemoryStream memoryStream = new MemoryStream();
                memoryStream.Write(boudaryDatabin, 0, boudaryDatabin.Length);
                memoryStream.Write(chuangjianworldbin, 0, chuangjianworldbin.Length);

                byte[] installbyte = new byte[1024];
                int installbytenumber = 0;
                while (true)
                {
                    // Copies the file in 1024-byte chunks until Read returns 0.
                    installbytenumber = fs.Read(installbyte, 0, installbyte.Length);
                    if (installbytenumber == 0)
                    {
                        break;
                    }
                    memoryStream.Write(installbyte, 0, installbytenumber);
                }
                fs.Close();//关闭流
                // Each text field starts with its own boundary line and a header, followed by a
                // blank line and the value.
                string stringKeyHeader = "\r\n--" + boundary + "\r\nContent-Disposition:form-data;name=\"{0}\"\r\n\r\n{1}";

                Dictionary<string, string> stringDict = new Dictionary<string, string>();
                stringDict.Add("transform", keyvalue);

                byte[] largeBuffer;
                // Each dictionary entry becomes one text field encoded in UTF-8. Here there is a
                // single "transform" entry.
                foreach (byte[] sendmessagebin in stringDict.Keys.Cast<string>().Select(key => string.Format(stringKeyHeader, key, stringDict[key])).Select(formitem => Encoding.UTF8.GetBytes(formitem)))
                {
                    memoryStream.Write(sendmessagebin, 0, sendmessagebin.Length);
                }
                //根据上面请求流中data数据和请求行数据  拼出post请求完整数据
                memoryStream.Write(bodyStrbin, 0, bodyStrbin.Length);

                // Rewinds the stream so the full body can be read into largeBuffer.
                memoryStream.Position = 0;

                largeBuffer = new byte[(int)memoryStream.Length];
                memoryStream.Read(largeBuffer, 0, largeBuffer.Length);
                memoryStream.Close();  //关闭流


                string url = SystemConfigInfo.s_server + "/bId/recognition/v2/resource/image";
                //创建http的post请求协议  
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                // A 5-second timeout covers getting the request stream and the response.
                request.Timeout = 5000;
                request.ContentType = "multipart/form-data;boundary=" + boundary;
                request.ContentLength = largeBuffer.Length;
       
                Stream responseStream = request.GetRequestStream();
                responseStream.Write(largeBuffer, 0, largeBuffer.Length);
                responseStream.Close();

                //获取返回的结果  
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {  //成功服务器处理   
                    string result = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8")).ReadToEnd();

                    Console.WriteLine("上传主观题图片成功....：" + result);
                    response.Close();
                    request.Abort();
                    JObject jobj = (JObject)JsonConvert.DeserializeObject(result);
                    if (jobj["status"].ToString().ToUpper().Equals("TRUE"))
                    {
                        return "";
                    }
                    else
                    {
                        InfoLog.write("上传图片到服务器返回异常" + jobj.ToString() + "\r\n url:" + url, true);
                        return jobj.ToString();
                    }
                }
                else
                { //服务器处理异常
                    return "处理异常";
                }
            }
            catch (Exception ext)
            {
                InfoLog.write("上传图片返回异常" + ext.Message + "\r\n" + ext.StackTrace, true);
                return ext.Message;
            }
        }

        /// <summary>
        /// 发送客观题画的点到识别服务器
        /// </summary>
        /// <param name="tryNum">Attempts left. A failure sends the points again only while more than one is left.</param>
        private void SendDataToRecognition(AnswerCardArea data, int tryNum = 3)
        {
            // Sends an objective area's points for recognition and maps the recognised text to
            // option letters or a mark in m_answer. The answer is cleared first, so an attempt
            // that fails leaves it empty.
            string st = "";
            data.m_answer = "";
            // With no points there is nothing to recognise, and the answer stays empty.
            if (data.m_data.Count == 0)//没有需要发送的数据
            {
                return;
            }
            // Each point becomes "x,y,p#". Example: (10,20,1) and (11,22,0) give
            // "10,20,1#11,22,0#".
            foreach (HandWritePointData da in data.m_data)
            {
                st = st + da.x + "," + da.y + "," + da.p + "#";
            }
          
            string url = SystemConfigInfo.s_server + "/bId/recognition/v2/resource/login";
            string strContent = "btCode=" + st;
            try
            {
                HttpParamsModel model = new HttpParamsModel();
                model.Url = url;
                model.Content = strContent;
                model.Method = "POST";
                model.Outtimer = 10000;
                model.ContentType = "application/x-www-form-urlencoded"; 
                string result = WebUtil.HttpWebRequestAPI(model);
                if (model.Errormsg.Trim().Equals(""))
                {
                    JObject temp = (JObject)JsonConvert.DeserializeObject(result);
                    // A status other than TRUE is logged and not retried. Only connection
                    // failures, exceptions and "desc" replies are retried.
                    if (temp["status"].ToString().ToUpper().Equals("TRUE"))
                    {
                        // A reply whose text contains "desc" counts as rejected points and is sent
                        // again after one second while tryNum allows; then the answer stays empty.
                        if (result.Contains("desc"))//坐标点不满足识别要求
                        {
                            Thread.Sleep(1000);
                            InfoLog.write("" + ((JObject)temp["data"])["desc"]["desc"], true);
                            Console.WriteLine("" + ((JObject)temp["data"])["desc"]["desc"]);
                            if (tryNum > 1) SendDataToRecognition(data, tryNum - 1);
                        }
                        else
                        {
                            string tempresult = temp["data"]["result"].ToString();
                            Console.WriteLine("返回值：" + tempresult);
                            // The text "1口" is replaced as a whole with "ABCD" before the
                            // per-character mapping.
                            if (tempresult.Contains("1口"))
                            {
                                tempresult = tempresult.Replace("1口", "ABCD");
                            }

                            // Any of these marks clears the text, leaving no answer. The later T
                            // check still runs, so "xT" ends as "CD".
                            if (tempresult.Contains("V") || tempresult.Contains("v") || tempresult.Contains("、") || tempresult.Contains("√") || tempresult.Contains("×") || tempresult.Contains("X") || tempresult.Contains("x")
                                || tempresult.Contains("-") || tempresult.Contains("0") || tempresult.Contains("o"))
                            {
                                tempresult = "";
                            }
                            // Any T, t or 图 makes the whole text "CD", overriding the replacement
                            // above.
                            if (tempresult.Contains("T") || tempresult.Contains("图") || tempresult.Contains("t"))
                            {
                                tempresult = "CD";
                            }
                            if (!tempresult.Equals(""))
                            {
                                foreach (char tempchar in tempresult.ToCharArray())
                                {
                                    if ((tempchar >= 'A' && tempchar <= 'J') || (tempchar >= 'a' && tempchar <= 'j'))
                                    {
                                        data.m_answer = data.m_answer + tempchar.ToString().ToUpper();
                                        Console.WriteLine("拼装添加："+data.m_answer);
                                    }
                                    else if (tempchar == '1')
                                    {
                                        data.m_answer = data.m_answer + "A";
                                    }
                                    else if (tempchar == '\u4E85')
                                    {
                                        data.m_answer = data.m_answer + "B";
                                    }
                                    else if (tempchar == '6')
                                    {
                                        data.m_answer = data.m_answer + "C";
                                    }
                                    else if (tempchar == '口')
                                    {
                                        data.m_answer = data.m_answer + "D";
                                    }
                                    else if (tempchar == 'v' || tempchar == 'V' || tempchar == 'ˇ')
                                    {
                                        // A check mark or cross replaces everything collected so
                                        // far rather than appending.
                                        data.m_answer = "√";
                                        Console.WriteLine("拼装添加：" + data.m_answer);
                                    }
                                    else if (tempchar == 'x' || tempchar == 'X')
                                    {
                                        data.m_answer = "×";
                                        Console.WriteLine("拼装添加：" + data.m_answer);
                                    }
                                    else
                                    {
                                        // Unmapped characters are skipped without changing the
                                        // answer.
                                        Console.WriteLine( "没有拿到数据：" + data.m_answer);
                                    }
                                }
                            }
                            Console.WriteLine("拼装数据：" + data.m_answer);

                        }
                    }
                    else
                    {
                        InfoLog.write("识别服务器返回结果失败，data:" + result, true);
                        Console.WriteLine("识别服务器返回结果失败，data:" + result);
                    }
                }
                else
                {
                    string error = model.Errormsg;
                    Console.WriteLine("识别服务器连接失败，url:" + url + ",错误信息:" + error);
                    InfoLog.write("识别服务器连接失败，url:" + url + ",错误信息:" + error, true);
                    Thread.Sleep(1000);
                    if (tryNum > 1) SendDataToRecognition(data, tryNum - 1);
                }
            }
            catch (Exception ext)
            {
                Console.WriteLine("识别服务器出现异常，url:" + url + ",异常信息:" + ext.Message);
                InfoLog.write("识别服务器出现异常，url:" + url + ",异常信息:" + ext.Message, true);
                Thread.Sleep(1000);
                if (tryNum > 1) SendDataToRecognition(data, tryNum - 1);
            }
        }



        /// <summary>
        /// 发送获取当前要批改的试卷的所有试题
        /// </summary>
        public void GetPaperInfo()
        {
            // Every selection and card is discarded before the request, so a failed fetch leaves
            // both maps empty.
            CleanAllData();//清除所有数据
            string url = SystemConfigInfo.s_server + "/bId/recognition/v2/resource/resultJson?ques_id=" + m_CurrentTestPaperID + "&type=answer";
            HttpParamsModel model = new HttpParamsModel();
            model.Outtimer = 15000;
            model.Url = url;
            try
            {
                string result = WebUtil.HttpWebRequestAPI(model);

                if (model.Errormsg.Trim().Equals(""))
                {
                    JObject temp = (JObject)JsonConvert.DeserializeObject(result);
                    if (temp["status"].ToString().ToUpper().Equals("TRUE"))
                    {
                        // data.map is parsed as an object whose keys must run "1" to Count. A
                        // missing key makes the lookup below null and throws, ending the build
                        // with only some students filled in.
                        JObject data = (JObject)JsonConvert.DeserializeObject(temp["data"]["map"].ToString());

                        foreach (var mstu in SysInfoData.m_staticsysinfodata.m_allstulist)
                        {
                            // Students whose MAC is all zeros or empty get no cards.
                            // SendAnsToServer skips them the same way.
                            if (!mstu.Mac.Equals("000000000000") && !mstu.Mac.Equals(""))
                            {
                                // Every student starts with selection 0. A MAC that appears twice
                                // makes Add throw, and the catch stops the build.
                                m_mac_binarycode.Add(mstu.Mac, 0);
                                Dictionary<string, AnswerCard> temp1 = new Dictionary<string, AnswerCard>();
                                for (int i = 1; i <= data.Count; i++)
                                {
                                    AnswerCard card = new AnswerCard();
                                    card.m_stuid = mstu.Person_ID;
                                    card.m_id = i + "";
                                    card.m_zujuanid = m_CurrentTestPaperID;
                                    // Each card's value is a JSON array of areas with position,
                                    // size, question id, type and ques_nd. Every student gets
                                    // separate area objects, because the array is parsed again for
                                    // each one.
                                    foreach (JToken source in (JArray)JsonConvert.DeserializeObject(data[i + ""].ToString()))
                                    {
                                        AnswerCardArea tempcard = new AnswerCardArea((Double)source["x"], (Double)source["y"], (Double)source["width"]
                                        , (Double)source["height"], (String)source["ques_id"], (int)source["ques_type"], (int)source["ques_nd"]);
                                        tempcard.m_stuid = mstu.Person_ID;
                                        tempcard.m_stuname = mstu.Student_Name;
                                        card.m_ans_area_list.Add(tempcard);
                                    }
                                    temp1.Add(i + "", card);
                                }
                                m_paper_info_dic.Add(mstu.Mac, temp1);
                            }
                        }
                    }
                }
                else
                {
                    string error = model.Errormsg;
                    Console.WriteLine("获取服务器试题信息的连接失败，url:" + url + ",错误信息:" + error);
                    InfoLog.write("获取服务器试题信息的连接失败，url:" + url + ",错误信息:" + error, true);
                }
            }
            catch (Exception ext)
            {   
                Console.WriteLine("获取服务器试题信息出现异常，url:" + url + ",异常信息:" + ext.Message);
                InfoLog.write("获取服务器试题信息出现异常，url:" + url + ",异常信息:" + ext.Message, true);
            }
        }

        /// <summary>
        /// 清除缓存数据
        /// </summary>
        public void CleanAllData()
        {
            // Empties both maps. Points are then ignored until GetPaperInfo rebuilds them.
            m_mac_binarycode.Clear();
            m_paper_info_dic.Clear();
        }

        /// <summary>
        /// 清除所有书写数据
        /// </summary>
        public void CleanAllWriteData()
        {
            // Keys are copied with ToArray so that assigning through the indexer does not
            // invalidate the enumeration.
            foreach (string mac in m_mac_binarycode.Keys.ToArray())
            {
                m_mac_binarycode[mac] = 0;
            }
            // Keeps the card layout but resets each card through Initdata. It also clears every
            // area's answer, points and resource ids, so a new round of writing starts from empty
            // areas.
            foreach (string mac in m_paper_info_dic.Keys.ToArray())
            {
                foreach (string paperid in m_paper_info_dic[mac].Keys.ToArray())
                {
                    List<AnswerCardArea> temp = m_paper_info_dic[mac][paperid].m_ans_area_list;
                    m_paper_info_dic[mac][paperid].Initdata();
                    for (int i = 0; i < temp.Count; i++)
                    {
                        temp[i].m_answer = "";
                        temp[i].m_data.Clear();
                        temp[i].m_resource_id_char = "";
                        temp[i].m_resource_id_int = "";
                        temp[i].m_resource_info_id = "";
                        temp[i].m_resource_myinfo_id = "";
                    }
                }
            }
        }

        /// <summary>
        /// 修改mac地址  如果你修改的mac地址 记录的试题不是0 则先把数据提交到服务器 然后在进行设置
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="binary"></param>
        public void SetMacBinaryCode(string mac, int binary)
        {
            // Switches a MAC to card binary. If the MAC already had a card selected and that card
            // exists, its data is sent first, so points before and after the switch stay on
            // separate cards. An unknown MAC is added without any cards.
            try
            {
                lock (objLock)
                {
                    if (m_mac_binarycode.ContainsKey(mac))
                    {
                        Console.WriteLine("设置学生mac地址:" + mac + ",设置的值" + binary);
                        if (m_mac_binarycode[mac] != 0)
                        {
                            string value = m_mac_binarycode[mac].ToString();
                            // A MAC that is in the selection map but has no card dictionary throws
                            // here. This happens after SetScanBinary adds it. The catch only logs,
                            // and the selection is not changed.
                            Dictionary<string, AnswerCard> temp = m_paper_info_dic[mac];
                            if (temp.ContainsKey(value))
                            {
                                temp[value].SendCurrentData(); 
                            }
                            else
                            {
                                m_mac_binarycode[mac] = binary;
                            }
                        }
                        m_mac_binarycode[mac] = binary;
                    }
                    else
                    {
                        m_mac_binarycode.Add(mac, binary);
                    }
                }
            }
            catch (Exception ext)
            {
                string stuname = "";
                foreach (var stu in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    if (stu.Mac == mac)
                    {
                        stuname = stu.Student_Name;
                        break;
                    }
                }
                Console.WriteLine("设置按钮事件异常" + ext.Message + "：设置的mac地址" + mac + "设置的值为" + m_mac_binarycode[mac].ToString() + "保存历史数据" + stuname);
                InfoLog.write("设置按钮事件异常" + ext.Message + "：设置的mac地址" + mac + "设置的值为" + m_mac_binarycode[mac].ToString() + "保存历史数据" + stuname, true);
            }
        }

        /// <summary>
        /// 如果该mac地址记录的试题不是0 则把数据提交到服务器
        /// </summary>
        /// <param name="mac"></param>
        public void SetMacBinaryCode(string mac)
        {
            // Sends the currently selected card's data without changing the selection, so later
            // points keep going into the same card. A missing MAC or card is logged.
            try
            {
                lock (objLock)
                {
                    if (m_mac_binarycode.ContainsKey(mac))
                    {
                        if (m_mac_binarycode[mac] != 0)
                        {
                            string value = m_mac_binarycode[mac].ToString();
                            Dictionary<string, AnswerCard> temp = m_paper_info_dic[mac];
                            if (temp.ContainsKey(value))
                            {
                                temp[value].SendCurrentData();
                            }
                            else
                            {
                                Console.WriteLine("试题信息中没有此mac地址对应的试题：" + mac + "," + value);
                                InfoLog.write("试题信息中没有此mac地址对应的试题：" + mac + "," + value, true);
                            }
                        }
                    }
                    else
                    {
                        Console.WriteLine("m_mac_binarycode中找不到此地址" + mac);
                        InfoLog.write("m_mac_binarycode中找不到此地址" + mac, true);
                    }
                }
            }
            catch (Exception ext)
            {
                string stuname = "";
                foreach (var stu in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    if (stu.Mac == mac)
                    {
                        stuname = stu.Student_Name;
                        break;
                    }
                }
                Console.WriteLine("设置按钮事件异常" + ext.Message + "：设置的mac地址" + mac + "设置的值为" + m_mac_binarycode[mac].ToString() + "保存历史数据" + stuname);
                InfoLog.write("设置按钮事件异常" + ext.Message + "：设置的mac地址" + mac + "设置的值为" + m_mac_binarycode[mac].ToString() + "保存历史数据" + stuname, true);
            }
        }

        /// <summary>
        /// Sets or adds the selection without sending the previous card's data. This differs from
        /// the two-argument SetMacBinaryCode.
        /// </summary>
        public void SetScanBinary(string mac, int binary)
        {
            try
            {
                lock (objLock)
                {
                    if (m_mac_binarycode.ContainsKey(mac))
                    {
                        Console.WriteLine("设置学生mac地址:" + mac + ",设置的值" + binary);
                        m_mac_binarycode[mac] = binary;
                    }
                    else
                    {
                        m_mac_binarycode.Add(mac, binary);
                    }
                }
            }
            catch (Exception ext)
            {
                string stuname = "";
                foreach (var stu in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    if (stu.Mac == mac)
                    {
                        stuname = stu.Student_Name;
                        break;
                    }
                }
                Console.WriteLine("设置按钮事件异常" + ext.Message + "：设置的mac地址" + mac + "设置的值为" + m_mac_binarycode[mac].ToString() + "保存历史数据" + stuname);
                InfoLog.write("设置按钮事件异常" + ext.Message + "：设置的mac地址" + mac + "设置的值为" + m_mac_binarycode[mac].ToString() + "保存历史数据" + stuname, true);
            }
        }

        /// <summary>
        /// 是否点击了书写按钮 通知用户点击书写按钮
        /// </summary>
        public bool IsSetScanBinary(string mac)
        {
            // An unknown MAC throws KeyNotFoundException. This method does not take objLock.
            if (m_mac_binarycode[mac] != 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 添加处理点到点里
        /// </summary>
        public void AddWritePointData(string macAddr, int x, int y, int preasure)
        {
            try
            {
                // Points are dropped when the MAC is unknown, has selection 0, or has no card
                // dictionary. A selection with no matching card throws, and the catch logs it and
                // loses the point.
                lock (objLock)
                {
                    if (!m_mac_binarycode.ContainsKey(macAddr))//加入当前对应的 book 对应的 mac地址  
                    {
                        return;  //不加入如果是小组人员的 地址 
                    }
                    int value = (int)m_mac_binarycode[macAddr];//获取当前对应该mac地址 电子笔设备的值 
                    // Comparing the string form with "0" is the same as testing the int against 0.
                    if (!value.ToString().Equals("0") && m_paper_info_dic.ContainsKey(macAddr))
                    {

                        m_paper_info_dic[macAddr][value.ToString()].AddPointData(x, y, preasure);

                    }
                }
            }
            catch (Exception ext)
            {
                string stuname = "";
                foreach (var stu in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    if (stu.Mac == macAddr)
                    {
                        stuname = stu.Student_Name;
                        break;
                    }
                }
                Console.WriteLine("改加点的方法异常" + ext.Message + "：设置的mac地址" + macAddr + "设置的值为" + m_mac_binarycode[macAddr].ToString() + "保存历史数据" + stuname);
                InfoLog.write("改加点的方法异常" + ext.Message + "：设置的mac地址" + macAddr + "设置的值为" + m_mac_binarycode[macAddr].ToString() + "保存历史数据" + stuname, true);
            }
        }

        /// <summary>
        /// 提交学生答案到服务器
        /// </summary>
        /// <param name="infolist"></param>
        /// <param name="tryNum">Attempts left. A failure sends the answers again only while more than one is left.</param>
        /// <returns>Whether the server took the answers.</returns>
        public bool SendAnsToServer(List<TopUploadInfo> infolist, int tryNum = 3)
        {
            // Posts the question list built from infolist and, for each student with a real MAC,
            // every non-empty answer from that student's cards. Returns true only when the server
            // reports status TRUE. Every failure waits one second and retries while tryNum is
            // above 1, then returns false.
            try
            {
                string person_id = UserInfo.s_person_id;
                string subjectid = UserInfo.s_subject_id;
                JArray ques_data_arry = new JArray();//试题集合
                JArray student_datas = new JArray();//学生数据集合


                foreach (TopUploadInfo source in infolist)
                {
                    // item_analysis_id is fixed at -1, and option_scores and classification are
                    // sent as empty arrays for every question.
                    JObject quesobj = new JObject() {
                        {"ques_id", source.question_id_char },
                        {"source", source.que_source },
                        {"subject_id",source.jy_subject_en_name},
                        {"answer",source.new_ans },
                        {"qt_id", source.qt_id },
                        {"qt_name", source.qt_name },
                        {"qt_type", source.qt_type },
                        {"ques_score", source.que_scores },
                        {"ques_nd", source.que_nd },
                        {"ques_sort",source.que_sort},
                        {"item_analysis_id",-1},
                        {"option_scores", new JArray()},
                        {"classification",new JArray()}
                   };
                    ques_data_arry.Add(quesobj);
                }

         

                foreach (StudentInfo stu in SysInfoData.m_staticsysinfodata.m_allstulist)
                {
                    // Every student with a real MAC gets an entry, even when ans_lists stays
                    // empty.
                    if (!stu.Mac.Equals("000000000000") && !stu.Mac.Equals(""))
                    {
                        JArray ans_lists = new JArray();
                        foreach (KeyValuePair<string, Dictionary<string, AnswerCard>> source in m_paper_info_dic)
                        {
                            if (stu.Mac.Equals(source.Key))
                            {
                                foreach (KeyValuePair<string, AnswerCard> source2 in source.Value)
                                {
                                    foreach (AnswerCardArea source3 in source2.Value.m_ans_area_list)
                                    {
                                        // Objective answers are sent as the plain letter or mark
                                        // string from SendDataToRecognition.
                                        if (source3.m_ques_type == 1)
                                        {
                                            JObject ques_ans = new JObject() {
                                                { "ques_id", source3.m_ques_id },
                                                { "answer", source3.m_answer}
                                              };
                                            if (!source3.m_answer.Equals(""))
                                            {
                                                ans_lists.Add(ques_ans);
                                            }
                                        }
                                        else
                                        {
                                            // Subjective answers refer to the uploaded image.
                                            // file_id is m_answer, which SavePicAndSendToServer
                                            // set to the GUID name, and it is sent with the
                                            // resource ids saved by that upload.
                                            JObject ques_ansSobject = new JObject()
                                            {
                                                { "ques_id", source3.m_ques_id },
                                                { "answer", new JObject()  {//主观题需要用到的字段
                                                        { "option_type",2},
                                                        { "file_id",source3.m_answer},
                                                        { "extra_data_id","" },
                                                        { "opiton_file_suffix", "" },
                                                        { "resource_module_name_en", "exercise" },
                                                        { "base_topic_id", ""},
                                                        { "resource_id_int", source3.m_resource_id_int},
                                                        { "resource_info_id", source3.m_resource_info_id}
                                                    }

                                                }
                                            };
                                            //主观题必须要有图片才能传
                                            if (!source3.m_answer.Equals(""))//主观题夹照片返回回来了参加
                                            {
                                                ans_lists.Add(ques_ansSobject);
                                                InfoLog.write("上传的主观题的数据" + ques_ansSobject, true);
                                            }
                                            else
                                            {
                                                InfoLog.write("主观题没有获取到识别答案，不上传没添加对象数据" + ques_ansSobject, true);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                        JObject student_data = new JObject() {
                          { "class_id",SysInfoData.m_staticsysinfodata.m_currentclassid},
                          { "class_name",SysInfoData.m_staticsysinfodata.m_currentclassname},
                          { "student_id",stu.Person_ID},
                          { "ans_list",ans_lists}
                    };
                        student_datas.Add(student_data);
                    }
                }
                string url = SystemConfigInfo.s_server + "/bId/recognition/v2/resource/AnswerInfo";
                string ques = ques_data_arry.ToString();
                string data = student_datas.ToString();
                // The JSON arrays are URL encoded in the form body, so characters such as '&' or
                // '+' inside them do not change how the server splits the fields.
                string strContent = "teacher_id=" + person_id + "&subject_id=" + subjectid + "&ques_answer=" + HttpUtility.UrlEncode(ques) + "&stu_answer=" + HttpUtility.UrlEncode(data) + "&ques_id_char=" + m_CurrentTestPaperID;
                try
                {
                    HttpParamsModel model = new HttpParamsModel();
                    model.Url = url;
                    model.Content = strContent;
                    model.Method = "POST";
                    model.Outtimer = 10000;
                    model.ContentType = "application/x-www-form-urlencoded";
                    string result = WebUtil.HttpWebRequestAPI(model);
                    if (model.Errormsg.Trim().Equals(""))
                    {
                        JObject temp = (JObject)JsonConvert.DeserializeObject(result);
                        if (temp["status"].ToString().ToUpper().Equals("TRUE"))
                        {
                            Console.WriteLine("提交学生学生答案成功");
                            return true;
                        }
                        else
                        {
                            InfoLog.write("提交学生答案返回结果失败：" + temp + ",url:" + url + ",请求内容:" + strContent, true);
                            Console.WriteLine("提交学生答案返回结果失败");
                            Thread.Sleep(1000);
                            // Short-circuit evaluation makes the last allowed attempt return false
                            // without calling again.
                            return tryNum > 1 && SendAnsToServer(infolist, tryNum - 1);
                        }
                    }
                    else
                    {
                        string error = model.Errormsg;
                        Console.WriteLine("提交学生学生答案连接失败，url:" + url + ",错误信息:" + error);
                        InfoLog.write("提交学生学生答案连接失败，url:" + url + ",错误信息:" + error, true);
                        Thread.Sleep(1000);
                        return tryNum > 1 && SendAnsToServer(infolist, tryNum - 1);
                    }
                }
                catch (Exception ext)
                {
                    InfoLog.write("提交学生学生答案出现异常，url:" + url + ",异常信息:" + ext.Message, true);
                    Console.WriteLine("提交学生学生答案出现异常，url:" + url + ",异常信息:" + ext.Message);
                    Thread.Sleep(1000);
                    return tryNum > 1 && SendAnsToServer(infolist, tryNum - 1);
                }
            }
            catch (Exception ex)
            {
                // An exception while building the JSON is retried the same way as a failed post.
                // Each retry rebuilds the payload from the current card state.
                Thread.Sleep(1000);
                InfoLog.write("提交学生学生答案获取锁异常" + ex.Message, true);
                Console.WriteLine("提交学生学生答案获取锁异常" + ex.Message);
                return tryNum > 1 && SendAnsToServer(infolist, tryNum - 1);
            }
        }
    }

}
