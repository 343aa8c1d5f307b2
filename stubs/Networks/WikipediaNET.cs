// Replacement for WikipediaNET: Search reads wikipedia.json from the stand-in service data (the
// articles of each language) and answers those whose title holds the query, up to Limit.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using WikipediaNET.Enums;
using WikipediaNET.Objects;

namespace WikipediaNET.Enums
{
    public enum Language
    {
        English, Swedish, Cebuano, German, Dutch, French, Russian, Italian, Spanish, Waray, Polish,
        Vietnamese, Japanese, Portuguese, Chinese, Ukrainian
    }
}

namespace WikipediaNET.Objects
{
    public class Search
    {
        public DateTime TimeStamp { get; set; }
        public Uri Url { get; set; }
        public string Title { get; set; }
    }

    public class QueryResult
    {
        public List<Search> Search { get; set; }
    }
}

namespace WikipediaNET
{
    public class Wikipedia
    {
        public Wikipedia(Language language)
        {
            Language = language;
        }

        public Language Language { get; set; }
        public int Limit { get; set; }

        public QueryResult Search(string query)
        {
            // Only titles are matched here, while Wikipedia's search also looks in the article
            // text.
            Dictionary<Language, List<Search>> articles = ServiceData.Read<Dictionary<Language, List<Search>>>("wikipedia");
            List<Search> found = articles.TryGetValue(Language, out List<Search> list)
                ? list.Where(a => ServiceData.Matches(query, a.Title)).Take(Limit).ToList()
                : new List<Search>();
            return new QueryResult { Search = found };
        }
    }
}
