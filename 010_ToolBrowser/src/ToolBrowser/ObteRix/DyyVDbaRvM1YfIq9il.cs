namespace vJiGl01UUJfXfNWas3
{
    /// <summary>
    /// Stand-in for the hidden-string decoder (not the real one). It decodes nothing: it returns
    /// the key number as text.
    /// </summary>
    public class DyyVDbaRvM1YfIq9il
    {
        public static string KX0HrYNeb(int n)
        {
            return n.ToString();
        }
    }
}
