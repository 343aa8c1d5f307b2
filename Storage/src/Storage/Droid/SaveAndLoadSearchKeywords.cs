/*
 * Saves and loads a list of SearchKeyword items as compact JSON in a named file under MyDocuments,
 * registered as the Forms dependency for ISaveAndLoadSearchKeywords. Both methods build the path
 * the same way as the favorites storage. A blank folder path makes save do nothing and load return
 * null, and only AggregateException is caught.
 */
using System;
using System.Collections.Generic;
using PeekALot;
using Newtonsoft.Json;
using PeekALot.Droid;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(Storage.Droid.SaveAndLoadSearchKeywords))]

namespace Storage.Droid
{
    public class SaveAndLoadSearchKeywords : ISaveAndLoadSearchKeywords
    {
		public void SaveSearchKeywords(string filename, List<SearchKeyword> keywordList)
        {
			try
            {
				var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
				if (!string.IsNullOrWhiteSpace(documents))
                {
					var filePath = Path.Combine(documents, filename);
					var JSONString = JsonConvert.SerializeObject(keywordList, Formatting.None);
					File.WriteAllText(filePath, JSONString);
                }
            }
			catch (AggregateException ae)
            {
				ae.ToString(); // Prevents stupid warning
            }
        }

		public List<SearchKeyword> LoadSearchKeywords(string filename)
        {
			try
            {
				var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
				if (!string.IsNullOrWhiteSpace(documents))
                {
					var filePath = Path.Combine(documents, filename);
					// A missing file throws here, and since that is not an AggregateException, it
					// propagates to the caller.
					var JSONString = File.ReadAllText(filePath);
					var keywords = JsonConvert.DeserializeObject<List<SearchKeyword>>(JSONString);
					return keywords;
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
