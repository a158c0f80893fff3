/*
 * Builds a fixed tab layout of groups and buttons from hard-coded tables. The TabModel constructor
 * walks the group name list in order and creates a GroupModel for each name, with its visibility
 * read from group_visible. For each button name listed under that group in the button table, it
 * creates a ButtonModel and sets its Id from d_buttonid. The resulting groups, each owning its
 * buttons, are exposed through GroupList. GroupModel itself only stores names, visibility and its
 * button list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;
namespace LessonPreparationToolAddIn.Model
{
    /// <summary>
    /// tab模型类
    /// </summary>
    public class TabModel : ArrayList
    {
        /// <summary>
        /// button —— id
        /// </summary>
        private Dictionary<string, string> d_buttonid = new Dictionary<string, string>()
        {
            {"KLG_kngCaseInfo", "knowledge_summarize"},
            {"KLG_LearnGuideBtn_Lg", "learning_guide"},
            {"KLG_learningTarget", "learning_target"},
            {"KLG_InitEvaBtn_Lg", "initial_eva"},
            {"KLG_PersonalizedLBtn_Lg", "personalized_learning"},
            {"KLG_HomeworkPertinenceBtn_Lg","homework_pertinence"},
            {"KLG_LearEvaluationBtn_Lg","learevaluationbtn_lg"},
            {"StudyWorkPapperBtn","studyworkpapperbtn"},
        };
        /// <summary>
        /// group —— button
        /// </summary>
        private Dictionary<string, ArrayList> button = new Dictionary<string, ArrayList>()
        {
            { "KLG_IndicationGroup_Lg",new ArrayList(){
                "KLG_kngCaseInfo",
                "KLG_LearnGuideBtn_Lg",
                "KLG_learningTarget",
                "KLG_InitEvaBtn_Lg",
                "KLG_PersonalizedLBtn_Lg" } },
            { "KLG_DifferTachingGroup_Lg",new ArrayList(){
                "KLG_HomeworkPertinenceBtn_Lg",
            } },
            { "KLG_LearEvaluationBtn_Lg",new ArrayList(){
                "KLG_LearEvaluationBtn_Lg",
            } },
             { "KLG_ExportGroup_Lg",new ArrayList(){
                "StudyWorkPapperBtn",
            } },

        };
        /// <summary>
        /// 组名称
        /// </summary>
        private List<string> group = new List<string>() {
            "KLG_IndicationGroup_Lg",
            "KLG_DifferTachingGroup_Lg",
            "KLG_LearEvaluationBtn_Lg",
            "KLG_ExportGroup_Lg"
        };
        /// <summary>
        /// 组名称-——组可见性
        /// </summary>
        private Dictionary<string, string> group_visible = new Dictionary<string, string>()
        {
            {"KLG_IndicationGroup_Lg","true" },
            { "KLG_LearEvaGroup_Lg","true" },
            { "KLG_DifferTachingGroup_Lg","true" },
            { "KLG_LearEvaluationBtn_Lg","false" },
            { "KLG_ExportGroup_Lg","true" },
        };
        /// <summary>
        /// Filled by the constructor with one GroupModel per entry of group, in the same order.
        /// </summary>
        private List<GroupModel> groupList = new List<GroupModel>();
        private List<ButtonModel> buttonList = new List<ButtonModel>();
        /// <summary>
        /// 构造函数，将上方成员变量组装成groupList
        /// </summary>
        public TabModel()
        {
            // The order of group decides the order of groupList. Every name in it must also be a
            // key of both group_visible and button, or the dictionary lookup throws
            // KeyNotFoundException.
            foreach (string item in group)
            {
                // Convert.ToBoolean parses the stored text, so "true" gives true and "false" gives
                // false. For example, KLG_LearEvaluationBtn_Lg is built with Initial_visible
                // false, while the other three groups start visible.
                GroupModel temp_group = new GroupModel(item, Convert.ToBoolean(group_visible[item]));
                groupList.Add(temp_group);
                // Buttons keep the order given in the button table, so KLG_IndicationGroup_Lg ends
                // up with five buttons and each other group with one.
                foreach (string item2 in button[item])
                {
                    ButtonModel temp_button = new ButtonModel(item2);
                    // Each button name must be a key of d_buttonid or the lookup throws; for
                    // instance StudyWorkPapperBtn gets Id "studyworkpapperbtn".
                    temp_button.Id = d_buttonid[item2].ToString();
                    temp_group.ButtonList.Add(temp_button);
                }
            }
        }
        public List<GroupModel> GroupList { get => groupList; set => groupList = value; }
        public List<ButtonModel> ButtonList { get => buttonList; set => buttonList = value; }
    }
    /// <summary>
    /// group模型类
    /// </summary>
    public class GroupModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        private string id = "";
        /// <summary>
        /// 名字 
        /// </summary>
        private string label = "";
        /// <summary>
        /// 名称
        /// </summary>
        private string name = "";
        private object model = new object();
        /// <summary>
        /// 组按钮列表
        /// </summary>
        private List<ButtonModel> buttonList;
        /// <summary>
        /// 初始可见性
        /// </summary>
        private bool initial_visible = true;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="temp_name"></param>
        public GroupModel(string temp_name, bool v)
        {
            // Name and Label both take the passed group name, Id stays empty, and the button list
            // starts empty for the caller to fill.
            this.initial_visible = v;
            this.Name = temp_name;
            this.Label = temp_name;
            this.buttonList = new List<ButtonModel>();
        }

        public string Id { get => id; set => id = value; }
        public string Label { get => label; set => label = value; }
        public string Name { get => name; set => name = value; }
        public object Model { get => model; set => model = value; }
        public List<ButtonModel> ButtonList { get => buttonList; set => buttonList = value; }
        public bool Initial_visible { get => initial_visible; set => initial_visible = value; }
    }
}
