namespace RalvaRia.SyreMex.Data
{
    /// <summary>How the main teaching window is used: slides, whiteboard or the lesson assistant.</summary>
    public enum TeachTypeEnum { None, PPT, WhiteBoard, PrepareAss }

    /// <summary>The windows that can be minimised to the teaching window's strip.</summary>
    public enum MiniMizeWindowType
    {
        GUIDANCE, TEACHINGCASE, COURSEWARE, TASK, SUBJECTTOOl, BROADCAST, GROUPSCORE, ClASSMEMBER,
        CLASSLIVE, VOTE, QUESTION, COLLECTPICTURE, SHAREPICTURE, BOOTH
    }

    /// <summary>The answer kind of a paper-pen or answer-device round (0 = the default round).</summary>
    public enum PaperPenAnswerTypeEnum { Select = 0, SingleSelection, MultipleSelection, Judge, Subject, SubjectiveQuestions }

    /// <summary>How a quick question picks who answers.</summary>
    public enum QuestionTypeEnum { Common, Random, Rob, 出题收答案 }

    /// <summary>A pen or answer device seen by the hand-write board tools.</summary>
    public class StudentData
    {
        public string MAC { get; set; }
        public string STUDENT_NAME { get; set; }
    }

    /// <summary>One line of the answer ranking: who answered what and how fast.</summary>
    public class HeroInfo
    {
        public string StuUser { get; set; }
        public string StuName { get; set; }
        public string StuAns { get; set; }
        public double StuAnsTime { get; set; }
    }
}
