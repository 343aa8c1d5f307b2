/*
 * Pairs a keyword string with a usage count, which starts at zero because the constructor sets
 * only the keyword.
 */
namespace PeekALot
{
    public class SearchKeyword
    {
        public SearchKeyword(string keyword)
        {
            Keyword = keyword;
        }
        
        public string Keyword
        {
            get;
            set;
        }

        public int TotalUses
        {
            get;
            set;
        }

    }
}
