namespace UI.Helpers
{
    /// <summary>
    /// Named in the card reader's settings, which create it.
    /// </summary>
    public class HCLFinder
    {
    }
}
