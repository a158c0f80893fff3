/*
 * Turns incoming messages into insertions in the open presentation. Each entry point parses a JSON
 * string into a ReciveParameterModel, or reads it with JObject. It then picks a branch from the
 * message type, Type or picture type, and calls a method of the one shared AddResourceControl.
 * Analysis and SZAnalysis dispatch on MsgType. The Analysis* methods that take raw JSON build
 * single-entry models with Recive and reuse InsertHTMLTool, InsertQuestion and InsertMaterial.
 * Most branches read only the first Data entry. The static obj lock guards additions to
 * StaticParam.DirUploadInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using vJiGl01UUJfXfNWas3;
using LessonPreparationToolAddIn.Model.UdpModel;
using LessonPreparationToolAddIn.VSTOEditer;
using LessonPreparationToolAddIn.Enumeration;
using System.Drawing;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.View;
using LessonPreparationToolAddIn.Model.Login;
using LessonPreparationToolAddIn.ObvoTor;
using Microsoft.Office.Core;
using LessonPreparationToolAddIn.LoginDownLoad;
using Newtonsoft.Json.Linq;

namespace LessonPreparationToolAddIn.UDPHandler.UdpAnalysis
{
    /// <summary>
    /// Implements IUDPAnalysis. One instance keeps one AddResourceControl, and every insert from
    /// this class goes through that same object.
    /// </summary>
    class ImpleInsertResourceControl : IUDPAnalysis
    {
        /// <summary>
        /// Callback signature for InitPage, which receives the path of a downloaded file.
        /// </summary>
        public delegate void DeleInitPage(string path);
        public AddResourceControl addResourceControl;
        /// <summary>
        /// InsertSZResource assigns ProcInitPage to this each time, just before invoking it.
        /// </summary>
        public DeleInitPage InitPage;
        /// <summary>
        /// Maps a message's picture type string to a SourceType. InsertMaterial looks entries up by
        /// Data[0].PngType.
        /// </summary>
        private Dictionary<string, SourceType> d_sourcetype;
        public ImpleInsertResourceControl()
        {
            this.addResourceControl = new AddResourceControl();
            // The collection initializer calls Add for each pair, so two equal KX0HrYNeb keys
            // would throw ArgumentException while the object is being built.
            d_sourcetype = new Dictionary<string, SourceType>{ 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34068),SourceType.WORD}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34080),SourceType.MP4}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34088),SourceType.EXCEL}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34098),SourceType.TXT}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34106),SourceType.ZIP}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34116),SourceType.EXE}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34126),SourceType.QT}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34134),SourceType.IMG}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34142),SourceType.MP3}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34150),SourceType.OCX}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34160),SourceType.DSEK}, 
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(14688),SourceType.PPT},
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(14698),SourceType.PPTX},
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34172),SourceType.SWF},
            {vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(10796),SourceType.DWS} };
        }

        /// <summary>
        /// Deserializes param and runs at most one handler, chosen by comparing MsgType with five
        /// KX0HrYNeb strings in order. An unmatched MsgType does nothing. MsgType must not be null,
        /// since Equals is called on it.
        /// </summary>
        public void Analysis(string param)
        {
            ReciveParameterModel recive = (ReciveParameterModel)StaticFunctionHelper.Serializerjson(param, typeof(ReciveParameterModel));
            if (recive.MsgType.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33302)))
            {
                InsertQuestion(recive);
            }
            else if (recive.MsgType.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33314)))
            {
                InsertMaterial(recive);
            }
            else if (recive.MsgType.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33322)))
            {
                InsertHTMLTool(recive);
            }
            else if (recive.MsgType.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33342)))
            {
                InsertSubjectTool(recive);
            }
            else if (recive.MsgType.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33368)))
            {
                InsertSZSubjectTool(recive);
            }
        }

        /// <summary>
        /// 师资udp
        /// </summary>
        /// <param name="param"></param>
        public void SZAnalysis(String param)
        {
            // Both checks are separate ifs rather than else-if, so the second test runs whatever
            // the first gave. Each handler receives only the Data string, not the whole model.
            SZReciveParameterModel recive = (SZReciveParameterModel) StaticFunctionHelper.Serializerjson(param, typeof(SZReciveParameterModel));
            if (recive.MsgType.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33398)))
            {
                InsertSZHTML5Tool(recive.Data);
            }
            if (recive.MsgType.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33424)))
            {
                InsertSZResource(recive.Data);
            }
        }


        /// <summary>
        /// Passes path to Process.Start with the verb from KX0HrYNeb(33446), so the system chooses
        /// the program that handles the file rather than the add-in opening it.
        /// </summary>
        private void ProcInitPage(string path)
        {
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(path);
            psi.Verb = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33446);
            System.Diagnostics.Process.Start(psi);
        }

        /// <summary>
        /// Shows ResourceDownForm modally with the Data string. After the form closes, flag decides
        /// whether anything happens, and the form's extension lists choose the path: an extension
        /// in the file list is opened outside after SavePPT; the picture, media and swf lists map
        /// to their SZSourceType; anything else is inserted as FILE.
        /// </summary>
        private void InsertSZResource(String data)
        {
            try
            {
                // Reassigned on every call, so InitPage is set when it is invoked below.
                InitPage = new DeleInitPage(ProcInitPage);
                ResourceDownForm f = new ResourceDownForm();
                f.Data = data;
                f.ShowDialog();
                if (f.flag)
                {
                    // The file list is checked first, so an extension that appears in it and in
                    // another list is opened rather than inserted.
                    if (f.exname_file.Contains(f.extension))
                    {
                        this.addResourceControl.SavePPT();
                        InitPage(f.file_path);
                    }
                    else if (f.exname_picture.Contains(f.extension))
                    {
                        this.addResourceControl.AddinObjectAPI(f.file_path, SZSourceType.PICTURE);
                    }
                    else if (f.exname_media.Contains(f.extension))
                    {
                        this.addResourceControl.AddinObjectAPI(f.file_path, SZSourceType.MEDIA);
                    }
                    else if (f.exname_swf.Contains(f.extension))
                    {
                        this.addResourceControl.AddinObjectAPI(f.file_path, SZSourceType.SWF);
                    }
                    else
                    {
                        this.addResourceControl.AddinObjectAPI(f.file_path, SZSourceType.FILE);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, from the form or from an insert, is logged with message and stack
                // trace and is not rethrown.
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33458) + e.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(2218) +
                    e.StackTrace, true);
            }
        }

        /// <summary>
        /// 师资插入HTML5工具
        /// </summary>
        /// <param name="data"></param>
        private void InsertSZHTML5Tool(String data)
        {
            // Data is base64 text of SZHtml5DataModel JSON. BData is declared outside the try so
            // the catch can log both the raw and the decoded text.
            string BData = "";
            try
            {
                BData = StaticFunctionHelper.Base64ToStr(data);
                SZHtml5DataModel recive = (SZHtml5DataModel)StaticFunctionHelper.Serializerjson(BData, typeof(SZHtml5DataModel));
                String png = "";
                // Thumb may carry the KX0HrYNeb(33514) prefix before its base64 picture. The
                // prefix is removed so only base64 reaches GetImageFromBase64. Replace removes
                // every occurrence of that text, not just the leading one.
                if (recive.Thumb.StartsWith(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33514)))
                {
                    png = recive.Thumb.Replace(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33514), "");
                }
                else
                {
                    png = recive.Thumb;
                }
                Bitmap b = StaticFunctionHelper.GetImageFromBase64(png);
                this.addResourceControl.AddinHtml5ToolImageHyperLinkAPI(b, recive);
            }
            catch (Exception e)
            {
                InfoLog.write(data, true);
                InfoLog.write(BData, true);
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33562) + e.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(216) + e.StackTrace, true);
            }
        }
        /// <summary>
        /// 插入主题工具
        /// </summary>
        private void InsertSZSubjectTool(ReciveParameterModel recive)
        {

            try
            {
                // In this message FilePath holds JSON for a SubjectToolFileInfoModel, not a path,
                // so it is parsed a second time.
                SubjectToolFileInfoModel s = (SubjectToolFileInfoModel)StaticFunctionHelper.Serializerjson(recive.FilePath, typeof(SubjectToolFileInfoModel));
                String png = "";
                // Same prefix stripping as InsertSZHTML5Tool, applied to ThumbData before it is
                // decoded into a Bitmap.
                if (s.ThumbData.StartsWith(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33514)))
                {
                    png = s.ThumbData.Replace(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33514), "");
                }
                else
                {
                    png = s.ThumbData;
                }
                Bitmap b = StaticFunctionHelper.GetImageFromBase64(png);
                this.addResourceControl.AddinPngHyperLinkAPIForSZTools(b, s.FileName, s.ViewURL);

            }
            catch (Exception e)
            {
                // Parse, decode and insert failures are all logged here rather than rethrown.
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33620) + e.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(216) + e.StackTrace, true);
            }

        }

        #region subject tool
        private void InsertSubjectTool(ReciveParameterModel recive)
        {
            // Defaults are the DWS type and the KX0HrYNeb(7102) id. The branches below replace
            // them depending on PngType.
            SourceType stype = SourceType.DWS;
            String id = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(7102);
            String html3d_path = "";
            String swf_url = "";
            // Data must hold at least one entry, and only the first entry is read.
            if (recive.Data[0].PngType.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33682)))
            {
                stype = SourceType.HTML3D;
                id = recive.Data[0].ResName;

            }
            else if (recive.Data[0].PngType.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33690)))
            {
                // For SWF the id keeps its default and both paths stay empty.
                stype = SourceType.SWF;

            }
            else
            {
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33700), true);
                stype = SourceType.DWS;

                id = recive.Data[0].ResName;

                // User_data must hold at least one comma. For example "a.html,b.swf" gives
                // html3d_path "a.html" and swf_url "b.swf". Text after a second comma is ignored,
                // and with no comma strs[1] throws.
                String[] strs = recive.Data[0].User_data.Split(',');
                html3d_path = strs[0];
                swf_url = strs[1];
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33750), true);
            }
            // All three kinds insert through AddinDWSImageHyperLinkAPI at a default Point, which
            // is (0,0).
            this.addResourceControl.AddinDWSImageHyperLinkAPI(recive.Data[0].Showurl, recive.Data[0].PngName, stype, id, html3d_path, swf_url, new System.Windows.Point());
        }
        #endregion subject tool
        #region Material
        public void InsertMaterial(ReciveParameterModel recive)
        {
            try
            {
                // On a miss TryGetValue sets type to default(SourceType), so the MP4 initializer
                // does not survive an unknown PngType. Such a type then takes whichever branch the
                // enum's zero value reaches.
                SourceType type = SourceType.MP4;
                d_sourcetype.TryGetValue(recive.Data[0].PngType, out type);
                switch (type)
                {
                    // DSEK inserts nothing.
                    case SourceType.DSEK:
                        break;
                    case SourceType.PPT:
                    case SourceType.PPTX:
                        // PPT and PPTX are opened as presentations rather than inserted into the
                        // current one.
                        this.addResourceControl.OpenPptORPptx(recive.Data[0].Showurl);
                        break;
                    case SourceType.SWF:
                        InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33800), true);
                        this.addResourceControl.AddinDWSImageHyperLinkAPI(recive.Data[0].Showurl, recive.Data[0].PngName, SourceType.SWF, "", "", "", new System.Windows.Point());
                        break;

                    // Remaining types are split by ifs: MP3 as audio, MP4 as video, IMG as a
                    // picture in a 580 by 380 rectangle at 0,0. Every other type becomes a
                    // hyperlinked picture named by ResName.
                    default:
                        if (type == SourceType.MP3)
                        {
                            this.addResourceControl.InsertAudioAPI(recive.Data[0].Showurl, type, recive.Data[0].ResName);
                            return;
                        }
                        if (type == SourceType.MP4)
                        {
                            this.addResourceControl.InsertMedieAPI(recive.Data[0].Showurl, type, recive.Data[0].ResName);
                            return;
                        }
                        if (type == SourceType.IMG)
                        {
                            this.addResourceControl.InsertImageAPI(recive.Data[0].Showurl, type, new Rectangle(0, 0, 580, 380));
                            return;
                        }
                        InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33858), true);
                        this.addResourceControl.AddinPngHyperLinkAPI(recive.Data[0].Showurl, type, recive.Data[0].ResName);
                        return;
                }

            }
            catch (Exception e)
            {
                // Any exception is logged with message and stack trace, and the method returns
                // normally.
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33916) + e.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33958) + e.StackTrace, true);
            }
        }

        /// <summary>
        /// Writes path to the log after a KX0HrYNeb prefix.
        /// </summary>
        public void ShowDsekFromEvreDor(String path, String appandstr)
        {
            InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33974) + path, true);
        }
        #endregion Material
        #region question
        public void InsertQuestion(ReciveParameterModel recive)
        {
            // Two Type values take a single-picture path built from Data[0] with the
            // KX0HrYNeb(7648) name: the first through AddinPngHyperLinkAPI, the second through
            // AddinPngHyperLinkAPIForSZ. Any other Type inserts every entry together.
            if (recive.Type.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(27976)))
            {
                this.addResourceControl.AddinPngHyperLinkAPI(recive.Data[0].Showurl, SourceType.QUESTION, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(7648));
                return;
            }
            if (recive.Type.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(20210)))
            {
                this.addResourceControl.AddinPngHyperLinkAPIForSZ(recive.Data[0].Showurl, SourceType.QUESTION, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(7648));
                return;
            }
            // Each entry becomes a Question copying picture name, show URL, height and width, kept
            // in message order and inserted in one call.
            List<Question> list = new List<Question>();
            foreach (ReciveData m in recive.Data)
            {
                Question q = new Question();
                q.PngData = m.PngName;
                q.ShowUrl = m.Showurl;
                q.PngHeight = m.pngHeight;
                q.PngWidth = m.pngWidth;
                list.Add(q);
            }
            this.addResourceControl.AddinInsertTestHyperLinkAPI(list);
        }
        #endregion question

        #region html tool
        private void InsertHTMLTool(ReciveParameterModel recive)
        {
            // Splits on commas and keeps empty parts, then passes only the first part. For example
            // "12,Cube" passes "12", and a User_data with no comma passes whole.
            String[] strs = recive.Data[0].User_data.Split(new char[] { ',' }, StringSplitOptions.None);
            this.addResourceControl.AddinHTMLToolHyperLinkAPI(recive.Data[0].PngName, recive.Data[0].Showurl, strs[0], recive.Data[0].ResName);
        }
        #endregion html tool

        #region tool browser reports
        /// <summary>
        /// HTML5 tool (InsertHtmlTool, ExternalInsertHtmlTool): {param:[{url (base64), datachecksum
        /// (the picture file), title, cusdata ("id,title")}]}; param may also come as the page's
        /// base64 text of that list.
        /// </summary>
        public void AnalysisHtmlTool(string param)
        {
            // List accepts either an array or a base64 string of one, so both sender forms share
            // this loop. Each entry becomes its own single-entry model and its own insert.
            foreach (JToken item in List(JObject.Parse(param)["param"]))
            {
                InsertHTMLTool(Recive(new ReciveData { Showurl = (string)item["url"], PngName = (string)item["datachecksum"], ResName = (string)item["title"], User_data = (string)item["cusdata"] }));
            }
        }

        /// <summary>
        /// Subject tool made in the tool editor (MSG_ADD_SUBJECTMUTIABLE_TOOL): {items:[{htmlUrl,
        /// imgpath, imgbase64, resourcedata}]}, resourcedata being the tool's id followed by the
        /// other fields of a JSON object (…","resourcecontentname":"title); imgpath is the page's
        /// base64 picture or a picture file of the tool browser, either saved to a temporary file
        /// for the insert, which deletes its picture.
        /// </summary>
        public void AnalysisSubjectTool(string param)
        {
            foreach (JToken item in JObject.Parse(param)["items"])
            {
                // The wrapper supplies the opening of an object. A resourcedata of
                // 7","resourcecontentname":"Cube parses to
                // {"id":"7","resourcecontentname":"Cube"}, while a bare 7 gives only an id.
                JObject res = JObject.Parse("{\"id\":\"" + (string)item["resourcedata"] + "\"}");
                string png = (string)item["imgpath"];
                // A new GUID name in the temp folder keeps copies apart. File.Copy without
                // overwrite would throw if that name already existed.
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() + ".png");
                // imgpath counts as a file only when one exists at that path; otherwise it is
                // decoded as base64 image text.
                if (System.IO.File.Exists(png))
                {
                    System.IO.File.Copy(png, path);
                }
                else
                {
                    using (Bitmap bmp = StaticFunctionHelper.GetImageFromBase64(png))
                    {
                        bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
                // From here PngName is the temporary copy, never the sender's own file.
                png = path;
                // The title falls back from resourcecontentname to imgbase64 to empty. User_data
                // is the bare id, which InsertHTMLTool's comma split passes through unchanged.
                InsertHTMLTool(Recive(new ReciveData { Showurl = (string)item["htmlUrl"], PngName = png, ResName = (string)res["resourcecontentname"] ?? (string)item["imgbase64"] ?? "", User_data = (string)res["id"] }));
            }
        }

        /// <summary>Exercises ("-6"): {type, list:[{showUrl, jiheID (the picture file), pngHeight, pngWidth}]}.</summary>
        public void AnalysisQuestion(string param)
        {
            // Builds one model holding every list entry, so InsertQuestion sees them all in one
            // call, unlike the per-entry inserts above. Missing heights and widths become empty
            // strings.
            JObject o = JObject.Parse(param);
            ReciveParameterModel recive = new ReciveParameterModel { Type = (string)o["type"] };
            foreach (JToken q in o["list"])
            {
                recive.Data.Add(new ReciveData { Showurl = (string)q["showUrl"], PngName = (string)q["jiheID"], pngHeight = (string)q["pngHeight"] ?? "", pngWidth = (string)q["pngWidth"] ?? "" });
            }
            InsertQuestion(recive);
        }

        /// <summary>
        /// A downloaded or linked material: the list under LIST, each entry naming the file (or
        /// link), its picture, its type and its title under its sender's keys.
        /// </summary>
        public void AnalysisMaterial(string param, string list, string file, string picture, string type, string title)
        {
            // Key names come in as arguments, so senders with different JSON layouts share this
            // method. Missing picture, type and title values become empty strings, and each entry
            // is inserted on its own.
            foreach (JToken f in List(JObject.Parse(param)[list]))
            {
                InsertMaterial(Recive(new ReciveData { Showurl = (string)f[file], PngName = (string)f[picture] ?? "", PngType = (string)f[type] ?? "", ResName = (string)f[title] ?? "" }));
            }
        }

        /// <summary>
        /// A string token is base64-decoded and parsed as a JSON array. Any other token is returned
        /// unchanged. The key must exist, because a missing one yields null here.
        /// </summary>
        private static JToken List(JToken list)
        {
            return list.Type == JTokenType.String ? JArray.Parse(StaticFunctionHelper.Base64ToStr((string)list)) : list;
        }

        /// <summary>
        /// Wraps one entry in a new model, with only Data filled, so handlers that read Data[0] can
        /// be reused.
        /// </summary>
        private static ReciveParameterModel Recive(ReciveData data)
        {
            ReciveParameterModel recive = new ReciveParameterModel();
            recive.Data.Add(data);
            return recive;
        }
        #endregion tool browser reports

        public void AnalysisTeachTool(string param)
        {
            try
            {
                if (!string.IsNullOrEmpty(StaticVariableEnum.jsUploadModel.Localfilepath))
                {
                    // Opens the file named by jsUploadModel.Localfilepath, when it is set, with
                    // ReadOnly false, Untitled false and WithWindow true, in that argument order.
                    Globals.ThisAddIn.Application.Presentations.Open(StaticVariableEnum.jsUploadModel.Localfilepath, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33994) + ex.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(216) + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Static, so every instance shares this single lock around additions to
        /// StaticParam.DirUploadInfo.
        /// </summary>
        static object obj = new object();

        /// <summary>
        ///  判断ppt下载状态
        /// </summary>
        public void AnalysisTeachToolModel(LoginModelWithID loginModel)
        {
            try
            {
                // Only the KX0HrYNeb(34050) message type registers an entry: a new TeachModel
                // keyed by the login guid. Any exception from the check or from Add is logged, not
                // rethrown.
                if (loginModel.msg_type.Equals(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(34050)))
                {
                    lock (obj)
                    {
                        TeachModel sm = new TeachModel();
                        StaticParam.DirUploadInfo.Add(loginModel.guid, sm);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(33994) + ex.Message + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(216) + ex.StackTrace, true);
            }
        }
    }
}
