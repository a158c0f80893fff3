namespace LessonPreparationToolAddIn
{
    /// <summary>One question picture to insert as its own slide (the main program's question model).</summary>
    public class Question
    {
        public string PngData { get; set; }
        public string ShowUrl { get; set; }
        public string PngWidth { get; set; }
        public string PngHeight { get; set; }
    }
}
