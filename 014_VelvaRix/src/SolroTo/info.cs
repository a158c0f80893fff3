/*
 * Holds four public string fields, each starting empty, and no methods.
 */
namespace SolroTo
{
    public class info
    {
        public string perSingnatrue = "";
        public string perSingnatruetime = "";
        public string sourcePath = "";
        public string tagetPath = "";
    }
}
