/*
 * Declares an empty public class with no members or behavior.
 */
namespace SolroTo
{
    public class Class1
    {
    }
}
