// Stand-in for the program's hidden-string table ResourceStrings.StringDecoder, which the code
// calls. It is NOT the real decoder and decodes nothing: each key comes
// back as its own number in text ("1432" for 1432), so no hidden string is revealed or guessed.
namespace ResourceStrings
{
    public static class StringDecoder
    {
        public static string KX0HrYNeb(int key)
        {
            return key.ToString();
        }
    }
}
