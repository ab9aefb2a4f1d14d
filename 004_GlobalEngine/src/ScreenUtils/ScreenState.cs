namespace GlobalEngine.ScreenUtils
{
    public enum ScreenState
    {
        /// <summary>Not drawn: off the stack, or covered by a screen that is not a popup.</summary>
        Hidden,
        AnimationIn,
        /// <summary>On top, taking input.</summary>
        Active,
        /// <summary>Shown, but another screen (a popup above, or the app in the background) has focus.</summary>
        Inactive,
        AnimationOut
    }
}
