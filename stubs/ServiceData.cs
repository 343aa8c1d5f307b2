// Part of the replacements for the network SDKs: reads each network's stand-in service data, one
// JSON file per network, from the folder named by the PEEKALOT_SERVICE_DATA environment variable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Stubs
{
    internal static class ServiceData
    {
        public const string FolderVariable = "PEEKALOT_SERVICE_DATA";

        /// <summary>The network's file, or a new T when the folder or file is missing.</summary>
        public static T Read<T>(string network, params JsonConverter[] converters) where T : new()
        {
            string folder = Environment.GetEnvironmentVariable(FolderVariable);
            string path = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, network + ".json");
            if (path == null || !File.Exists(path))
            {
                return new T();
            }
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), converters) ?? new T();
        }

        /// <summary>True when every word of the query is found in one of the texts, ignoring case.</summary>
        public static bool Matches(string query, params string[] texts)
        {
            string all = string.Join(" ", texts.Where(t => t != null)).ToLowerInvariant();
            return query.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).All(word => all.Contains(word.ToLowerInvariant()));
        }

        /// <summary>
        /// One page of at most pageSize items from the position the token names; the next token is
        /// null once the last item has been handed out.
        /// </summary>
        public static List<T> Page<T>(List<T> items, string pageToken, long? pageSize, out string nextPageToken)
        {
            int start = string.IsNullOrEmpty(pageToken) ? 0 : int.Parse(pageToken);
            List<T> page = items.Skip(start).Take((int)(pageSize ?? items.Count)).ToList();
            nextPageToken = start + page.Count < items.Count ? (start + page.Count).ToString() : null;
            return page;
        }
    }
}
