using RalvaRia.SyreMex.Data;
using System.Collections.Generic;
namespace RalvaRia.SyreMex.Tool.NetTools
{
    /// <summary>
    /// 手写板统一接口
    /// </summary>
    public class HandWeiteBoardUnifiedInterface
    {
        /// <summary>
        /// Shared contract for each handwriting-board system, so HandWriteBoardTool can switch
        /// between them through one reference.
        /// </summary>
        public interface IHandWriteBoardUnifiedInterface
        {
            /// <summary>
            /// Student data for connected boards, read and written through
            /// HandWriteBoardTool.m_BoardCollection.
            /// </summary>
            List<StudentData> m_BoardCollection { get; set; }
            /// <summary>
            /// 开始连接板子服务器
            /// </summary>
            void StartConnectServer();
            /// <summary>
            /// 停止连接板子服务器
            /// </summary>
            void StopConnectServer();
            /// <summary>
            /// 开始作答 如果是组卷学习端则iszujuan传入true
            /// </summary>
            /// <param name="paperPenAnswerTypeEnum"></param>
            /// <param name="mac"></param>
            /// <param name="iszujuan"></param>
            void StartAnswerQuestion(PaperPenAnswerTypeEnum paperPenAnswerTypeEnum, string mac = "",bool iszujuan=false);
            /// <summary>
            /// 结束答题
            /// </summary>
            void EndAnswer();
        }
    }
}
