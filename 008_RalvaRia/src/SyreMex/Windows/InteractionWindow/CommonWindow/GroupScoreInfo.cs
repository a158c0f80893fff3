/*
 * Holds one group's answer statistics: how many answered, how many answered right, total
 * right-answer time, accuracy and average time, with no logic of its own.
 */
using System.Windows;
using RalvaRia.SyreMex.Data;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.CommonWindow
{
    class GroupScoreInfo
    {
        public int AnswerStuNum;
        public int RightAnswerStuNum;
        public double RightAnswerTimeTotal;
        public double Accuracy;
        public double AverageTime;
        public GroupInfo m_groupInfo;

    }
}
