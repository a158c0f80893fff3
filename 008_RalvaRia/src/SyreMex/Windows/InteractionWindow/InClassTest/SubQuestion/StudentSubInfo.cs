using System;
using System.ComponentModel;

///<summary>
///该类是定义每个学生信息对应结构体。
///</summary>

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InClassTest.SubQuestion
{
    /// <summary>
    /// One student's entry for a single question; the window sorts by Submit and adds the time to
    /// the displayed name.
    /// </summary>
    public class StudentSubInfo
    {
        /// <summary>
        /// 学生姓名
        /// </summary>
        [Description("学生姓名")]
        public String Student_Name;
        /// <summary>
        /// 学生登录名
        /// </summary>
        [Description("学生登录名")]
        public String Login_Name ;
        /// <summary>
        /// 学生是否提交
        /// </summary>
        [Description("学生是否提交")]
        public bool Submit;
        /// <summary>
        /// 手写板Mac地址
        /// </summary>
        [Description("手写板Mac地址")]
        public string Mac;
        /// <summary>
        /// 提交用时（秒）
        /// </summary>
        [Description("手写板Mac地址")]
        public double time;
        /// <summary>
        /// The student's login name, display name, answer time and device address, as the
        /// reveal order of handed-in pictures reads them.
        /// </summary>
        public string User;
        public string StuName;
        public double picturetime;
        public string ip;


    }
}
