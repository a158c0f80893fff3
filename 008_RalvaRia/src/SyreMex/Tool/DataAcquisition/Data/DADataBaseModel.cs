/*
 * Base record shared by every classroom data point, carrying its id, level, times, interaction and
 * class type, and class and teacher details.
 */
namespace RalvaRia.SyreMex.Tool.DataAcquisition.Data
{
    public class DADataBaseModel
    {
        public string GUID;
        public string Level;
        public string StartTime;
        public string EndTime;
        public string InteractionType;
        public string ClassType;
        public string ClassID;
        public string ClassName;
        public string TeacherID;
        public string TeacherName;
        public DADataBaseModel()
        {
            // Level is the only field given a default, and DataAcquisition copies it into each
            // upload task's level attribute, so "1" applies unless the caller changes it.
            Level = "1";
        }
    }
}
