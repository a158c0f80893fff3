/*
 * Holds one student's answer card and the rectangular answer areas on it, and routes pen points
 * into those areas. AddPointData puts each point into every area whose bounds contain it. When
 * writing moves into an area with a different question id, it queues the area written before to
 * ClassroomTestHWBRecTool.m_CTHWBRTool.m_upload_data_collection. SendCurrentData queues the area
 * still being written, and Initdata clears the current area and the writing flag. Those three
 * calls share m_currentarea_id and bStartWirte.
 */
using System;
using System.Collections.Generic;

namespace RalvaRia.SyreMex.Tool.ClassroomTestHWBRecTool
{
    public class AnswerCard
    {
        //学生ID
        public string m_stuid;
        //组卷ID
        public string m_zujuanid;
        //存放当前相应学生的作业本ID
        public string m_id;
        //当前作答区域ID
        public string m_currentarea_id;
        //相应学生的作业本上作答区域集合
        public List<AnswerCardArea> m_ans_area_list;
        //扫描二维码
        public int ScanBinaryCode;
        //开始作答
        public bool bStartWirte;
        //构造
        public AnswerCard()
        {
            // Empty strings rather than null let the Equals calls on m_currentarea_id run before
            // any area is entered, and "" means no current area.
            m_stuid = "";
            m_zujuanid = "";
            m_id = "";
            m_currentarea_id = "";
            m_ans_area_list = new List<AnswerCardArea>();
        }
        /// <summary>
        /// 发送当前作答区域
        /// </summary>
        public void SendCurrentData()
        {
            // Queues every area whose id equals the current one, but only after a point has landed
            // in some area since Initdata; duplicate ids queue each matching area.
            foreach(AnswerCardArea tempanswer_card_area in m_ans_area_list)
            {
                if(m_currentarea_id.Equals(tempanswer_card_area.m_ques_id)&&bStartWirte)
                {
                    ClassroomTestHWBRecTool.m_CTHWBRTool.m_upload_data_collection.Add(tempanswer_card_area);
                }
            }
        }
        /// <summary>
        /// 添加当前作答区域坐标点数据
        /// </summary>
        public void AddPointData(int x, int y, int p)
        {
            //遍历作答区域
            foreach (AnswerCardArea tempanswer_card_area in m_ans_area_list)
            {
                // Integer pen coordinates are compared as doubles against the scaled bounds built
                // by the AnswerCardArea constructor.
                double tempx, tempy;     //临时val坐标
                tempx = x ;
                tempy = y ;

                // Bounds are inclusive on all four sides, and areas may overlap. One point can be
                // stored in several areas, and the current id then ends on the last matching area
                // in list order.
                if (tempx >= tempanswer_card_area.m_lx && tempx <= tempanswer_card_area.m_rx && tempy >= tempanswer_card_area.m_ly && tempy <= tempanswer_card_area.m_ry)
                {
                    bStartWirte = true;
                    HandWritePointData temp_hwpd = new HandWritePointData();
                    temp_hwpd.x = x;
                    temp_hwpd.y = y;
                    temp_hwpd.p = p;
                    tempanswer_card_area.m_data.Add(temp_hwpd);
                    //当前题目区域与实际书写区域不同
                    if (!m_currentarea_id.Equals(tempanswer_card_area.m_ques_id))
                    {
                        //如果当前ID不为空，发送坐标
                        if (!m_currentarea_id.Equals(""))
                        {
                            //发送当前作答区域
                            foreach (AnswerCardArea tempupda in m_ans_area_list)
                            {
                                // The area being left is found by id and queued before the switch,
                                // so its points are sent once the pen enters a different area.
                                if (m_currentarea_id.Equals(tempupda.m_ques_id))
                                {
                                    ClassroomTestHWBRecTool.m_CTHWBRTool.m_upload_data_collection.Add(tempupda);
                                }
                            
                            }
                        }
                      
                        // The first area entered after Initdata queues nothing, because the
                        // current id was empty.
                        m_currentarea_id = tempanswer_card_area.m_ques_id;

                    }
                }
            }
        }
        //重置当前作答区域
        public void Initdata()
        {
            // Only the current area and flag are reset; points already stored in each area's
            // m_data stay.
            m_currentarea_id = "";
            bStartWirte = false;
        }
    }
    //作答区域
    public class AnswerCardArea
    {
        //学生ID
        public string m_stuid;
        //学生名字
        public string m_stuname;
        //字符类型资源ID
        public string m_resource_id_char;
        //int类型资源ID
        public string m_resource_id_int;
        //资源管理ID
        public string m_resource_info_id;
        //我的资源ID
        public string m_resource_myinfo_id;
        //作答区域ID,正则表达式之类转换所得
        public string m_ques_id; 
        //题号类型
        public int m_ques_type; 
        //题目编号
        public int m_ques_index;
        /// <summary>
        /// Scaled bounds, for example x=10, y=10, w=20, h=30, give lx=500, ly=500, rx=4000,
        /// ry=5000.
        /// </summary>
        public double m_lx;
        public double m_ly;
        /// <summary>
        /// m_w and m_h are (w+10)*100, so w=20 gives 3000; the hit test in AnswerCard uses only lx,
        /// ly, rx and ry.
        /// </summary>
        public double m_w;
        public double m_h;
        public double m_rx;
        public double m_ry;
        //相应作答区域Val书写数据集合
        public List<HandWritePointData> m_data;
        //答案
        public string m_answer;
        //构造
        public AnswerCardArea(double x, double y, double w, double h, string quesid, int quesindex, int questype)
        {
            m_stuid = "";
            m_stuname = "";
            m_resource_id_char = "";
            m_resource_id_int = "";
            m_resource_info_id = "";
            m_resource_myinfo_id = "";
            m_ques_id = "";
            m_data = new List<HandWritePointData>();
            m_answer = "";

            //范围左上角及右下角
            m_lx = (x-5) * 100;
            m_ly = (y-5) * 100;
            m_rx = (x + w +10) * 100;
            m_ry = (y + h +10) * 100;
            //范围宽高
            m_w = (w + 10) * 100;
            m_h = (h + 10) * 100;
            //作答区域Id
            m_ques_id = quesid;
            //作答区域题目编号
            m_ques_index = quesindex;
            //作答区域题目类型
            m_ques_type = questype;
        }
    }

}
