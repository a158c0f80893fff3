/*
 * Loads the user's current teaching position from the server, shows it as a line of text, and lets
 * the user step backward and forward through sections. Three requests run in a chain. The first
 * sets the stage, subject, scheme and volume ids, the second uses them to get the current
 * structure id, and the third fetches the volume's chapters and flattens their sections into one
 * list, marking the current one. Each step runs only after the previous one reports success, and
 * any failure is logged and ends the chain. The previous and next handlers move a shared index
 * into that list and redraw the text.
 */
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.ServerInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaRia.CalteLor
{
    public partial class ChapterDirectory : UserControl
    {
        /// <summary>
        /// These ids are filled by the first request and all four go into the teaching-progress
        /// URL.
        /// </summary>
        private String m_stage_id;
        private String m_suject_id;
        private String m_scheme_id;
        private String m_volume_id;
        /// <summary>
        /// Structure id of the current section, set by the teaching-progress request and matched
        /// against each section id while the list is built.
        /// </summary>
        private String m_structure_id;

        //章节列表
        ArrayList m_section_name_list;
        /// <summary>
        /// Stage, subject, volume and scheme names joined with spaces; it prefixes every label
        /// text.
        /// </summary>
        private String m_stage_subject_name;
        private String m_chapter_section_name;
        /// <summary>
        /// Index in m_section_name_list of the section shown. If no section id matches
        /// m_structure_id, it keeps its earlier value, which is 0 at first.
        /// </summary>
        private int m_selected_index;

        public ChapterDirectory()
        {
            // Fields start as empty strings, not null, so URL building and text joining never see
            // null.
            m_stage_id = string.Empty; 
            m_suject_id = string.Empty;
            m_scheme_id = string.Empty;
            m_volume_id = string.Empty;
            m_structure_id = string.Empty;
            m_section_name_list = new ArrayList();
            m_stage_subject_name = string.Empty;
            m_chapter_section_name = string.Empty;

            InitializeComponent();
        }
        
        //查询学段、学科、版本和册
        private void UserControlInitialized(object sender, EventArgs e)
        {
            // Starts the request chain. The ?v= random number makes each request URL differ from
            // the last.
            try
            {
                HttpParamsModel http_params = new HttpParamsModel();
                http_params.Url = SystemConfigInfo.s_server + "/stmser_v1/art_sys/" + UserInfo.s_person_id + "/" + UserInfo.s_identity_id + "/get_relation_anwser_info.do/" + "?v=" + StaticFunctionHelper.CreateRandomNum();
                String reStr = WebUtil.HttpWebRequestAPI(http_params);
                // An empty Errormsg means the HTTP call succeeded. Any other text is logged, and
                // later requests do not run.
                if (http_params.Errormsg.Trim().Equals(""))
                {
                    JObject jsondata = (JObject)JsonConvert.DeserializeObject(reStr);
                    // ToLower makes the check ignore case, so "SUCCESS" and "Success" both pass.
                    if (jsondata["err_code"].ToString().ToLower() == "success")
                    {
                        String stage_name = jsondata["stage_name"].ToString();
                        String subject_name = jsondata["subject_name"].ToString();
                        String volume_name = jsondata["volume_name"].ToString();
                        String scheme_name = jsondata["scheme_name"].ToString();
                        m_stage_id = jsondata["stage_id"].ToString();
                        m_suject_id = jsondata["subject_id"].ToString();
                        m_scheme_id = jsondata["scheme_id"].ToString();
                        m_volume_id = jsondata["volume_id"].ToString();
                        // For example, names "A", "B", "C" and "D" give "A B C D".
                        m_stage_subject_name = stage_name + " " + subject_name + " " + volume_name + " " + scheme_name;
                        //查询教学进度
                        GetTeachingProgress();
                    }
                    else
                    {
                        InfoLog.write("查询教学进度失败！",true);
                    }
                }
                else
                {
                    InfoLog.write(@"查询教学进度异常！" + http_params.Errormsg,true);
                }
            }
            catch(Exception ex)
            {
                // A missing key makes the indexer return null, so ToString throws and the chain
                // ends here.
                InfoLog.write(@"查询教学进度异常！" + ex.Message, true);
            }
        }

        //查询教学进度
        private void GetTeachingProgress()
        {
            try
            {
                //通过scheme_id和volume_id，查询教学进度
                HttpParamsModel http_params = new HttpParamsModel();
                // The path carries all four ids from the first request plus the person id. Any of
                // them still empty leaves an empty path segment.
                http_params.Url = SystemConfigInfo.s_server + @"/stdsource/work/teaching_progress/scheme/" + m_scheme_id + @"/volume/" + m_volume_id + @"/subject/" + m_suject_id + @"/stage/" + m_stage_id + @"/person/" + UserInfo.s_person_id + "/" + "?v=" + StaticFunctionHelper.CreateRandomNum();
                String reStr = WebUtil.HttpWebRequestAPI(http_params);
                if (http_params.Errormsg.Trim().Equals(""))
                {
                    JObject jsondata = (JObject)JsonConvert.DeserializeObject(reStr);
                    if (jsondata["err_code"].ToString().ToLower() == "success")
                    {
                        // This id names the current section. It must be set before
                        // GetSectionAndStruc runs, because the match there depends on it.
                        m_structure_id = jsondata["structure_id"].ToString();
                        //查询章节
                        GetSectionAndStruc();
                    }
                    else
                    {
                        InfoLog.write("查询教学进度失败！", true);
                    }
                }
                else
                {
                    InfoLog.write(@"查询教学进度异常！" + http_params.Errormsg, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(@"查询教学进度异常！" + ex.Message, true);
            }
        }
        
        //查询章节
        private void GetSectionAndStruc()
        {
            try
            {
                //通过volume_id，查询章节
                HttpParamsModel http_params = new HttpParamsModel();
                // Here the random number is added as a path segment, not as a ?v= query parameter.
                http_params.Url = SystemConfigInfo.s_server + @"/stdsource/work/chap_section_list/volume/" + m_volume_id + "/" + StaticFunctionHelper.CreateRandomNum();
                String reStr = WebUtil.HttpWebRequestAPI(http_params);
                if (http_params.Errormsg.Trim().Equals(""))
                {
                    JObject jsondata = (JObject)JsonConvert.DeserializeObject(reStr);
                    if (jsondata["err_code"].ToString().ToLower() == "success")
                    {
                        //遍历章
                        var chapterList = jsondata["chapter_list"].ToArray();
                        // Each chapter holds a section_list. All sections go into one list in
                        // chapter order, so paging moves across chapter boundaries with no special
                        // case.
                        for (int i=0; i<chapterList.Length; i++)
                        {
                            // Through dynamic, chaptersObject.x_name reads the child token, which
                            // becomes a String when it is assigned.
                            dynamic chaptersObject = chapterList.GetValue(i);
                            String chapter_name = chaptersObject.x_name;
                            String chapter_id = chaptersObject.structure_id;

                            //遍历节
                            foreach (var sectionObject in chaptersObject.section_list)
                            {
                                SectionOjbect section_struc = new SectionOjbect();
                                section_struc.section_name = sectionObject.x_name;
                                section_struc.section_id = sectionObject.structure_id;
                                section_struc.parent_chapter_id = chapter_id;
                                section_struc.parent_chapter_name = chapter_name;

                                //如果是当前节，备份出来
                                if(m_structure_id == section_struc.section_id)
                                {
                                    // Count before Add equals the index the new item will get. If
                                    // two sections were added earlier, the current one gets index
                                    // 2.
                                    m_selected_index = m_section_name_list.Count;
                                    //显示至label上
                                    m_chapter_section_name = chapter_name + " " + section_struc.section_name;
                                    m_ShowText.Text = m_stage_subject_name + " " + m_chapter_section_name;
                                }

                                //添加至对象列表
                                m_section_name_list.Add(section_struc);
                            }
                        }
                    }
                    else
                    {
                        InfoLog.write("查询章节和小节失败！", true);
                    }
                }
                else
                {
                    InfoLog.write(@"查询章节和小节失败！" + http_params.Errormsg, true);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(@"查询章节和小节异常！" + ex.Message, true);
            }
        }

        //上一个
        private void PreChapterSection(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // At the first entry the click does nothing.
                if(m_selected_index <= 0)
                {
                    return;
                }
                m_selected_index--;
                QueryChapterSection(m_selected_index);
            }
            catch(Exception ex)
            {
                InfoLog.write(@"向前翻动章节和小节异常！" + ex.Message, true);
            }
        }

        //下一个
        private void NextChapterSection(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With 5 entries the index stops at 4. With an empty list Count - 1 is -1, so
                // index 0 returns at once and nothing is read.
                if(m_selected_index >= (m_section_name_list.Count - 1))
                {
                    return;
                }
                m_selected_index++;
                QueryChapterSection(m_selected_index);
            }
            catch (Exception ex)
            {
                InfoLog.write(@"向后翻动章节和小节异常！" + ex.Message, true);
            }
        }

        //选择章节和小节
        private void QueryChapterSection(int index)
        {
            try
            {
                // The ArrayList holds boxed structs, and this cast unboxes a copy of the entry.
                SectionOjbect section_struc = (SectionOjbect)(m_section_name_list[index]);

                // The text is rebuilt from the stored prefix and the entry's chapter and section
                // names, in the same form as the first display.
                m_chapter_section_name = section_struc.parent_chapter_name + " " + section_struc.section_name;
                m_ShowText.Text = m_stage_subject_name + " " + m_chapter_section_name;
            }
            catch(Exception ex)
            {
                InfoLog.write(@"点击章节和小节异常！" + ex.Message, true);
            }
        }

        /// <summary>
        /// One flattened entry per section. It keeps its parent chapter's name for display and the
        /// chapter's id.
        /// </summary>
        struct SectionOjbect
        {
            public String section_name;
            public String section_id;
            public String parent_chapter_name;
            public String parent_chapter_id;
        }
    }
}
