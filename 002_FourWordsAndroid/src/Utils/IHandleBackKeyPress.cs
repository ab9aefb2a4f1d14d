/*
 * Lets a screen take its own action when the back key is pressed.
 */
namespace FourWordsAndroid.Utils
{
public interface IHandleBackKeyPress
{
    void HandleBackKeyPress();
}
}
