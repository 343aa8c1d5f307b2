/*
 * Builds anonymous objects shaped like the twitter data handed to AppRun.WriteData. Tweet makes
 * one post, and Data wraps posts together with a single trend location whose trends are "#Harbour"
 * and "Ships".
 */
using System;
using System.Collections.Generic;

namespace PeekALot.Tests
{
    /// <summary>Builds the stand-in Twitter data a test searches.</summary>
    static class Tweets
    {
        /// <summary>
        /// Counter giving each tweet a distinct id for its poster name and URLs; it is never reset,
        /// so ids keep climbing across tests.
        /// </summary>
        static int _next;

        /// <summary>
        /// createdAt is taken from the current clock minus hoursAgo. retweetCount is half of likes
        /// by integer division, so 99 likes give 49. media and url each become a one-element array,
        /// or an empty one when null.
        /// </summary>
        public static object Tweet(string text, double hoursAgo = 1, string media = null, string url = null, int likes = 0, object retweeted = null)
        {
            int id = ++_next;
            return new
            {
                text,
                createdAt = DateTime.Now.AddHours(-hoursAgo),
                createdBy = new { name = "Poster " + id, profileImageUrl400x400 = "https://img.example/p" + id + ".jpg" },
                favoriteCount = likes,
                retweetCount = likes / 2,
                retweetedTweet = retweeted,
                media = media == null ? new object[0] : new object[] { new { mediaType = media, mediaURLHttps = "https://img.example/m" + id + ".jpg" } },
                urls = url == null ? new object[0] : new object[] { new { expandedURL = url } },
                url = "https://twitter.example/status/" + id
            };
        }

        /// <summary>
        /// Every Data call carries the same trend location and trends, so tests that need other
        /// trends build their own object.
        /// </summary>
        public static object Data(params object[] tweets)
        {
            return new
            {
                tweets,
                trendLocations = new[] { new { parentId = 1, latitude = 51.5, longitude = -0.1 } },
                trends = new Dictionary<long, string[]> { [1] = new[] { "#Harbour", "Ships" } }
            };
        }
    }
}
