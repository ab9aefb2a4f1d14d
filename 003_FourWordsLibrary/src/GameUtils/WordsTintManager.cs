/*
 * Declares an internal class with no fields, methods or behaviour.
 */
namespace FourWordsLibrary.GameUtils
{
    class WordsTintManager
    {
    }
}
