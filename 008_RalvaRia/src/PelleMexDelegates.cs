namespace RalvaRia
{
    /// <summary>Opens the new-courseware window of lesson preparation.</summary>
    public delegate void New_CourseWareWin();

    /// <summary>Closes the PowerPoint application the lesson preparation opened.</summary>
    public delegate void ClosePPT();

    /// <summary>Reads the education configuration file of lesson preparation.</summary>
    public class ReaderXML
    {
    }

    /// <summary>Screen size and position helpers of lesson preparation.</summary>
    public class ScreenHelper
    {
    }
}
