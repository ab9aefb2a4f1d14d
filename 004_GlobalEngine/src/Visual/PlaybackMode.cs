/*
 * Three playback choices: Loop, Once or Pause.
 */
namespace GlobalEngine.Visual
{
    public enum PlaybackMode
    {
        Loop,
        Once,
        Pause
    }
}
