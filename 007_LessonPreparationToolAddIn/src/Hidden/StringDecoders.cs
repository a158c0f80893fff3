namespace vJiGl01UUJfXfNWas3
{
    /// <summary>
    /// Stand-in for the program's hidden-string table (not the real one). It decodes nothing:
    /// it returns the key number as text.
    /// </summary>
    public static class DyyVDbaRvM1YfIq9il
    {
        public static string KX0HrYNeb(int key)
        {
            return key.ToString();
        }
    }
}

namespace LessonPreparationToolAddIn
{
    /// <summary>
    /// Stand-in for the program's table of outer identity keys (hidden strings; not the real
    /// one). It decodes nothing: it returns the key number as text.
    /// </summary>
    public static class GlobalConst
    {
        public static string GetOuterIdentityKeyByIndex(int index)
        {
            return index.ToString();
        }
    }
}
