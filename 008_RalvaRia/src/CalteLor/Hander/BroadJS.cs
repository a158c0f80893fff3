/*
 * Exposes string-in, string-out methods whose work is done elsewhere. Screen recording, role and
 * group lists, sending to students and push data are each forwarded to a subscriber of the
 * matching event. Whiteboard saves and the room type go straight to static controllers and system
 * data. When an event has no subscriber, ?.Invoke does nothing and the getters return null.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.ObteRix;

namespace RalvaRia.CalteLor.Hander
{
    public class BroadJS
    {
        /// <summary>
        /// 开始录屏
        /// </summary>
        public void startScreenRecord()
        {
            ScreenRecordEventHandler?.Invoke("start");
        }

        /// <summary>
        /// 停止录屏
        /// </summary>
        public void stopScreenRecord()
        {
            ScreenRecordEventHandler?.Invoke("stop");
        }

        public string getRoleList(string type)
        {
            string result = "";
            // Chooses the source by type: "answer" asks the role-list subscriber, "transmit" asks
            // the group-list subscriber, and any other value returns the empty string. A chosen
            // event with no subscriber returns null rather than "", because ?.Invoke overwrites
            // result.
            if (type == "answer")
            {
                result = GetRoleListEventHandler?.Invoke();
            }
            else if (type == "transmit")
            {
                result = GetGroupListEventHandler?.Invoke();
            }
            return result;
        }

        public void sendToStudent(string json)
        {
            SendToStudentEventHandler?.Invoke(json);
        }

        public void savePostData(string user, string guid, string fileinfoid)
        {
            RalvaRia.SyreMex.Data.DataStatisticsController.m_DataStatisticsController.AddWhiteboardData(guid, user, fileinfoid);
        }
        /// <summary>
        /// 光能板分组 新增房间类型
        /// </summary>
        public  int getRoomType()
        {
           
            int roomtype = 0;
           
            // Maps the current class type to a number: "ppt" gives 0, "ppty" gives 1, and any
            // other value, including null, keeps the default 0.
            if (SysInfoData.m_staticsysinfodata.m_currentclasstype == "ppt")
            {
                roomtype = 0;
            }
            else if (SysInfoData.m_staticsysinfodata.m_currentclasstype == "ppty")
            {
                roomtype = 1;
            }

            return roomtype;
        }

        /// <summary>
        /// 推送数据
        /// </summary>
        public string getPushData()
        {
            string result = this.GetPushDataEventHandler?.Invoke();
            return result;
        }

        public event ScreenRecordEvent ScreenRecordEventHandler;
        public event GetRoleListEvent GetRoleListEventHandler;
        public event GetGroupListEvent GetGroupListEventHandler;
        public event SendToStudentEvent SendToStudentEventHandler;
        public event GetPushDataEvent GetPushDataEventHandler;

        public delegate void ScreenRecordEvent(string type);
        public delegate string GetRoleListEvent();
        public delegate string GetGroupListEvent();
        public delegate void SendToStudentEvent(string json);
        public delegate string GetPushDataEvent();
    }
}
