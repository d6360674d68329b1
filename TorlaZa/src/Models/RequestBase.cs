/*
 * Base for request objects that can sign themselves. The checksum is an MD5 hash of every property
 * value except checksum, joined in reflection order and salted with a string taken from the
 * runtime type name. GetContents turns the properties into a name-to-string dictionary. Set all
 * other properties before generating the checksum, and generate it before calling GetContents,
 * because GetContents includes checksum.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Prism.Mvvm;
using Utility.Toolbox;

namespace TorlaZa.Models {
    public class RequestBase {
        [JsonIgnore]
        private DateTime RequestTime { get; set; } = DateTime.Now;

        public DateTime GetRequestTime() {
            return RequestTime;
        }

        public virtual string checksum { get; set; } = "";

        public void GenerateChecksum(bool showLog = true) {
            string content = CombinePropertyValues(this, "checksum");
            // The salt is the first 32 characters of ComputeSHA256Hash of the type name, so
            // request types with identical values still get different checksums.
            string salt = Utility.Toolbox.Cryption.ComputeSHA256Hash(this.GetType().Name).Substring(0, 32);

            this.checksum = Utility.Toolbox.Cryption.ComputeMD5Hash(content + salt);
        }

        public void GenerateChecksumMazu() {
            string content = CombinePropertyValues(this, "checksum");
            // Unlike GenerateChecksum, this uses the raw type name as the salt.
            string salt = this.GetType().Name;

            this.checksum = Utility.Toolbox.Cryption.ComputeMD5Hash(content + salt);
        }

        /// <summary>
        /// Strings are appended as-is and other values as JSON, so a property "x" followed by an
        /// int 3 gives "x3". A null value fails the string test and adds the JSON text "null".
        /// exception names the one property to leave out.
        /// </summary>
        private string CombinePropertyValues(object target, string exception) {
            string result = "";

            foreach (var prop in target.GetType().GetRuntimeProperties()) {
                if (exception == null || !exception.Equals(prop.Name)) {
                    object value = prop.GetValue(target, null);

                    if (value is string) {
                        result += (value != null ? value.ToString() : null);
                    } else {
                        result += JsonConvert.SerializeObject(value);
                    }
                }
            }

            return result;
        }

        private string CombinePropertyValues(object target) {
            return this.CombinePropertyValues(target, null);
        }

        public Dictionary<string, string> GetContents() {
            Dictionary<string, string> container = new Dictionary<string, string>();

            foreach (var propertyInfo in this.GetType().GetRuntimeProperties()) {
                var propertyName = propertyInfo.Name;

                // Properties named Prefix or Url, and properties whose value is null, are left
                // out; all others are stored through ToString.
                if (propertyName.Equals("Prefix") || propertyName.Equals("Url")) {
                    continue;
                }

                var propertyValue = propertyInfo.GetValue(this)?.ToString();

                if (propertyValue != null) {
                    container[propertyName] = propertyValue;
                }
            }

            return container;
        }
    }
}
