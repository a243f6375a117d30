namespace Wish
{
    /// <summary>
    /// What the player's interact key acts on; type 0 is the plain interaction.
    /// </summary>
    public interface IInteractable
    {
        void Interact(int interactType);
    }
}
