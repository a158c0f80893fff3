namespace vJiGl01UUJfXfNWas3
{
    /// <summary>
    /// Stand-in for the maker's hidden-string table, which the first commit does not hold. It
    /// decodes nothing: it returns the key number as text.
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
    /// Stand-in for the maker's table of outer identity keys (hidden strings), which the first
    /// commit does not hold. It decodes nothing: it returns the key number as text.
    /// </summary>
    public static class GlobalConst
    {
        public static string GetOuterIdentityKeyByIndex(int index)
        {
            return index.ToString();
        }
    }
}
