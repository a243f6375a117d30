namespace Wish
{
    /// <summary>
    /// Where a character faces or walks.
    /// </summary>
    public enum Direction
    {
        NORTH,
        EAST,
        SOUTH,
        WEST,
    }
}
