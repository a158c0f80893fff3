// Stand-in for DsScreenRecord.DsScreen, the screen recorder (not the real library). It records
// nothing: it only keeps whether a recording is running and where it would be saved.
namespace DsScreenRecord
{
    public class DsScreen
    {
        public bool IsRecording { get; private set; }
        public string SavePath { get; private set; }

        public void PrepareRecord() { }

        public void StartRecording(string path, string fileName)
        {
            SavePath = path + fileName;
            IsRecording = true;
        }

        public void StopRecording()
        {
            IsRecording = false;
        }
    }
}
