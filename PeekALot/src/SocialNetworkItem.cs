/*
 * A plain data record for one search result, made only of auto-properties with no logic. The
 * Wikipedia and YouTube searchers create one per result and fill in its network and item type,
 * timestamp, URLs, display lines and content. They then set flags for statistics, thumbnails and
 * video details before adding the item to their result lists.
 */
using System;

namespace PeekALot
{
    public class SocialNetworkItem
    {
        public SocialNetworkTypes SocialNetworkType
        {
            get;
            set;
        }

        public SocialItemTypes SocialItemType
        {
            get;
            set;
        }

        public bool ProfileImage
        {
            get;
            set;
        }
        public string ProfileImageURL
        {
            get;
            set;
        }

        public DateTime PostedDateTime
        {
            get;
            set;
        }

        public string SocialNetwork_URL
        {
            get;
            set;
        }
        public string Link_URL
        {
            get;
            set;
        }

        /// <summary>
        /// The searchers put a poster name or a fixed label in Title1, the formatted date line in
        /// Title2, and view and like counts or a kind label in Title3.
        /// </summary>
        public string Title1
        {
            get;
            set;
        }
        public string Title2
        {
            get;
            set;
        }
        public string Title3
        {
            get;
            set;
        }

        /// <summary>
        /// Set when Title3 carries counts or a Playlist or Channel label.
        /// </summary>
        public bool Stats
        {
            get;
            set;
        }

        public string Content1
        {
            get;
            set;
        }

        public bool FavouriteSet
        {
            get;
            set;
        }

        public bool SocialNetwork_URL_Opened
        {
            get;
            set;
        }

        public bool Link_URL_Opened
        {
            get;
            set;
        }
        
        public bool HotPost
        {
            get;
            set;
        }

        public bool MediaImage
        {
            get;
            set;
        }
        public string MediaImageURL
        {
            get;
            set;
        }

        public string SearchString
        {
            get;
            set;
        }
        
        public bool YouTube_Video
        {
            get;
            set;
        }
        /// <summary>
        /// Set once view and like counts have been written, so a later statistics match for the
        /// same video ID leaves them unchanged.
        /// </summary>
        public bool YouTube_VideoStatsSet
        {
            get;
            set;
        }
        public string YouTube_VideoID
        {
            get;
            set;
        }
        public bool YouTube_Channel
        {
            get;
            set;
        }
        public bool YouTube_ChannelSorted
        {
            get;
            set;
        }
    }
}
