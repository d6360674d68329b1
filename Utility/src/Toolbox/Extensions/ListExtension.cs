/*
 * Small List helpers that never throw. Each catches any exception and returns an empty collection,
 * 0 or the given default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Utility.Toolbox.Extensions
{
    public static class ListExtension
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this List<T> list)
        {
            var observable = new ObservableCollection<T>();

            // A null list throws inside the foreach, and the catch returns the empty collection.
            try
            {
                foreach (var data in list)
                {
                    observable.Add(data);
                }
            }
            catch (Exception ex)
            {

            }

            return observable;
        }


        /// <summary>
        /// Returns 0 when the key is missing or the list is null, so a missing key cannot be told
        /// apart from one at index 0.
        /// </summary>
        public static int GetIndexbykey(this List<string> lst, string key)
        {
            int index = 0;
            try
            {
                if (lst.Contains(key))
                {
                    index = lst.IndexOf(key);
                }
            }
            catch (Exception ex)
            {
                return 0;
            }

            return index;
        }

        public static string GetValurOrDefaultBtIndex(this List<string> lst, int index,string defaultValue = "")
        {
            string value = defaultValue;
            try
            {
                // A negative index passes this check, but the indexer then throws and the catch
                // returns the default. For example, with ["a","b"], index 2 fails the check (2 > 2
                // is false) and yields defaultValue.
                if (lst.Count > index)
                {
                    value = lst[index];
                }
            }
            catch (Exception ex)
            {
                return defaultValue;
            }

            return value;
        }


    }
}
