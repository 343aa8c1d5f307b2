// Replacement for DontPanic.TumblrSharp: GetTaggedPostsAsync reads tumblr.json from the stand-in
// service data and answers the newest posts with the tag that were posted before the given date.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DontPanic.TumblrSharp;
using DontPanic.TumblrSharp.OAuth;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stubs;

namespace DontPanic.TumblrSharp
{
    public class HmacSha1HashProvider
    {
    }
}

namespace DontPanic.TumblrSharp.OAuth
{
    public class Token
    {
    }
}

namespace DontPanic.TumblrSharp.Client
{
    public enum PostType { All, Text, Quote, Link, Answer, Video, Audio, Photo, Chat }

    public enum PostFilter { Text }

    public class BasePost
    {
        public List<string> Tags { get; set; } = new List<string>();
        public PostType Type { get; set; }
        public DateTime Timestamp { get; set; }
        public string Url { get; set; }
        public string BlogName { get; set; }
        public long NotesCount { get; set; }
    }

    public class TextPost : BasePost
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }

    public class LinkPost : BasePost
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string LinkUrl { get; set; }
    }

    public class PhotoInfo
    {
        public string ImageUrl { get; set; }
    }

    public class Photo
    {
        public PhotoInfo OriginalSize { get; set; }
        public PhotoInfo[] AlternateSizes { get; set; }
    }

    public class PhotoPost : BasePost
    {
        public string Caption { get; set; }
        public Photo Photo { get; set; }
    }

    public class VideoPost : BasePost
    {
        public string Caption { get; set; }
        public string ThumbnailUrl { get; set; }
    }

    public class AudioPost : BasePost
    {
        public string Caption { get; set; }
        public string Artist { get; set; }
        public string TrackName { get; set; }
        public string AudioUrl { get; set; }
    }

    /// <summary>Reads each post as the class its "type" names.</summary>
    class PostConverter : JsonConverter<BasePost>
    {
        public override bool CanWrite => false;

        /// <summary>
        /// Quote, Answer and Chat posts, and any type not listed, come back as a plain BasePost
        /// here, whereas TumblrSharp gives each of these types its own class.
        /// </summary>
        public override BasePost ReadJson(JsonReader reader, Type objectType, BasePost existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject json = JObject.Load(reader);
            PostType type = json["type"].ToObject<PostType>();
            BasePost post = type == PostType.Text ? new TextPost()
                : type == PostType.Link ? new LinkPost()
                : type == PostType.Photo ? new PhotoPost()
                : type == PostType.Video ? new VideoPost()
                : type == PostType.Audio ? (BasePost)new AudioPost()
                : new BasePost();
            serializer.Populate(json.CreateReader(), post);
            return post;
        }

        public override void WriteJson(JsonWriter writer, BasePost value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    public class TumblrClient : IDisposable
    {
        /// <summary>
        /// Every argument is ignored here, while TumblrSharp signs each request with the consumer
        /// key, secret and token.
        /// </summary>
        public TumblrClient(HmacSha1HashProvider hashProvider, string consumerKey, string consumerSecret, Token oAuthToken)
        {
        }

        /// <summary>Up to count posts tagged with tag and posted before the date, newest first.</summary>
        public Task<BasePost[]> GetTaggedPostsAsync(string tag, DateTime? before, int count, PostFilter filter)
        {
            // The filter is ignored, so bodies come back as stored, while Tumblr's text filter
            // returns them as plain text without HTML.
            BasePost[] posts = ServiceData.Read<List<BasePost>>("tumblr", new PostConverter())
                .Where(p => p.Tags.Contains(tag, StringComparer.OrdinalIgnoreCase) && (before == null || p.Timestamp < before))
                .OrderByDescending(p => p.Timestamp)
                .Take(count)
                .ToArray();
            return Task.FromResult(posts);
        }

        public void Dispose()
        {
        }
    }
}
