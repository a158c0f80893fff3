// Stand-in for DsScreenRecord.DsScreen, the screen recorder (not the real library); it records nothing.
namespace DsScreenRecord
{
    public class DsScreen
    {
        public void PrepareRecord() { }

        public void StartRecording(string path, string fileName) { }

        public void StopRecording() { }
    }
}
