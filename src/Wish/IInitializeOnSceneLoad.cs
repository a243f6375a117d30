namespace Wish
{
    /// <summary>
    /// Setup that ScenePortalManager runs when a scene loads, lower Order first.
    /// </summary>
    public interface IInitializeOnSceneLoad
    {
        void Initialize();
        int Order { get; }
    }
}
