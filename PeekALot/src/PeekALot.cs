/*
 * Declares the kinds of social network and post that the app sorts content by, each enum ending in
 * a Total member that counts the members before it. It also declares three contracts with no code
 * behind them here: storing the favorites list, storing the search keywords, and closing the app.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using Plugin.Settings;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Plugin.Share;
using Plugin.Share.Abstractions;

using Autofac;

using Google.Apis.Services;
using Google.Apis.YouTube.v3;
using Google.Apis.YouTube.v3.Data;


using DontPanic.TumblrSharp;
using DontPanic.TumblrSharp.Client;

using Google.Apis.Plus.v1;

using Tweetinvi;
using Tweetinvi.Models;

using FlickrNet;

namespace PeekALot
{
    //======================================================
    // Interfaces
    //======================================================

    public enum SocialNetworkTypes
    {
        SocialNetworkType_Twitter,
        SocialNetworkType_Reddit,
        SocialNetworkType_YouTube,
        SocialNetworkType_Tumblr,
        SocialNetworkType_GooglePlus,
        SocialNetworkType_Flickr,
        SocialNetworkType_Wikipedia,
        /// <summary>
        /// Total takes the value 7, one past Wikipedia at 6, so it equals the number of networks
        /// above it.
        /// </summary>
        SocialNetworkType_Total
    };

    public enum SocialItemTypes
    {
        /// <summary>
        /// No kind yet; -1 keeps the members below at the values the arrays are indexed by.
        /// </summary>
        SocialItemType_Unset = -1,
        SocialItemType_Status,
        SocialItemType_Link,
        SocialItemType_Image,
        SocialItemType_Video,
        SocialItemType_Audio,
        /// <summary>
        /// All is 5 and sits inside the count, so Total, at 6, counts All as well as the five real
        /// kinds.
        /// </summary>
        SocialItemType_All,
        SocialItemType_Total
    };

    /// <summary>
    /// Only the method signatures are given here; how files are named, stored and read back is left
    /// to each implementation.
    /// </summary>
    public interface ISaveAndLoadFavorites
    {
        bool FileExists(String filename);
        void DeleteFile(String filename);
        void SaveFavorites(String filename, List<SocialNetworkItem> favoriteList);
        List<SocialNetworkItem> LoadFavorites(String filename);
    }

    public interface ISaveAndLoadSearchKeywords
    {
        void SaveSearchKeywords(String filename, List<SearchKeyword> keywordList);
        List<SearchKeyword> LoadSearchKeywords(String filename);
    }

    public interface IAndroidMethods
    {
        /// <summary>
        /// Only the contract is declared here; what closing means is left to the implementation.
        /// </summary>
        void CloseApp();
    }
}
