namespace Wish
{
    /// <summary>
    /// How the screen hides a scene change.
    /// </summary>
    public enum SceneFadeType
    {
        SwirlFade,
    }
}
