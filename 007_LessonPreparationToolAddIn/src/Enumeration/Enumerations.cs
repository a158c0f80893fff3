namespace LessonPreparationToolAddIn.Enumeration
{
    public enum SourceType { TEST, QUESTION, IMG, SWF, DWS, HTML3D, MP3, MP4, WORD, EXCEL, TXT, ZIP, EXE, QT, OCX, DSEK, PPT, PPTX }

    public enum SZSourceType { FILE, IMAGE, MEDIA, PICTURE, SWF }

    /// <summary>0 = PowerPoint.</summary>
    public enum PPTORWPS { PPT, WPS }

    public enum PPTStartOREnd { ISNULL, Start, End }

    public enum PenType { Normal }

    public enum PPTOpenOREdit { Open, Edit }

    /// <summary>
    /// The teaching product (config.xml teachingType 0-3). WebUtil names the values QuareLia,
    /// QuateLin, RentaVia, SelsaNex; ThisAddIn names the same values DsNormalRoom, DsCloudRoom,
    /// DsPenPaperRoom, DsWisdomRoom.
    /// </summary>
    public enum TeachingType
    {
        DsNormalRoom = 0,
        DsCloudRoom = 1,
        DsPenPaperRoom = 2,
        DsWisdomRoom = 3,
        QuareLia = DsNormalRoom,
        QuateLin = DsCloudRoom,
        RentaVia = DsPenPaperRoom,
        SelsaNex = DsWisdomRoom
    }
}

namespace LessonPreparationToolAddIn.ObteRix
{
    public enum WRegisterRootKeyType { HkeyClassesRoot, HkeyCurrentConfig, HkeyCurrentUser, HkeyLocalMachine }
}

namespace LessonPreparationToolAddIn.Model
{
    /// <summary>How a ribbon button starts its tool; sent as a number (JSZSModel.teachingType).</summary>
    public enum StartType { Normal, Teaching }
}
