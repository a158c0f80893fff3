namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Keys of the teaching window's buttons and settings (each constant holds its own name).</summary>
    public static partial class DSConstStaticKeys
    {
        public static partial class ButtonNameConst
        {
            public const string btnHandwritingBoardSecondToolGrid = "btnHandwritingBoardSecondToolGrid";
            public const string btnHandwritingBoard = "btnHandwritingBoard";
            public const string btnspotlightSecondToolGrid = "btnspotlightSecondToolGrid";
            public const string btnspotlight = "btnspotlight";
            public const string btntimerSecondToolGrid = "btntimerSecondToolGrid";
            public const string btntimer = "btntimer";
            public const string btnscreenshotSecondToolGrid = "btnscreenshotSecondToolGrid";
            public const string btnscreenshot = "btnscreenshot";
            public const string btnpersonfileSecondToolGrid = "btnpersonfileSecondToolGrid";
            public const string btnrecordscreenSecondToolGrid = "btnrecordscreenSecondToolGrid";
            public const string btnrecordscreen = "btnrecordscreen";
        }
        public static partial class IdeaKeys
        {
            public const string choicequestionphraseKey = "choicequestionphraseKey";
            public const string dbzzztdxzt = "dbzzztdxzt";
            public const string JudgmentquestionphraseKey = "JudgmentquestionphraseKey";
            public const string dbzzztdxzt2 = "dbzzztdxzt2";
            public const string MainSubject = "MainSubject";
            public const string DBSingle = "DBSingle";
            public const string DBJudge = "DBJudge";
            public const string choicequestionKey = "choicequestionKey";
            public const string JudgmentquestionKey = "JudgmentquestionKey";
        }
    }
}
