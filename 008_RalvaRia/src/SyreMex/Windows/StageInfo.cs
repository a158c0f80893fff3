/*
 * Holds a stage's name and code as two settable strings, both null until assigned.
 */
namespace RalvaRia.SyreMex.Windows
{
    public class StageInfo
    {
        public string stageName { get; set; }
        public string stageCode { get; set; }
    }
}
