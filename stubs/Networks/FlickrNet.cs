// Replacement for FlickrNet: PhotosSearch reads flickr.json from the stand-in service data and
// answers one page of the photos carrying any of the asked tags.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace FlickrNet
{
    public enum PhotoSearchSortOrder { InterestingnessDescending }

    [Flags]
    public enum PhotoSearchExtras
    {
        DateUploaded = 1,
        OwnerName = 2,
        Description = 4,
        LargeUrl = 8,
        MediumUrl = 16,
        Views = 32,
        Media = 64
    }

    public class PhotoSearchOptions
    {
        public PhotoSearchSortOrder SortOrder { get; set; }
        public string Tags { get; set; }
        public int PerPage { get; set; }
        public int Page { get; set; }
        public PhotoSearchExtras Extras { get; set; }
    }

    public class Photo
    {
        public List<string> Tags { get; set; } = new List<string>();
        public bool IsPublic { get; set; }
        public string Media { get; set; }
        public string LargeUrl { get; set; }
        public string MediumUrl { get; set; }
        public DateTime DateUploaded { get; set; }
        public string OwnerName { get; set; }
        public int? Views { get; set; }
        public int CountFaves { get; set; }
        public string Title { get; set; }
    }

    public class PhotoCollection : List<Photo>
    {
        public PhotoCollection(IEnumerable<Photo> photos) : base(photos)
        {
        }
    }

    public class Flickr
    {
        /// <summary>
        /// The API key is ignored here, while FlickrNet's Flickr sends it with every call.
        /// </summary>
        public Flickr(string apiKey)
        {
        }

        /// <summary>Page Page (from 1) of PerPage photos tagged with any of the comma-separated tags.</summary>
        public PhotoCollection PhotosSearch(PhotoSearchOptions options)
        {
            // SortOrder and Extras are never read here, so photos keep file order, whereas Flickr
            // ranks InterestingnessDescending results by interestingness.
            string[] tags = options.Tags.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            IEnumerable<Photo> tagged = ServiceData.Read<List<Photo>>("flickr")
                .Where(p => p.Tags.Any(t => tags.Contains(t, StringComparer.OrdinalIgnoreCase)));
            return new PhotoCollection(tagged.Skip((options.Page - 1) * options.PerPage).Take(options.PerPage));
        }
    }
}
