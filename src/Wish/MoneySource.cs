namespace Wish
{
    /// <summary>
    /// Where coins come from or go to.
    /// </summary>
    public enum MoneySource
    {
        Other,
    }
}
