/*
 * Two plain property bags with no behaviour of their own. MasterPageItem describes a menu entry by
 * icon, title and the Type of page it stands for. ResultsPageItem carries everything one social
 * post row shows: network and item kind, poster image, time, links, three title lines and a text
 * line, button images and their states, media image and the search that produced it.
 */
using Xamarin.Forms;
using System;

namespace PeekALot
{
    public class MasterPageItem
    {
        public FileImageSource IconSource
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// A Type rather than an instance, so the page can be created only when the entry is
        /// chosen.
        /// </summary>
        public Type TargetType
        {
            get;
            set;
        }
    }




    // Items that get displays on the results list and the favorites page
    public class ResultsPageItem
    {
        // Enum defining the main item data
        //     String SocialNetworkType            {"Twitter", "Reddit", "YouTube", "Flickr", "Tumblr", "Google+"}
        //     String SocialItemType               {"Image", "Link", "Status", "Video", "Audio"}
        public SocialNetworkTypes SocialNetworkType
        {
            get;
            set;
        }
        /// <summary>
        /// Takes SocialItemTypes values; the list in the comment above names the intended kinds.
        /// </summary>
        public SocialItemTypes SocialItemType
        {
            get;
            set;
        }
        /// <summary>
        /// Flags whether ProfileImageURL is meant to be shown.
        /// </summary>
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
        /// <summary>
        /// Kept as a DateTime rather than text so items can be compared and ordered by time.
        /// </summary>
        public DateTime PostedDateTime
        {
            get;
            set;
        }
        public string SocialNetwork_URL         // Link to the owners social network page
        {             
            get;
            set;
        }
        public string Link_URL                  // Contains any link that the poster added
        {
            get;
            set;
        }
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
        /// Flags that Title3 holds statistics text.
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
        /// <summary>
        /// Lets the text line be turned off independently of Content1's value.
        /// </summary>
        public bool Content1_Enabled
        {
            get;
            set;
        }
        public ImageSource SocialNetworkTypeImageSource
        {
            get;
            set;
        }
        public ImageSource SocialItemTypeImageSource
        {
            get;
            set;
        }
        public FileImageSource FavouriteButtonFileImageSource
        {
            get;
            set;
        }
        public FileImageSource OpenButtonFileImageSource
        {
            get;
            set;
        }
        public FileImageSource LinkButtonFileImageSource
        {
            get;
            set;
        }
        /// <summary>
        /// Enabled and visible are separate, so a link button can be shown greyed out or hidden
        /// entirely.
        /// </summary>
        public bool LinkButtonEnabled
        {
            get;
            set;
        }
        public bool LinkButtonVisible
        {
            get;
            set;
        }
        /// <summary>
        /// Per-item records of whether each link has been opened.
        /// </summary>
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
        /// <summary>
        /// Marks popular posts.
        /// </summary>
        public bool HotPost
        {
            get;
            set;
        }
        /// <summary>
        /// Flags whether MediaImageURL is meant to be shown.
        /// </summary>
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
        
        /// <summary>
        /// The search text that produced this item.
        /// </summary>
        public string SearchString
        {
            get;
            set;
        }

        /// <summary>
        /// Held per item, so each row can have its own text size.
        /// </summary>
        public double FontSize
        {
            get;
            set;
        }
    }   

}
