/*
 * Searches Twitter through Tweetinvi application-only credentials and turns each tweet into a
 * SocialNetworkItem with a date title, retweet and like counts, a media or link classification,
 * and text trimmed before its first link. Start sets the credentials once and must run before
 * SearchNetwork does anything. Tweets outside the configured day window, and exact text duplicates
 * when that setting is on, are not listed. Every tweet read still advances the shared progress
 * bar. CheckForTrendingWords separately adds local trend names to a caller's list, once GPS is
 * available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using Tweetinvi;
using Tweetinvi.Models;
using Tweetinvi.Parameters;

namespace PeekALot
{
	public class SocialNetwork_Twitter
	{
		private bool _initialized;
		private bool _networkReady;
		/// <summary>
		/// Results of the latest search. Every SearchNetwork call that gets past the ready check
		/// clears this list first.
		/// </summary>
		public List<SocialNetworkItem> _items;
		/// <summary>
		/// Set only after a lookup made with GPS available. The lookup therefore happens at most
		/// once, and calls made while GPS is unavailable leave the flag false so a later call can
		/// try again.
		/// </summary>
		private bool _trendingWordsChecked;

		public SocialNetwork_Twitter()
		{
			_items = new List<SocialNetworkItem>();
		}

		/// <summary>
		/// Blocks until credentials are set on a pool thread. The ready flag is set only when a
		/// credentials object comes back, but _initialized is set regardless, so a failed setup is
		/// not retried.
		/// </summary>
		public void Start()
		{
			if (_initialized)
			{
				return;
			}

			Task.Run(() => {

				ITwitterCredentials appCredentials = Auth.SetApplicationOnlyCredentials("YOUR_TWITTER_CONSUMER_KEY", 
					"YOUR_TWITTER_CONSUMER_SECRET", false);

				if (appCredentials != null)
				{
					Auth.InitializeApplicationOnlyCredentials(appCredentials, false);
					_networkReady = true;
				}

			}).Wait();

			_initialized = true;
		}

		public async Task SearchNetwork(string searchString)
		{
			if (!_networkReady)
			{
				return;
			}

			_items.Clear();

			try
			{
				// real search using TweetInvi Api
				SearchResultType searchResultType = SearchResultType.Mixed;

				// Result totals at or below the Tiny size request popular tweets. Larger totals
				// request a mix.
				if (Settings.Settings_SearchResultsTotal <= (int)Settings.SearchResultsTotal.SearchResultsTotal_Tiny)
				{
					searchResultType = SearchResultType.Popular;
				}

				// Tweetinvi.Models.SearchResultType.Mixed - returns a mix of popular and old tweets that match the search term provided
				// Tweetinvi.Models.SearchResultType.Popular - Most popular tweets related to your search term.
				// Tweetinvi.Models.SearchResultType.Recent - Latest tweets related to your search-term
				var searchParameter = new SearchTweetsParameters(searchString)
				{
					SearchType = searchResultType,
					MaximumNumberOfResults = Settings.Settings_SearchResultsTotal
				};

				// One progress share per tweet read, whether the tweet is kept or not.
				double progressStep = (App._socialNetworkManager._networkProgressDivisor / searchParameter.MaximumNumberOfResults);

				// A setting of zero or less falls back to a seven-day window.
				int tweetinviDays = Settings.Settings_TotalPreviousDays;
				if (tweetinviDays <= 0)
				{
					tweetinviDays = 7;
				}

				DateTime dateBefore = DateTime.Now.AddDays(-tweetinviDays);

				IEnumerable<ITweet> taskTweets = await SearchAsync.SearchTweets(searchParameter);

				if (taskTweets != null)
				{
					foreach (ITweet tweet in taskTweets)
					{
						string content = tweet.Text;

						SocialNetworkItem socialItem = new SocialNetworkItem();
						socialItem.FavouriteSet = false;

						// update the date - extract day, month, year, time
						socialItem.PostedDateTime = tweet.CreatedAt;
						IUser user = tweet.CreatedBy;
						socialItem.Title1 = user.Name;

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

						string dateString = day.ToString() + " " + month3 + " " + year.ToString();
						string timeString = socialItem.PostedDateTime.ToString("HH:mm");

						socialItem.Title2 = dateString + " - " + timeString;

						// deal with retweet
						if (!tweet.IsRetweet)
						{
							if (tweet.RetweetCount > 0 || tweet.FavoriteCount > 0)
							{
								string retweetCountString = string.Format("{0:#,##0.##}", tweet.RetweetCount);
								string favoriteCountString= string.Format("{0:#,##0.##}", tweet.FavoriteCount);

								socialItem.Title3 = "Retweets " + retweetCountString + "  Likes " + favoriteCountString;
								socialItem.Stats = true;
							}
						}
						else
						{
							string retweetCountString = string.Format("{0:#,##0.##}", tweet.RetweetedTweet.RetweetCount);
							string favoriteCountString= string.Format("{0:#,##0.##}", tweet.RetweetedTweet.FavoriteCount);

							socialItem.Title3 = "Retweets " + retweetCountString + "  Likes " + favoriteCountString;
							socialItem.Stats = true;
						}

						bool addSocialItem = true;
						if (socialItem.PostedDateTime < dateBefore)
						{
							addSocialItem = false;
						}

						if (addSocialItem)
						{
							// Only tweets inside the window are classified and added. Older tweets
							// get their title fields filled and are then dropped.
							PopulateSocialItem(tweet, ref socialItem);

							socialItem.Content1 = content;

							string val = content;
							// check it doesn't contain "🔊…"
							int position = val.IndexOf("🔊… https:");
							if (position > 0)
							{
								val = val.Substring(0, position);
								socialItem.Content1 = val;
							}

							position = val.IndexOf("https:");
							if (position > 0)
							{
								val = val.Substring(0, position);
								socialItem.Content1 = val;
							}

							socialItem.SearchString = "Search used - " + searchString;

							if (!string.IsNullOrWhiteSpace(socialItem.Content1))
							{
								// trim any whitespace add the end
								socialItem.Content1 = socialItem.Content1.TrimEnd(new Char[] { '\r', '\n' });

								// search for "&amp;" - change to "&"
								socialItem.Content1 = socialItem.Content1.Replace("&amp;", "&");
							}

							// finally check if already has tweet - if so do not add
							bool foundAlready = false;
							if (Settings.Settings_RemoveTwitterDuplicates)
							{
								foreach (var item in _items)
								{
									// Each text containing the other means the two strings are
									// equal, so only exact text repeats are dropped.
									if (item.Content1.Contains(socialItem.Content1) && socialItem.Content1.Contains(item.Content1))
									{
										foundAlready = true;
										break;
									}
								}
							}

							if (!foundAlready)
							{
								_items.Add(socialItem);

								if (App._resultsPage != null)
								{
									App._resultsPage.SocialItemFound();
								}
							}
						}

						// processing step
						if (App._resultsPage != null)
						{
							// Runs for every tweet read, including those dropped for age or
							// duplication.
							await App._resultsPage.ProgressBarStep(progressStep);
						}

						// Cancellation is checked after each tweet.
						if (App._socialNetworkManager._searchCancelled)
						{
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is Autofac.Core.DependencyResolutionException)
				{
					return;
				}

				if (ex is NullReferenceException)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Sets the network, the profile image and the post URL. The first photo or video media
		/// decides the item type and supplies the preview image. Without such media, only the first
		/// URL is examined: it becomes Link_URL and is classed as Image, Video, Audio or Link by
		/// substring, with image patterns checked first. With no media and no URLs, the type stays
		/// Status.
		/// </summary>
		private void PopulateSocialItem(ITweet tweet, ref SocialNetworkItem socialItem)
		{
			socialItem.SocialNetworkType = SocialNetworkTypes.SocialNetworkType_Twitter;
			socialItem.SocialItemType = SocialItemTypes.SocialItemType_Status;
			socialItem.ProfileImage = true;
			socialItem.ProfileImageURL = tweet.CreatedBy.ProfileImageUrl400x400;

			bool foundMedia = false;
			string mediaUrl = null;

			// Media of other types are skipped, and the loop stops at the first photo or video.
			foreach (var media in tweet.Media)
			{
				if (media.MediaType == "photo")
				{
					socialItem.SocialItemType = SocialItemTypes.SocialItemType_Image;
					foundMedia = true;
					mediaUrl = media.MediaURLHttps;
					break;
				}

				if (media.MediaType == "video")
				{
					socialItem.SocialItemType = SocialItemTypes.SocialItemType_Video;
					foundMedia = true;
					mediaUrl = media.MediaURLHttps;
					break;
				}
			}

			if (!foundMedia)
			{
				bool linkSet = false;

				foreach (var url in tweet.Urls)
				{
					if (!linkSet)
					{
						socialItem.Link_URL = url.ExpandedURL;
						linkSet = true;
					}

					string lowerUrl = url.ExpandedURL.ToLowerInvariant();

					bool jpg = lowerUrl.Contains(".jpg");
					bool png = lowerUrl.Contains(".png");
					bool bmp = lowerUrl.Contains(".bmp");
					bool tiff = lowerUrl.Contains(".tiff");
					bool gif = lowerUrl.Contains(".gif");
					bool svg = lowerUrl.Contains(".svg");
					bool instagram = lowerUrl.Contains("instagram.");
					bool instagr = lowerUrl.Contains("instagr.am");
					bool flickr = lowerUrl.Contains("flickr.");
					bool pinterest = lowerUrl.Contains("pinterest.");
					bool photobucket = lowerUrl.Contains("photobucket.");
					bool imgur = lowerUrl.Contains("imgur");

					if (jpg || png || bmp || tiff || gif || svg || instagram || instagr || flickr || pinterest || photobucket || imgur)
					{
						socialItem.SocialItemType = SocialItemTypes.SocialItemType_Image;
						break;
					}

					bool youtube = lowerUrl.Contains("youtube.");
					bool youtu = lowerUrl.Contains("youtu.");
					bool y2u = lowerUrl.Contains("y2u.");
					bool vimeo = lowerUrl.Contains("vimeo.");
					bool dailymotion = lowerUrl.Contains("dailymotion.");
					bool dai = lowerUrl.Contains("dai.ly");
					bool twitch = lowerUrl.Contains("twitch.");
					bool liveleak = lowerUrl.Contains("liveleak.");
					bool breaks = lowerUrl.Contains("break.");

					if (youtube || youtu || y2u || vimeo || dailymotion || dai || twitch || liveleak || breaks)
					{
						socialItem.SocialItemType = SocialItemTypes.SocialItemType_Video;
						break;
					}

					bool soundcloud = lowerUrl.Contains("soundcloud.");
					bool snd = lowerUrl.Contains("snd.sc");
					bool spotify = lowerUrl.Contains("spotify.");
					bool spoti = lowerUrl.Contains("spoti.fi");

					if (soundcloud || snd || spotify || spoti)
					{
						socialItem.SocialItemType = SocialItemTypes.SocialItemType_Audio;
						break;
					}

					// else defaults to link
					socialItem.SocialItemType = SocialItemTypes.SocialItemType_Link;
					// Every path through this loop body breaks, so later URLs never change the
					// type.
					break;
				}
			}
			else
			{
				// get link
				foreach (var url in tweet.Urls)
				{
					socialItem.Link_URL = url.ExpandedURL;
					break;
				}
			}

			socialItem.SocialNetwork_URL = tweet.Url;

			// populate hot
			if (!tweet.IsRetweet)
			{
				if (tweet.FavoriteCount >= 100)
				{
					socialItem.HotPost = true;
				}
			}
			else
			{
				if (tweet.RetweetedTweet.FavoriteCount >= 100)
				{
					socialItem.HotPost = true;
				}
			}

			if (foundMedia && mediaUrl != null)
			{
				socialItem.MediaImage = true;
				socialItem.MediaImageURL = mediaUrl;
			}
		}

		/// <summary>
		/// Adds one keyword per trend at the parent of the nearest trend location, after stripping
		/// a leading "#". Existing entries in the list are not checked, so a repeated name is added
		/// again.
		/// </summary>
		public void CheckForTrendingWords(ref List<TrendingKeyword> trendingWords)
		{
			if (!_trendingWordsChecked)
			{
				if (App._GPSGranted && App._GPSSet)
				{
					var trendLocations = Trends.GetClosestTrendLocations(App._latitude, App._longitude);
					if (trendLocations != null)
					{
						// Only the first of the closest locations is used, through its parent
						// location id.
						var placeTrends = Trends.GetTrendsAt(trendLocations.First().ParentId);
						if (placeTrends != null)
						{
							foreach (var trend in placeTrends.Trends)
							{
								string newWord = trend.Name;
								// Only a leading "#" is removed; a "#" elsewhere in the name stays.
								if (trend.Name.StartsWith("#"))
								{
									newWord = trend.Name.Remove(0, 1);
								}

								TrendingKeyword newTrending = new TrendingKeyword(newWord);
								trendingWords.Add(newTrending);
							}
						}
					}

					_trendingWordsChecked = true;
				}
			}
		}
	}
}
