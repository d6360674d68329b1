/*
 * Base for responses, with a timestamp that lets callers tell how old the data is.
 */
using System;
using Prism.Mvvm;

namespace TorlaZa.Models {
    public class ResponseBase : BindableBase {
        public virtual string result { get; set; } = "";
        public virtual string message { get; set; } = "";

        public DateTime UpdateAt { get; set; } = DateTime.Now;

        public virtual void Setup() { }

        /// <summary>
        /// Stamps UpdateAt first, so the overridable Setup sees the request time.
        /// </summary>
        public void Setup(DateTime requestTime) {
            this.UpdateAt = requestTime;
            Setup();
        }

        public double GetDelayTime() {
            TimeSpan ts = DateTime.Now - this.UpdateAt;
            return ts.TotalSeconds;
        }

        /// <summary>
        /// The comparison is strictly greater: with the default of 60, a response 60 seconds old is
        /// not yet late, but one 61 seconds old is.
        /// </summary>
        public bool CheckDelayTime(int seconds = 60) {
            return this.GetDelayTime() > seconds;
        }
    }
}
