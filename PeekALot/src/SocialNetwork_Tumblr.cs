/*
 * Searches Tumblr for text-filtered posts tagged with a search string and turns them into
 * SocialNetworkItem entries for the results page. Start must run first, because SearchNetwork
 * returns without doing anything until the ready flag is set. Each search disposes any earlier
 * client, opens a new one, and pages back through time in requests of 20. Each post goes through
 * PopulateSocialItem, which maps it to an item or rejects it, and then through
 * SameSocialNetworkItems, which is the duplicate test against _items. Posts older than the
 * configured day window are not listed, but they still advance the shared progress bar.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;
using DontPanic.TumblrSharp;
using DontPanic.TumblrSharp.OAuth;
using DontPanic.TumblrSharp.Client;
using Newtonsoft.Json;

namespace PeekALot
{
	public class SocialNetwork_Tumblr
	{
		private bool _initialized;
		private bool _networkReady;
		/// <summary>
		/// Results of the latest search, kept in the order the posts were read. Every SearchNetwork
		/// call that gets past the ready check clears this list first.
		/// </summary>
		public List<SocialNetworkItem> _items;
		/// <summary>
		/// Client from the most recent search. It stays open after the search ends and is disposed
		/// at the start of the next one.
		/// </summary>
		private TumblrClient _client;

		public SocialNetwork_Tumblr()
		{
			_items = new List<SocialNetworkItem>();
		}

		/// <summary>
		/// Runs its work once per instance and blocks the caller until that work finishes on a pool
		/// thread. Later calls return at once.
		/// </summary>
		public void Start()
		{
			if (_initialized)
			{
				return;
			}

			Task.Run(() => {

				_networkReady = true;
			}).Wait();

			_initialized = true;
		}

		public async Task SearchNetwork(string searchString)
		{
			// Returning here leaves _items holding the results of any previous search.
			if (!_networkReady)
			{
				return;
			}

			_items.Clear();

			try
			{
				// close any open tumblr client
				if (_client != null)
				{
					_client.Dispose();
					_client = null;
				}

				var hmacSha1HashProvider = new HmacSha1HashProvider();

				_client = new TumblrClient(hmacSha1HashProvider, "YOUR_TUMBLR_CONSUMER_KEY", 
					"YOUR_TUMBLR_CONSUMER_SECRET", null);
				if (_client == null)
				{
					return;
				}

				int total = Settings.Settings_SearchResultsTotal;
				// Each post that passes the duplicate check advances the progress bar by one share
				// of the divisor.
				double progressStep = (App._socialNetworkManager._networkProgressDivisor / total);

				// A setting of zero or less falls back to a seven-day window.
				int tumblrDays = Settings.Settings_TotalPreviousDays;
				if (tumblrDays <= 0)
				{
					tumblrDays = 7;
				}

				// Posts dated before this cutoff are read and counted for progress, but they are
				// not added to the results.
				DateTime dateBefore = DateTime.Now.AddDays(-tumblrDays);
				
				int totalResults = 20;
				// Integer division sets the number of page requests. For example, a total of 100
				// gives 5 requests of 20, and any total below 20 gives 0 requests, so nothing is
				// fetched.
				int maximumSearches = total / totalResults;

				// Paging date sent with every request. It starts at the current UTC time and moves
				// back to the oldest timestamp seen so far.
				DateTime dateBeforeCheck = DateTime.UtcNow;

				for (int index = 0; index < maximumSearches; ++index)
				{
					var posts = await _client.GetTaggedPostsAsync(searchString, dateBeforeCheck, totalResults, PostFilter.Text);
					if (posts != null)
					{
						foreach (var post in posts)
						{
							// The paging date moves back for every post read, shown or not, so the
							// next page starts before all of them.
							if (post.Timestamp < dateBeforeCheck)
							{
								dateBeforeCheck = post.Timestamp;
							}

							SocialNetworkItem socialItem = new SocialNetworkItem();
							socialItem.FavouriteSet = false;
							// Rejected post types never reach the duplicate check or the progress
							// bar.
							if (PopulateSocialItem(post, ref socialItem))
							{
								bool found = false;

								// Linear scan, so each new post is compared against every item
								// already kept.
								foreach (var item in _items)
								{
									if (SameSocialNetworkItems(socialItem, item))
									{
										found = true;
										break;
									}
								}

								if (!found)
								{
									socialItem.SearchString = "Search used - " + searchString;

									bool addSocialItem = true;
									// An item that passes the duplicate check but falls before the
									// cutoff is skipped here, yet it still advances the progress
									// bar below.
									if (socialItem.PostedDateTime < dateBefore)
									{
										addSocialItem = false;
									}

									if (addSocialItem)
									{
										if (!string.IsNullOrWhiteSpace(socialItem.Content1))
										{
											// trim any whitespace add the end
											socialItem.Content1 = socialItem.Content1.TrimEnd(new Char[] { '\r', '\n' });

											// search for "&amp;" - change to "&"
											socialItem.Content1 = socialItem.Content1.Replace("&amp;", "&");
										}

										_items.Add(socialItem);

										if (App._resultsPage != null)
										{
											App._resultsPage.SocialItemFound();
										}
									}

									// processing step
									if (App._resultsPage != null)
									{
										await App._resultsPage.ProgressBarStep(progressStep);
									}
								}
							}
						}

						// A page shorter than the request size means the tag has no older posts,
						// so paging stops.
						if (posts.Length < totalResults)
						{
							break;
						}
					}

					// Cancellation is checked only after a whole page has been processed.
					if (App._socialNetworkManager._searchCancelled)
					{
						break;
					}
				}
			}
			catch (Exception ex)
			{
				// Every exception is caught, and both branches end the search. Items added before
				// the failure stay in _items.
				if (ex is JsonReaderException)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Returns false for All, Answer, Chat and Quote posts. For any other type it fills the
		/// item and returns true. A post type without a branch below keeps the Status type and gets
		/// no content.
		/// </summary>
		private bool PopulateSocialItem(BasePost post, ref SocialNetworkItem socialItem)
		{
			if (post.Type == PostType.All || post.Type == PostType.Answer ||
				post.Type == PostType.Chat || post.Type == PostType.Quote)
			{
				return false;
			}

			socialItem.SocialNetworkType = SocialNetworkTypes.SocialNetworkType_Tumblr;
			socialItem.SocialItemType = SocialItemTypes.SocialItemType_Status;

			LinkPost linkPost = null;
			PhotoPost photoPost = null;
			VideoPost videoPost = null;
			AudioPost audioPost = null;

			string content1 = null;
			string conent2 = null;

			// work out the sorts of data we received
			if (post.Type == PostType.Text)
			{
				socialItem.SocialItemType = SocialItemTypes.SocialItemType_Status;
				TextPost textPost = (TextPost)post;
				content1 = textPost.Title;
				conent2 = textPost.Body;

				// Drops the title when the body contains it, ignoring case. For example, title
				// "Hello" with body "hello world" leaves only the body.
				if (!string.IsNullOrWhiteSpace(content1) && !string.IsNullOrWhiteSpace(conent2))
				{
					// just check if para 1 is also contained in para 2 - if so we remove para 1
					string lowerPara1Case = content1.ToLowerInvariant();
					if (conent2.ToLowerInvariant().Contains(lowerPara1Case))
					{
						content1 = "";
					}
				}
			}
			else if (post.Type == PostType.Link)
			{
				socialItem.SocialItemType = SocialItemTypes.SocialItemType_Link;
				linkPost = (LinkPost)post;
				content1 = linkPost.Title;
				conent2 = linkPost.Description;
				socialItem.Link_URL = linkPost.LinkUrl;
			}
			else if (post.Type == PostType.Photo)
			{
				socialItem.SocialItemType = SocialItemTypes.SocialItemType_Image;

				photoPost = (PhotoPost)post;
				content1 = photoPost.Caption;
				if (photoPost.Photo != null &&
					photoPost.Photo.OriginalSize != null &&
					!string.IsNullOrWhiteSpace(photoPost.Photo.OriginalSize.ImageUrl))
				{
					socialItem.Link_URL = photoPost.Photo.OriginalSize.ImageUrl;
				}

				// The second alternate size is used as the preview image, so at least two sizes
				// must be present.
				if (photoPost.Photo != null &&
					photoPost.Photo.AlternateSizes != null &&
					photoPost.Photo.AlternateSizes.Length > 1 &&
					photoPost.Photo.AlternateSizes[1] != null &&
					!string.IsNullOrWhiteSpace(photoPost.Photo.AlternateSizes[1].ImageUrl))
				{
					socialItem.MediaImage = true;
					socialItem.MediaImageURL = photoPost.Photo.AlternateSizes[1].ImageUrl;
				}
			}
			else if (post.Type == PostType.Video)
			{
				socialItem.SocialItemType = SocialItemTypes.SocialItemType_Video;

				videoPost = (VideoPost)post;
				content1 = videoPost.Caption;

				if (!string.IsNullOrWhiteSpace(videoPost.ThumbnailUrl))
				{
					socialItem.MediaImage = true;
					socialItem.MediaImageURL = videoPost.ThumbnailUrl;
				}
			}
			else if (post.Type == PostType.Audio)
			{
				socialItem.SocialItemType = SocialItemTypes.SocialItemType_Audio;

				audioPost = (AudioPost)post;
				content1 = audioPost.Caption;
				// Artist and track name are joined with a blank line, so Artist "A" and track "T"
				// give "A\n\nT". If the artist is blank, the track name appears alone.
				conent2 = audioPost.Artist;
				if (!string.IsNullOrWhiteSpace(audioPost.TrackName))
				{
					if (!string.IsNullOrWhiteSpace(audioPost.Artist))
					{
						conent2 += "\n\n";
					}

					conent2 += audioPost.TrackName;
				}

				if (!string.IsNullOrWhiteSpace(audioPost.AudioUrl))
				{
					socialItem.Link_URL = audioPost.AudioUrl;
				}
			}

			if (socialItem.SocialItemType == SocialItemTypes.SocialItemType_Link)
			{
				if (!string.IsNullOrWhiteSpace(socialItem.Link_URL))
				{
					string url = socialItem.Link_URL.ToLowerInvariant();

					bool jpg = url.Contains(".jpg");
					bool png = url.Contains(".png");
					bool bmp = url.Contains(".bmp");
					bool tiff = url.Contains(".tiff");
					bool gif = url.Contains(".gif");
					bool svg = url.Contains(".svg");
					bool instagram = url.Contains("instagram.");
					bool instagr = url.Contains("instagr.am");
					bool flickr = url.Contains("flickr.");
					bool pinterest = url.Contains("pinterest.");
					bool photobucket = url.Contains("photobucket.");
					bool imgur = url.Contains("imgur");

					if (jpg || png || bmp || tiff || gif || svg || instagram || instagr || flickr || pinterest || photobucket || imgur)
					{
						socialItem.SocialItemType = SocialItemTypes.SocialItemType_Image;
					}
					else
					{
						bool youtube = url.Contains("youtube.");
						bool youtu = url.Contains("youtu.");
						bool y2u = url.Contains("y2u.");
						bool vimeo = url.Contains("vimeo.");
						bool dailymotion = url.Contains("dailymotion.");
						bool dai = url.Contains("dai.ly");
						bool twitch = url.Contains("twitch.");
						bool liveleak = url.Contains("liveleak.");
						bool breaks = url.Contains("break.");

						if (youtube || youtu || y2u || vimeo || dailymotion || dai || twitch || liveleak || breaks)
						{
							socialItem.SocialItemType = SocialItemTypes.SocialItemType_Video;
						}
						else
						{
							bool soundcloud = url.Contains("soundcloud.");
							bool snd = url.Contains("snd.sc");
							bool spotify = url.Contains("spotify.");
							bool spoti = url.Contains("spoti.fi");

							if (soundcloud || snd || spotify || spoti)
							{
								socialItem.SocialItemType = SocialItemTypes.SocialItemType_Audio;
							}
						}
					}
				}
			}

			socialItem.PostedDateTime = post.Timestamp;
			socialItem.SocialNetwork_URL = post.Url;

			string postTitle = post.BlogName;
			// A blog name longer than the limit is cut to the limit and gets "..." appended.
			if (postTitle.Length > SocialNetworkManager.Define_Poster_MaxStringLength)
			{
				postTitle = post.BlogName.Substring(0, SocialNetworkManager.Define_Poster_MaxStringLength) + "...";
			}
			socialItem.Title1 = postTitle;

			// update the date - extract day, month, year, time
			int day = socialItem.PostedDateTime.Day;
			int month = socialItem.PostedDateTime.Month;
			int year = socialItem.PostedDateTime.Year;
			string month3 = " ";
			if (month == 1)
			{
				month3 = "Jan";
			}
			else if (month == 2)
			{
				month3 = "Feb";
			}
			else if (month == 3)
			{
				month3 = "Mar";
			}
			else if (month == 4)
			{
				month3 = "Apr";
			}
			else if (month == 5)
			{
				month3 = "May";
			}
			else if (month == 6)
			{
				month3 = "Jun";
			}
			else if (month == 7)
			{
				month3 = "Jul";
			}
			else if (month == 8)
			{
				month3 = "Aug";
			}
			else if (month == 9)
			{
				month3 = "Sept";
			}
			else if (month == 10)
			{
				month3 = "Oct";
			}
			else if (month == 11)
			{
				month3 = "Nov";
			}
			else if (month == 12)
			{
				month3 = "Dec";
			}

			// A post on day 5 of month 3 at 14:07 gives Title2 "5 Mar <year> - 14:07". September
			// is written with four letters.
			string dateString = day.ToString() + " " + month3 + " " + year.ToString();
			string timeString = socialItem.PostedDateTime.ToString("HH:mm");

			socialItem.Title2 = dateString + " - " + timeString;

			if (post.NotesCount > 0)
			{
				// Formatted with group separators in the current culture, so 12345 notes shows as
				// "12,345" under an English culture.
				string noteCountStr = string.Format("{0:#,##0.##}", post.NotesCount);

				socialItem.Title3 = "Notes " + noteCountStr;
				socialItem.Stats = true;
			}

			// Title or caption and body are each truncated to the content limit separately, then
			// joined with a blank line. The combined text can therefore exceed a single limit.
			if (!string.IsNullOrWhiteSpace(content1))
			{
				string val = content1;
				if (val.Length > SocialNetworkManager.Define_Content_MaxStringLength)
				{
					val = content1.Substring(0, SocialNetworkManager.Define_Content_MaxStringLength);
					val += "...";
				}

				socialItem.Content1 = val;
				if (!string.IsNullOrWhiteSpace(conent2))
				{
					socialItem.Content1 += "\n\n";
				}
			}

			if (!string.IsNullOrWhiteSpace(conent2))
			{
				string val = conent2;
				if (val.Length > SocialNetworkManager.Define_Content_MaxStringLength)
				{
					val = conent2.Substring(0, SocialNetworkManager.Define_Content_MaxStringLength);
					val += "...";
				}

				socialItem.Content1 += val;
			}

			// Ten or more notes mark the post as hot.
			if (post.NotesCount >= 10)
			{
				socialItem.HotPost = true;
			}

			return true;
		}

		/// <summary>
		/// Items match only when their timestamps are equal and their post URLs and Title1 values
		/// are also equal, ignoring case.
		/// </summary>
		public bool SameSocialNetworkItems(SocialNetworkItem item1, SocialNetworkItem item2)
		{
			bool same = false;

			if (item1.PostedDateTime == item2.PostedDateTime) 
			{
				if (string.Equals(item1.SocialNetwork_URL, item2.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase))
				{
					if (string.Equals(item1.Title1, item2.Title1, StringComparison.OrdinalIgnoreCase))
					{
						same = true;
					}
				}
			}

			return same;
		}
	}
}
