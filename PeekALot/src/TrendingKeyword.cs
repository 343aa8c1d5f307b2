namespace PeekALot
{
    /// <summary>
    /// A keyword trending near the user, listed and searched like a previous search.
    /// </summary>
    public class TrendingKeyword : SearchKeyword
    {
        public TrendingKeyword(string keyword) : base(keyword)
        {
        }
    }
}
