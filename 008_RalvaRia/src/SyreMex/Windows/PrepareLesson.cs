namespace RalvaRia.SyreMex.Windows
{
    /// <summary>The lesson-preparation state the teaching window's slide thumbnails follow.</summary>
    public static partial class PrepareLesson
    {
        /// <summary>A slide picture added to or taken from the presentation (its file path).</summary>
        public delegate void FileMessageHandler(string filePath);

        /// <summary>The presentation being prepared: its slide-picture events and shown slide.</summary>
        public static partial class DsPpt
        {
            public static event FileMessageHandler InputFileMessageEvent;
            public static event FileMessageHandler UnInputFileMessageEvent;

            /// <summary>The slide (1-based) the thumbnails start on.</summary>
            public static int IndexOfPresentationSlides;
        }

        /// <summary>The slide the presentation shows now.</summary>
        public static int CurrentIndexOfPresentationSlides;
    }
}
