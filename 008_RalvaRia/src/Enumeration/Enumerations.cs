namespace RalvaRia.Enumeration
{
    /// <summary>The product the program starts as (App.Main, the config); 0 = the default product EVREDORSCHOOL.</summary>
    public enum ProductName { EVREDORSCHOOL = 0, UNKNOWN, DS, DSCLASSROOM, DSCLASSROOM_TEACHING, DSTEACHING, EVREDOR }

    /// <summary>The kind of classroom the teacher works in.</summary>
    public enum TeachingType { Default = 0, EvreDorSchool, DsTeaching, DsCloudRoom, DsPenPaperRoom, DsWisdomRoom, Normal, Ubooked }

    public enum AppState { IDEALSCHOOL, PREPARE, SCHOOLTEACHING, CLOSE, CLOSEAppState, RECORD_STATE, App_ModeA }

    public enum AppWindowType
    {
        IDEALSCHOOL, PREPARE, PREPARE_AND_SCHOOLTEACHING, IDEALSCHOOL_AND_PREPARE,
        IDEALSCHOOL_AND_PREPARE_TO_SCHOOLTEACHING, IDEALSCHOOL_AND_PREPARE_TO_SCHOOLTEACHING_PARAMISNULL,
        IDEALSCHOOL_AND_SCHOOLTEACHING
    }

    public enum ClassType { ClassEND, DSWClassType, PLWClassType, DSEKClassType }

    public enum PenType { RobotPen, PendoPen }

    public enum CoursewareType { OFFICE, OFFice, WPS, WPP, MicrosoftOffice, PowerPoint2010 }

    public enum PrepareType { NULLWINDOW, PPT_AND_TEACH, TEACHWINDOW }

    public enum PPTStartOREnd { Start, End }

    public enum PPTStartOrEnd { START, END }

    public enum ControlType { PPT, CEF, Word, ALL }

    public enum SourceType { TEST, QUESTION, IMG, SWF, DWS, HTML3D, MP3, MP4, WORD, EXCEL, TXT, ZIP, EXE, QT }

    public enum CloseStates { YES, NO, CANCEL, Save, YesOrNo }

    public enum CloseType { ALL, CURRENT, CANCEL, PPTCLOSE }

    public enum OfficeType { PPT, WORD, EXCEL }

    public enum EditerEnumSates { NEW, Editer }

    public enum PPTOpenOREdit { Open, Edit }

    public enum ItemClickStates { SELECT, UNSELECT }

    public enum ResourceType { DWS, PIC, SWF }

    public enum TeachingCondition { Normal, CLASSROOM }
}
