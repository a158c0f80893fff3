namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Lesson-preparation keys of the teaching window (each constant holds its own name).</summary>
    public static partial class PrepareLesson
    {
        public static partial class DsPpt
        {
            public const string InputFileMessageEvent = "InputFileMessageEvent";
            public const string UnInputFileMessageEvent = "UnInputFileMessageEvent";
            public const string IndexOfPresentationSlides = "IndexOfPresentationSlides";
        }
        public const string CurrentIndexOfPresentationSlides = "CurrentIndexOfPresentationSlides";
    }
}
