namespace PeekALot
{
    /// <summary>
    /// The Reddit network: the manager creates it, and nothing searches it yet.
    /// </summary>
    public class SocialNetwork_Reddit
    {
    }
}
