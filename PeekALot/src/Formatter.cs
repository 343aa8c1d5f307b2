/*
 * Joins the non-blank strings of a list with " / " between them, and returns an empty string when
 * none remain.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac.Core;
using Xamarin.Forms;

namespace PeekALot
{
    public class Formatter
    {
        public static string ToMultipleSpacedValues(List<string> value)
        {
            var list = new List<string>();

            foreach (var x in value)
            {
                // Null, empty and whitespace-only entries are dropped, so ["a", " ", "b"] yields
                // "a / b".
                if(!string.IsNullOrWhiteSpace(x))
                    list.Add(x);
            }

            string str = string.Empty;

            if (list.Any())
            {
                str = string.Join(@" / ", list.ToArray());
            }

            return str;
        }
    }
}
