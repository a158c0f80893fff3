namespace RalvaRia.SyreMex.Tool.ClassroomTestHWBRecTool
{
    /// <summary>One pen point of a hand-written answer: position and pressure.</summary>
    public class HandWritePointData
    {
        public int x;
        public int y;
        public int p;
    }
}
