/*
 * Sends analytics events to Firebase Analytics. All three LogEvent overloads lead to the
 * dictionary version, which cleans the event name, converts the parameters into a Bundle of
 * strings, and logs it. Errors are swallowed, so a failed log is silent.
 */
using System;
using System.Text.RegularExpressions;
using Android.OS;
using Firebase.Analytics;
using Plugin.CurrentActivity;

using System.Collections.Generic;
using Toolbox.Droid;
using Toolbox.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(GoogleAnalyticsService))]

namespace Toolbox.Droid
{
    public class GoogleAnalyticsService : IGoogleAnalyticsService
    {
        /// <summary>
        /// 紀錄活動
        /// </summary>
        public void LogEvent(string eventId)
        {
            // The cast selects the dictionary overload, since a bare null would be ambiguous.
            LogEvent(eventId, (IDictionary<string, string>)null);
        }

        /// <summary>
        /// 單一參數活動，ex:按鈕點擊
        /// </summary>
        public void LogEvent(string eventId, string paramName, string value)
        {
            // The single name/value pair is wrapped in a dictionary so the same path handles it.
            LogEvent(eventId, new Dictionary<string, string>() { { paramName, value } });
        }

        /// <summary>
        /// 紀錄活動
        /// </summary>
        /// <param name="eventId">名稱</param>
        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            try
            {
                eventId = FixEventId(eventId);

                // Gets the application context through CrossCurrentActivity for the Firebase
                // instance.
                var context = CrossCurrentActivity.Current.AppContext;

                FirebaseAnalytics instance = FirebaseAnalytics.GetInstance(context);

                // 沒有額外的參數了就隨便傳一個空白
                if (parameters == null)
                {
                    // No parameters: the event is logged with a null Bundle rather than an empty
                    // one.
                    instance.LogEvent(eventId, (Bundle)null);
                    return;
                }

                Bundle parameter = new Bundle();
                // Every value is stored as a string; keys are passed through without cleaning.
                foreach (KeyValuePair<string, string> item in parameters)
                {
                    parameter.PutString(item.Key, item.Value);
                }

                instance.LogEvent(eventId, parameter);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// eventId只能是英文數字與底線且不能超過40個字，空白時直接回傳unknown
        /// </summary>
        /// <param name="eventId">眾講eventId</param>
        /// <returns>修改的名稱</returns>
        private string FixEventId(string eventId)
        {
            // A null, empty or whitespace-only name becomes "unknown".
            if (string.IsNullOrWhiteSpace(eventId))
                return "unknown";

            // Each run of characters outside letters, digits and underscore becomes a single
            // underscore, so "Buy Now!!" becomes "Buy_Now_".
            eventId = Regex.Replace(eventId, "[^a-zA-Z0-9_]+", "_", RegexOptions.Compiled);
            // Keeps at most the first 40 characters; shorter names are unchanged.
            return eventId.Substring(0, Math.Min(40, eventId.Length));
        }
    }
}
