/*
 * Stores a list of SocialNetworkItem favorites as compact JSON in a named file under the
 * MyDocuments folder, and can read that file back, check for it or delete it. It is registered as
 * the Forms dependency for ISaveAndLoadFavorites. Each method builds the path the same way and
 * does nothing when the folder path is blank. Only AggregateException is caught, so other errors,
 * such as a missing file on load, reach the caller.
 */
using System;
using System.Collections.Generic;
using PeekALot;
using Newtonsoft.Json;
using PeekALot.Droid;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(Storage.Droid.SaveAndLoadFavorites))]

namespace Storage.Droid
{
    public class SaveAndLoadFavorites : ISaveAndLoadFavorites
    {
		/// <summary>
		/// Returns false when the folder path is blank or an AggregateException is caught.
		/// </summary>
		public bool FileExists(string filename)
        {
			try
            {
                var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                if (!string.IsNullOrWhiteSpace(documents))
                {
                    var filePath = Path.Combine(documents, filename);
                    return File.Exists(filePath);
                }
            }
			catch (AggregateException ae)
            {
				ae.ToString(); // Prevents stupid warning
            }
			return false;
        }

		public void DeleteFile(string filename)
        {
			try
            {
				var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
				if (!string.IsNullOrWhiteSpace(documents))
                {
		            var filePath = Path.Combine(documents, filename);
		            File.Delete(filePath);
                }
            }
			catch(AggregateException ae)
            {
				ae.ToString(); // Prevents stupid warning
            }
        }
        
		/// <summary>
		/// The whole list is written in one call, replacing any earlier file content; a null list
		/// is written as the JSON text null.
		/// </summary>
		public void SaveFavorites(string filename, List<SocialNetworkItem> favoriteList)
        {
			try
            {
                var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                if (!string.IsNullOrWhiteSpace(documents))
                {
                    var filePath = Path.Combine(documents, filename);
                    var JSONString = JsonConvert.SerializeObject(favoriteList, Formatting.None);
                    File.WriteAllText(filePath, JSONString);
                }
            }
			catch(AggregateException ae)
            {
				ae.ToString(); // Prevents stupid warning
            }
        }
        
		/// <summary>
		/// Returns null when the folder path is blank or an AggregateException is caught; a file
		/// holding the text null also yields null.
		/// </summary>
		public List<SocialNetworkItem> LoadFavorites(string filename)
        {
			try
            {
                var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                if (!string.IsNullOrWhiteSpace(documents))
                {
                    var filePath = Path.Combine(documents, filename);
                    var JSONString = File.ReadAllText(filePath);
                    var favorites = JsonConvert.DeserializeObject<List<SocialNetworkItem>>(JSONString);
                    return favorites;
                }
            }
			catch(AggregateException ae)
            {
				ae.ToString(); // Prevents stupid warning
            }
			return null;
        }
    }
}
