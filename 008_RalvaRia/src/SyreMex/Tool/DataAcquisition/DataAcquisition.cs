/*
 * Collects classroom data points from any thread and turns selected ones into upload-task files on
 * a background worker. AddData stamps each record with a new GUID, teaching type, current class
 * and teacher, then puts it into a BlockingCollection; DAWork, started by the constructor, takes
 * records one at a time and dispatches on the full type name. For the two handled types it writes
 * the serialized record to a .txt under Param and an XML task pointing at that file under
 * TaskData. Worker-side fields (names, streams, XmlDocument) are touched only by DAWork and its
 * callees.
 */
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace RalvaRia.SyreMex.Tool.DataAcquisition
{
    public class DataAcquisition
    {
        private string m_uploadtaskpath;//上传任务目录
        private string m_filespath;//每条上传数据的目录
        private string m_parampath;//传递给上传工具的文件目录
        private string m_taskdatapath;//参数的目录

        /// <summary>
        /// Names for the item being written; each handled item gets fresh GUID-based names, so
        /// earlier files are not overwritten.
        /// </summary>
        private string m_taskdataname;
        private string m_paramname;
        private string m_files;

        /// <summary>
        /// Reused by every SaveJsonTxt call; closing the writer also closes this stream.
        /// </summary>
        FileStream m_filestream;
        StreamWriter m_streamwriter;
        /// <summary>
        /// Replaced by SaveXML on each save; between saves DAWork uses it only to create the
        /// UploadTask element, which is why SaveXML imports that element.
        /// </summary>
        XmlDocument m_xmldocument = new XmlDocument();

        /// <summary>
        /// Unbounded queue between AddData callers and the single worker thread.
        /// </summary>
        BlockingCollection<Data.DADataBaseModel> data_collection = new BlockingCollection<Data.DADataBaseModel>();
        private Thread m_workthread = null;
        public DataAcquisition()
        {
            //临时路径
            m_uploadtaskpath = Application.StartupPath + @"\Burying Point Data\UploadTask";
            // Param and TaskData end in a backslash because file names are appended to them
            // directly; UploadTask and Files do not, and are only passed to Directory calls here.
            m_filespath = Application.StartupPath + @"\Burying Point Data\Files";
            m_parampath = Application.StartupPath + @"\Burying Point Data\Param\";
            m_taskdatapath = Application.StartupPath + @"\Burying Point Data\TaskData\";
            SetWorkThread();
        }
        private void SetWorkThread()
        {
            m_workthread = new Thread(DAWork);
            // Lets the process exit while the worker is blocked in Take, since the loop has no
            // exit of its own.
            m_workthread.IsBackground = true;
            m_workthread.Start();
        }
        /// <summary>
        /// Must run before a handled record reaches the worker; if Param or TaskData is missing,
        /// the file write throws inside DAWork and that record is dropped by the catch. Failures
        /// here are swallowed.
        /// </summary>
        public void SetTempPath()
        {
            try
            {
                if (!Directory.Exists(m_uploadtaskpath))
                    Directory.CreateDirectory(m_uploadtaskpath);
                if (!Directory.Exists(m_filespath))
                    Directory.CreateDirectory(m_filespath);
                if (!Directory.Exists(m_parampath))
                    Directory.CreateDirectory(m_parampath);
                if (!Directory.Exists(m_taskdatapath))
                    Directory.CreateDirectory(m_taskdatapath);
            }
            catch (Exception) { }
        }
        private void DAWork()
        {
            do
            {
                try
                {
                    // Blocks while the queue is empty; records are handled once each, in the order
                    // AddData queued them.
                    var data = data_collection.Take();
                    // Both handled cases replace this name, so data.GUID never appears in a file
                    // name; it survives only inside the serialized JSON.
                    m_taskdataname = data.GUID + ".xml";
                    // Matching the full type name as a string means a renamed or moved class falls
                    // to default and produces no files, with no error.
                    switch (data.GetType().ToString())
                    {
                        // This case, like FinishClass, QuestionFirst, QuestionRandom and default,
                        // takes the record off the queue without writing anything.
                        case "RalvaRia.SyreMex.Tool.DataAcquisition.Data.WisdomClass.InteractionTool.StartClassModel":
                            {
                                break;
                            }
                        case "RalvaRia.SyreMex.Tool.DataAcquisition.Data.WisdomClass.InteractionTool.FinishClassModel":
                            {
                                break;
                            }
                        case "RalvaRia.SyreMex.Tool.DataAcquisition.Data.PaperPenClass.ClassTest.ObjectiveResAndRanAnsModel":
                            {
                                if (data is Data.PaperPenClass.ClassTest.ObjectiveResAndRanAnsModel model1)
                                {
                                    m_paramname = Guid.NewGuid().ToString() + ".txt";
                                    m_taskdataname = Guid.NewGuid().ToString() + ".xml";
                                    // Newtonsoft serializes the record's public fields, including
                                    // the stamped class and teacher data; the string returned by
                                    // StaticFunctionHelper.GZipCompressString is what lands in
                                    // Param.
                                    SaveJsonTxt(StaticFunctionHelper.GZipCompressString(Newtonsoft.Json.JsonConvert.SerializeObject(model1)), m_parampath + m_paramname);
                                    var module = m_xmldocument.CreateElement("UploadTask");
                                    module.SetAttribute("type", "1");
                                    module.SetAttribute("level", data.Level);
                                    // The destination comes from the shared SysInfoData when the
                                    // worker handles the record, not when AddData was called.
                                    module.SetAttribute("destServer", SyreMex.Data.SysInfoData.m_staticsysinfodata.m_severaddress);
                                    module.SetAttribute("classType", "classRoomInteractionData");
                                    module.SetAttribute("dataPath", m_parampath + m_paramname);
                                    SaveXML(new XmlElement[] { module }, m_taskdatapath + m_taskdataname);
                                }
                                break;
                            }
                        // Example: a ChooseResponderAnsModel with Level "1" yields Param\a.txt and
                        // TaskData\b.xml holding UploadTasks with one UploadTask of type="1"
                        // level="1" classType="classRoomInteractionData"
                        // dataPath="...\Param\a.txt", where a and b are two separate new GUIDs.
                        case "RalvaRia.SyreMex.Tool.DataAcquisition.Data.PaperPenClass.InteractionTool.ChooseResponderAnsModel":
                            {
                                if (data is Data.PaperPenClass.InteractionTool.ChooseResponderAnsModel model2)
                                {
                                    m_paramname = Guid.NewGuid().ToString() + ".txt";
                                    m_taskdataname = Guid.NewGuid().ToString() + ".xml";
                                    SaveJsonTxt(StaticFunctionHelper.GZipCompressString(Newtonsoft.Json.JsonConvert.SerializeObject(model2)), m_parampath + m_paramname);
                                    var module = m_xmldocument.CreateElement("UploadTask");
                                    module.SetAttribute("type", "1");
                                    module.SetAttribute("level", data.Level);
                                    module.SetAttribute("destServer", SyreMex.Data.SysInfoData.m_staticsysinfodata.m_severaddress);
                                    module.SetAttribute("classType", "classRoomInteractionData");
                                    module.SetAttribute("dataPath", m_parampath + m_paramname);
                                    SaveXML(new XmlElement[] { module }, m_taskdatapath + m_taskdataname);
                                }
                                break;
                            }
                        case "RalvaRia.SyreMex.Tool.DataAcquisition.Data.WisdomClass.InteractionTool.QuestionFirstModel":
                            {
                                break;
                            }
                        case "RalvaRia.SyreMex.Tool.DataAcquisition.Data.WisdomClass.InteractionTool.QuestionRandomModel":
                            {
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
                catch (Exception ee)
                {
                }
            } while (true);


        }
        /// <summary>
        /// Runs on the caller's thread and changes the record in place, overwriting any GUID, class
        /// or teacher values already set; a null record throws here, before anything is queued.
        /// </summary>
        public void AddData(Data.DADataBaseModel data)
        {
            data.GUID = Guid.NewGuid().ToString();
            data.ClassType = StaticVariableEnum.m_TeachingType.ToString();
            data.ClassID = SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassid.ToString();
            data.ClassName = SyreMex.Data.SysInfoData.m_staticsysinfodata.m_currentclassname.ToString();
            data.TeacherID = UserInfo.s_person_id;
            data.TeacherName = UserInfo.s_person_name;
            data_collection.Add(data);
        }
        private void SaveJsonTxt(string str, string filename)
        {
            // Append creates the file if absent; with a new GUID name the file is new, so nothing
            // is appended to old content.
            m_filestream = new FileStream(filename, FileMode.Append);
            m_streamwriter = new StreamWriter(m_filestream);
            m_streamwriter.Write(str);
            m_streamwriter.Close();
        }
        private void SaveXML(XmlElement[] tasks, string path)
        {
            // A fresh document per save keeps earlier tasks out of this file; the incoming
            // elements belong to the previous document, so ImportNode with deep copy brings their
            // attributes across.
            m_xmldocument = new XmlDocument();
            //创建文档的格式说明。需要添加根节点才能打开xml的时候看到版本格式等信息
            m_xmldocument.AppendChild(m_xmldocument.CreateXmlDeclaration("1.0", "UTF-8", ""));
            //创建根节点，并添加到文档
            XmlElement xe1 = m_xmldocument.CreateElement("UploadTasks");
            m_xmldocument.AppendChild(xe1);
            // Tasks are appended in array order; DAWork passes one element per file.
            foreach (var task in tasks)
            {
                //把创建好的节点及属性按顺序添加到根节点里面
                xe1.AppendChild(m_xmldocument.ImportNode(task, true));
            }
            //保存XML文件
            m_xmldocument.Save(path);
        }
    }
}
