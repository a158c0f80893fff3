// Stand-in for the maker's hidden-string table ResourceStrings.StringDecoder, which the first
// commit calls but does not hold. It is NOT the real decoder and decodes nothing: each key comes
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
