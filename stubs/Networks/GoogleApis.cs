// Replacements for Google.Apis.YouTube.v3 and Google.Apis.Plus.v1: the requests read youtube.json
// and googleplus.json from the stand-in service data and answer them page by page. The services
// take the served Google.Apis package's BaseClientService.Initializer.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.Apis.Plus.v1.Data;
using Google.Apis.Services;
using Google.Apis.YouTube.v3.Data;
using Newtonsoft.Json;
using Stubs;

namespace Google.Apis.YouTube.v3.Data
{
    public class ResourceId
    {
        public string Kind { get; set; }
        public string VideoId { get; set; }
        public string PlaylistId { get; set; }
    }

    public class Thumbnail
    {
        public string Url { get; set; }
    }

    public class ThumbnailDetails
    {
        public Thumbnail High { get; set; }
    }

    public class SearchResultSnippet
    {
        public System.DateTime? PublishedAt { get; set; }
        public string ChannelId { get; set; }
        public string ChannelTitle { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public ThumbnailDetails Thumbnails { get; set; }
    }

    public class SearchResult
    {
        public ResourceId Id { get; set; }
        public SearchResultSnippet Snippet { get; set; }
    }

    public class SearchListResponse
    {
        public IList<SearchResult> Items { get; set; }
        public string NextPageToken { get; set; }
    }

    public class VideoStatistics
    {
        public ulong? ViewCount { get; set; }
        public ulong? LikeCount { get; set; }
    }

    public class Video
    {
        public string Id { get; set; }
        public VideoStatistics Statistics { get; set; }
    }

    public class VideoListResponse
    {
        public IList<Video> Items { get; set; }
    }
}

namespace Google.Apis.YouTube.v3
{
    class YouTubeData
    {
        public List<SearchResult> Results { get; set; } = new List<SearchResult>();
        public List<Video> Videos { get; set; } = new List<Video>();
    }

    public class YouTubeService
    {
        /// <summary>
        /// The initializer is ignored here, while the real YouTubeService takes its API key and
        /// client settings from it.
        /// </summary>
        public YouTubeService(BaseClientService.Initializer initializer)
        {
        }

        public SearchResource Search { get; } = new SearchResource();
    }

    public class SearchResource
    {
        /// <summary>
        /// The part argument is ignored here, so every field is always filled, whereas the YouTube
        /// API returns only the parts asked for.
        /// </summary>
        public ListRequest List(string part)
        {
            return new ListRequest();
        }

        public class ListRequest
        {
            public string Q { get; set; }
            public long? MaxResults { get; set; }
            public string PageToken { get; set; }

            /// <summary>The next page of the results whose title or description holds the query.</summary>
            public Task<SearchListResponse> ExecuteAsync()
            {
                List<SearchResult> found = ServiceData.Read<YouTubeData>("youtube").Results
                    .Where(r => ServiceData.Matches(Q, r.Snippet.Title, r.Snippet.Description)).ToList();
                List<SearchResult> page = ServiceData.Page(found, PageToken, MaxResults, out string next);
                return Task.FromResult(new SearchListResponse { Items = page, NextPageToken = next });
            }
        }
    }

    /// <summary>
    /// Nothing on YouTubeService here hands out this resource, unlike the library, whose
    /// YouTubeService has a Videos property.
    /// </summary>
    public class VideosResource
    {
        public class ListRequest
        {
            /// <summary>
            /// Both the service and part are ignored here, while the library sends the request
            /// through that service with those parts.
            /// </summary>
            public ListRequest(YouTubeService service, string part)
            {
            }

            public string Id { get; set; }

            /// <summary>The videos whose ids are in the comma-separated Id.</summary>
            public Task<VideoListResponse> ExecuteAsync()
            {
                string[] ids = Id.Split(',');
                List<Video> videos = ServiceData.Read<YouTubeData>("youtube").Videos.Where(v => ids.Contains(v.Id)).ToList();
                return Task.FromResult(new VideoListResponse { Items = videos });
            }
        }
    }
}

namespace Google.Apis.Plus.v1.Data
{
    public class Activity
    {
        public ActorData Actor { get; set; }
        public System.DateTime? Published { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }

        [JsonProperty("object")]
        public ObjectData Object__ { get; set; }

        public class ImageData
        {
            public string Url { get; set; }
        }

        public class ActorData
        {
            public string DisplayName { get; set; }
            public ImageData Image { get; set; }
        }

        public class ObjectData
        {
            public CountData Plusoners { get; set; }
            public CountData Replies { get; set; }
            public IList<AttachmentsData> Attachments { get; set; }

            public class CountData
            {
                public long? TotalItems { get; set; }
            }

            public class AttachmentsData
            {
                public string DisplayName { get; set; }
                public string ObjectType { get; set; }
                public string Url { get; set; }
                public ImageData Image { get; set; }
            }
        }
    }

    public class ActivityFeed
    {
        public IList<Activity> Items { get; set; }
        public string NextPageToken { get; set; }
    }
}

namespace Google.Apis.Plus.v1
{
    public class PlusService
    {
        /// <summary>
        /// The initializer is ignored here, unlike the library, which takes the API key from it.
        /// </summary>
        public PlusService(BaseClientService.Initializer initializer)
        {
        }

        public ActivitiesResource Activities { get; } = new ActivitiesResource();
    }

    public class ActivitiesResource
    {
        public SearchRequest Search(string query)
        {
            return new SearchRequest { Query = query };
        }

        public class SearchRequest
        {
            public enum OrderByEnum { Best }

            public string Query { get; set; }
            public long? MaxResults { get; set; }
            /// <summary>
            /// OrderBy is never read here, so matches keep file order, whereas Google+ ranked Best
            /// results itself.
            /// </summary>
            public OrderByEnum? OrderBy { get; set; }
            public string PageToken { get; set; }

            /// <summary>The next page of the posts whose title or attachment names hold the query.</summary>
            public Task<ActivityFeed> ExecuteAsync()
            {
                List<Activity> found = ServiceData.Read<List<Activity>>("googleplus")
                    .Where(a => ServiceData.Matches(Query, new[] { a.Title }.Concat(a.Object__?.Attachments?.Select(x => x.DisplayName) ?? new string[0]).ToArray()))
                    .ToList();
                List<Activity> page = ServiceData.Page(found, PageToken, MaxResults, out string next);
                return Task.FromResult(new ActivityFeed { Items = page, NextPageToken = next });
            }
        }
    }
}
