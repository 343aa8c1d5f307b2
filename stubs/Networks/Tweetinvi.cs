// Replacement for Tweetinvi (Twitter): application-only sign-in is a stand-in that accepts the
// app's credentials; search and trends read twitter.json from the stand-in service data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Stubs;
using Tweetinvi.Models;
using Tweetinvi.Parameters;

namespace Tweetinvi.Models
{
    public interface ITwitterCredentials
    {
    }

    public enum SearchResultType { Mixed, Popular }

    public interface IUser
    {
        string Name { get; }
        string ProfileImageUrl400x400 { get; }
    }

    public interface ITweet
    {
        string Text { get; }
        DateTime CreatedAt { get; }
        IUser CreatedBy { get; }
        bool IsRetweet { get; }
        int RetweetCount { get; }
        int FavoriteCount { get; }
        ITweet RetweetedTweet { get; }
        List<MediaEntity> Media { get; }
        List<UrlEntity> Urls { get; }
        string Url { get; }
    }

    public class MediaEntity
    {
        public string MediaType { get; set; }
        public string MediaURLHttps { get; set; }
    }

    public class UrlEntity
    {
        public string ExpandedURL { get; set; }
    }

    public class TrendLocation
    {
        public long ParentId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Trend
    {
        public string Name { get; set; }
    }

    public class PlaceTrends
    {
        public List<Trend> Trends { get; set; }
    }
}

namespace Tweetinvi.Parameters
{
    public class SearchTweetsParameters
    {
        public SearchTweetsParameters(string searchQuery)
        {
            SearchQuery = searchQuery;
        }

        public string SearchQuery { get; }
        public SearchResultType SearchType { get; set; }
        public int MaximumNumberOfResults { get; set; }
    }
}

namespace Tweetinvi
{
    class User : IUser
    {
        public string Name { get; set; }
        public string ProfileImageUrl400x400 { get; set; }
    }

    class Tweet : ITweet
    {
        public string Text { get; set; }
        public DateTime CreatedAt { get; set; }
        public User CreatedBy { get; set; }
        IUser ITweet.CreatedBy => CreatedBy;
        public bool IsRetweet => RetweetedTweet != null;
        public int RetweetCount { get; set; }
        public int FavoriteCount { get; set; }
        public Tweet RetweetedTweet { get; set; }
        ITweet ITweet.RetweetedTweet => RetweetedTweet;
        public List<MediaEntity> Media { get; set; } = new List<MediaEntity>();
        public List<UrlEntity> Urls { get; set; } = new List<UrlEntity>();
        public string Url { get; set; }
    }

    class TwitterData
    {
        public List<Tweet> Tweets { get; set; } = new List<Tweet>();
        public List<TrendLocation> TrendLocations { get; set; } = new List<TrendLocation>();
        public Dictionary<long, List<string>> Trends { get; set; } = new Dictionary<long, List<string>>();
    }

    class TwitterCredentials : ITwitterCredentials
    {
    }

    /// <summary>Stand-in for Twitter's application-only sign-in.</summary>
    public static class Auth
    {
        /// <summary>
        /// The keys and initializeBearerToken are ignored, and no token is fetched, unlike
        /// Tweetinvi, which can ask Twitter for a bearer token here.
        /// </summary>
        public static ITwitterCredentials SetApplicationOnlyCredentials(string consumerKey, string consumerSecret, bool initializeBearerToken)
        {
            return new TwitterCredentials();
        }

        /// <summary>
        /// The body is empty here, while Tweetinvi requests the bearer token for these credentials.
        /// </summary>
        public static void InitializeApplicationOnlyCredentials(ITwitterCredentials credentials, bool force)
        {
        }
    }

    public static class SearchAsync
    {
        /// <summary>The tweets holding every word of the query, popular first when asked, up to the maximum.</summary>
        public static Task<IEnumerable<ITweet>> SearchTweets(SearchTweetsParameters parameters)
        {
            IEnumerable<Tweet> tweets = ServiceData.Read<TwitterData>("twitter").Tweets.Where(t => ServiceData.Matches(parameters.SearchQuery, t.Text));
            // Popular only sorts the matches by FavoriteCount here, and Mixed keeps file order,
            // whereas Twitter ranks both kinds of result itself.
            if (parameters.SearchType == SearchResultType.Popular)
            {
                tweets = tweets.OrderByDescending(t => t.FavoriteCount);
            }
            return Task.FromResult<IEnumerable<ITweet>>(tweets.Take(parameters.MaximumNumberOfResults).ToList());
        }
    }

    public static class Trends
    {
        /// <summary>The trend locations, closest first; null when there are none.</summary>
        public static IEnumerable<TrendLocation> GetClosestTrendLocations(double latitude, double longitude)
        {
            List<TrendLocation> locations = ServiceData.Read<TwitterData>("twitter").TrendLocations;
            if (locations.Count == 0)
            {
                return null;
            }
            return locations.OrderBy(l => Math.Pow(l.Latitude - latitude, 2) + Math.Pow(l.Longitude - longitude, 2)).ToList();
        }

        /// <summary>The trends of the place with this id; null when it has none.</summary>
        public static PlaceTrends GetTrendsAt(long woeid)
        {
            Dictionary<long, List<string>> trends = ServiceData.Read<TwitterData>("twitter").Trends;
            if (!trends.TryGetValue(woeid, out List<string> names))
            {
                return null;
            }
            return new PlaceTrends { Trends = names.Select(n => new Trend { Name = n }).ToList() };
        }
    }
}
