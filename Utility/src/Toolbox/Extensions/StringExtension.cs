/*
 * Extension methods on string, plus one on DateTime, that turn text into numbers, booleans, dates,
 * colors and images, cut or trim substrings, check a ten-character ID, and wrap Base64, URL,
 * hashing and encryption calls. Most methods catch exceptions and return a fallback instead (zero,
 * DateTime.Today, an empty string or the input unchanged), so callers must test for those values
 * rather than catch errors. The methods keep no state but call one another: GetDateTime relies on
 * GetLeft, CheckID on IsEmpty and GetInt, and the local-data pair on the Base64 pair. The
 * encryption and hashing methods only forward to Cryption and decide what to return when it
 * throws.
 */
using System;
using System.Text;
using System.IO;

namespace Utility.Toolbox.Extensions
{
    public static class StringExtension
    {

        #region 轉換類別
        /// <summary>
        /// 有輸入值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsAny(this string value)
        {
            // Null and "" both count as no input, but whitespace such as " " counts as input;
            // IsEmpty is the exact negation.
            return !String.IsNullOrEmpty(value);
        }

        /// <summary>
        /// 沒有輸入值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsEmpty(this string value)
        {
            return String.IsNullOrEmpty(value);
        }




        /// <summary>
        /// 字串轉換成Double
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double GetDouble(this string value)
        {
            double result = 0;
            // TryParse uses the current culture, so the decimal separator depends on device
            // settings; null or unparsable text yields 0, which looks the same as a real 0.
            if (Double.TryParse(value, out result))
                return result;
            else
                return 0;
        }

        /// <summary>
        /// 字串轉換成Int
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int GetInt(this string value, int exceptionResult = 0)
        {
            int result = exceptionResult;
            // TryParse sets result to 0 on failure, which is why the else branch returns
            // exceptionResult again; for example "12a".GetInt(-1) gives -1 and "7".GetInt(-1)
            // gives 7.
            if (Int32.TryParse(value, out result))
                return result;
            else
                return exceptionResult;
        }

        /// <summary>
        /// 字串轉換成Decimal
        /// </summary>
        /// <param name="value">需轉換字串</param>
        /// <returns>轉換常式</returns>
        public static decimal GetDecimal(this string value)
        {
            decimal result = 0.0M;
            if (decimal.TryParse(value, out result))
                return result;
            else
                return decimal.Zero;
        }

        /// <summary>
        /// 字串轉換成Long
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static long GetLong(this string value)
        {
            long result = 0;
            // Numbers outside the long range, such as a 20-digit string, also fail to parse and
            // give 0.
            if (Int64.TryParse(value, out result))
                return result;
            else
                return 0;
        }



        /// <summary>
        /// 字串轉換成Boolean
        /// </summary>
        /// <param name="value">需轉換字串</param>
        /// <returns>轉換常式</returns>
        public static bool GetBool(this string value)
        {
            // Only the text "true" in any letter case gives true; "1", "yes", " true" with a
            // space, or null all give false.
            if (string.Equals(value, "true", StringComparison.OrdinalIgnoreCase)) return true;
            else return false;
        }


        /// <summary>
        /// 字串轉換成DateTime
        /// </summary>
        /// <param name="value"></param>
        /// <param name="formatString">日期格式化樣本</param>
        /// <returns></returns>
        public static DateTime GetDateTime(this string value, string formatString = "yyyyMMdd")
        {
            try
            {
                formatString = formatString.GetLeft(value.Length);

                try
                {
                    // The format is cut to the value's length first, so a six-character value with
                    // the default format is parsed as "yyyyMM"; a value longer than the format
                    // keeps the full format and fails here.
                    return DateTime.ParseExact(value, formatString, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
                }
                catch (Exception)
                {
                    // Retry with every '-' replaced by '/' in both value and format, so the two
                    // stay aligned character for character.
                    return DateTime.ParseExact(value.Replace('-', '/'), formatString.Replace('-', '/'), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null value or both parse attempts failing, quietly
                // gives today's local date at midnight instead of an error.
                return DateTime.Today;
            }
        }

        /// <summary>
        /// 星期幾的中文版
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetDayOfWeek(this DateTime value)
        {
            try
            {
                switch (value.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        return "星期一";
                    case DayOfWeek.Tuesday:
                        return "星期二";
                    case DayOfWeek.Wednesday:
                        return "星期三";
                    case DayOfWeek.Thursday:
                        return "星期四";
                    case DayOfWeek.Friday:
                        return "星期五";
                    case DayOfWeek.Saturday:
                        return "星期六";
                    case DayOfWeek.Sunday:
                        return "星期日";
                    default:
                        return value.ToString("ddd");
                }


            }
            catch (Exception ex)
            {
                return value.ToString("ddd");
            }

        }

        /// <summary>
        /// 字串做UTF8編碼
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetUTF8Encode(this string value)
        {
            // The bytes come from Encoding.Default and are read back as UTF-8, so the result
            // depends on what Encoding.Default is on the running platform; where it is UTF-8 the
            // text comes back unchanged.
            byte[] bytes = Encoding.Default.GetBytes(value);
            return Encoding.UTF8.GetString(bytes);
        }


        public static Xamarin.Forms.Color GetColorFromHex(this string value)
        {
            try
            {
                return Xamarin.Forms.Color.FromHex(value);
            }
            catch (Exception ex)
            {
                // If FromHex throws, a fixed fallback color is returned instead.
                return Xamarin.Forms.Color.FromHex("#28292D");
            }
        }


        /// <summary>
        /// 取得左邊字串
        /// </summary>
        /// <param name="value"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string GetLeft(this string value, int length)
        {
            try
            {
                // The length test comes first: "abcdef".GetLeft(10) returns "abcdef" whole,
                // GetLeft(3) gives "abc", and any zero or negative length reaches the next check
                // and gives an empty string. A null value throws and the catch returns null.
                if (value.Length < length)
                {
                    return value;
                }

                if (length <= 0)
                {
                    return string.Empty;
                }
                else
                {
                    return value.Substring(0, length);
                }


            }
            catch (Exception ex)
            {
                return value;
            }

        }

        /// <summary>
        /// 取得右邊字串
        /// </summary>
        /// <param name="value"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string GetRight(this string value, int length)
        {
            try
            {
                if (value.Length < length)
                {
                    return value;
                }

                if (length <= 0)
                {
                    return string.Empty;
                }
                else
                {
                    // Keeps the last length characters: "abcdef".GetRight(2) gives "ef"; lengths
                    // above the string length return it whole, as in GetLeft.
                    return value.Substring(value.Length - length);
                }
            }
            catch (Exception ex)
            {
                return value;
            }
        }

        /// <summary>
        /// 取得去除關鍵字的字串
        /// </summary>
        /// <param name="value"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string LTrim(this string value,string key)
        {
            try
            {
                // Removes the key only once: "ABCABCx".LTrim("ABC") gives "ABCx".
                // StartsWith(string) compares by the current culture, and an empty key matches and
                // leaves the value unchanged.
                if (value.StartsWith(key))
                {
                    return value.Substring(key.Length, value.Length - key.Length);
                }
                else
                {
                    return value;
                }
            }
            catch (Exception ex)
            {
                return value;
            }
        }



        /// <summary>
        /// Base64轉換圖片
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Xamarin.Forms.ImageSource GetImageSourceFromBase64(this string value)
        {
            try
            {
                var img = value;
                // Invalid Base64 throws here and lands in the catch.
                byte[] Base64Stream = Convert.FromBase64String(img);

                // The factory makes a new MemoryStream over the same byte array each time the
                // image source asks for a stream, so the image can be loaded more than once.
                return Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(Base64Stream));
            }
            catch (Exception ex)
            {
                return "";
            }

        }



        #endregion
        #region 加解密

        #region ID驗證
        public static bool CheckID(this string input, ref string errorMsg)
        {


            // errorMsg is always overwritten with the text from the string overload, and is empty
            // only when every check passed.
            errorMsg = CheckID(input);

            // An exception inside the check puts its text into errorMsg, so that case also returns
            // false.
            return errorMsg.IsEmpty();


        }

        public static string CheckID(this string input)
        {
            try
            {
                string result = "";

                // The letter's position in this string plus 10 gives its two-digit value, which
                // with the nine following characters fills the eleven weights below.
                string EnglishCheck = "ABCDEFGHJKLMNPQRSTUVXYWZIO";
                int[] WeightedArray = { 1, 9, 8, 7, 6, 5, 4, 3, 2, 1, 1 };
                char[] IDArray = input.ToUpper().ToCharArray();

                #region 開始檢核                             
                // Empty input adds this message and then also the length message below, because
                // both checks run. Null input has already thrown at ToUpper above and is returned
                // as exception text.
                if (input.IsEmpty())
                {
                    result += Environment.NewLine + "還沒有輸入身分證";
                }

                if (input.Length != 10)
                {
                    result += Environment.NewLine + "身分證必須為10碼";
                }
                else
                {
                    // The first letter is looked up after upper-casing, so lower-case input is
                    // accepted.
                    int indexOfCountryArray = EnglishCheck.IndexOf(input.ToUpper()[0]);

                    if (indexOfCountryArray >= 0)
                    {
                        //國別轉換值
                        int Result = indexOfCountryArray + 10;

                        //先把國別轉換值放在前面
                        string ResultStr = Result.ToString() + input.Substring(1, 9);

                        //呼叫判斷身分認可的方法
                        if (WeightedArray.Length == ResultStr.Length)
                        {
                            // Worked example: "A123456789" gives index 0, value 10, digit string
                            // "10123456789", weighted sum 1+0+8+14+18+20+20+18+14+8+9 = 130, and
                            // 130 % 10 == 0, so no message is added.
                            int sum = 0;
                            for (int i = 0; i < ResultStr.Length; i++)
                            {
                                // Each character is parsed on its own; a non-digit parses as 0 and
                                // simply adds nothing to the sum.
                                sum += WeightedArray[i] * ResultStr[i].ToString().GetInt(0);
                            }
                            if (sum % 10 != 0)
                            {
                                result += Environment.NewLine + "身分證檢核計算有誤";
                            }
                        }
                        else
                        {
                            result += Environment.NewLine + "身分證檢核計算有誤";
                        }


                    }
                    else
                    {
                        result += Environment.NewLine + "必須是英文開頭";
                    }

                }
                #endregion


                return result;
            }
            catch (Exception ex)
            {
                // The catch returns the exception text, which is non-empty, so callers treat it as
                // a failed check.
                return ex.ToString();
            }

        }
        #endregion

        /// <summary>
        /// 內部資料加密
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string GetLocalDataEncode(this string source)
        {
            Random random = new Random();

            // Five padding characters are drawn with random.Next(65, 90), whose upper bound is
            // exclusive, and converted to uppercase letters; a second five come next, so each call
            // wraps the same input differently.
            string preaccesstring = new string(new char[] { Convert.ToChar(random.Next(65, 90)), Convert.ToChar(random.Next(65, 90)), Convert.ToChar(random.Next(65, 90)), Convert.ToChar(random.Next(65, 90)), Convert.ToChar(random.Next(65, 90)) });
            string lastaccesstring = new string(new char[] { Convert.ToChar(random.Next(65, 90)), Convert.ToChar(random.Next(65, 90)), Convert.ToChar(random.Next(65, 90)), Convert.ToChar(random.Next(65, 90)), Convert.ToChar(random.Next(65, 90)) });

            // Example: "ab" becomes five letters + "YWI=" + five letters, 14 characters in all;
            // GetLocalDataDecode depends on exactly five characters on each side.
            return preaccesstring + source.GetBase64Encode() + lastaccesstring;
        }


        /// <summary>
        /// 內部資料解密
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string GetLocalDataDecode(this string source)
        {
            try
            {
                if (source.Length > 10)
                {
                    // Drops five characters from each end and Base64-decodes the rest; the
                    // 14-character example above gives Substring(5, 4) = "YWI=", then "ab". Input
                    // of ten characters or fewer, including an encoded empty string, gives "".
                    return source.Substring(5, source.Length - 10).GetBase64Decode();
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="encryptionPassword"></param>
        /// <returns></returns>
        public static string Encrypt(this string source, string encryptionPassword = "YOUR_ENCRYPTION_KEY")
        {
            try
            {
                // Any exception from Cryption makes Encrypt return "", unlike AESEncrypt below,
                // which returns the input unchanged.
                return Cryption.EncryptAESecbToBase64(source, encryptionPassword);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="encryptionPassword"></param>
        /// <returns></returns>
        public static string Decrypt(this string source, string encryptionPassword = "YOUR_ENCRYPTION_KEY")
        {
            try
            {
                // If decryption throws, the input comes back unchanged, so a caller cannot tell a
                // failure from the input itself.
                return Cryption.DecryptAESecbFromBase64(source, encryptionPassword);
            }
            catch (Exception ex)
            {
                return source;
            }
        }


        /// <summary>
        /// AES加解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="cryptoKey"></param>
        /// <returns></returns>
        public static string AESEncrypt(this string source, string cryptoKey = "YOUR_ENCRYPTION_KEY")
        {
            try
            {
                return Cryption.EncryptAESecbToBase64(source, cryptoKey);
            }
            catch (Exception ex)
            {
                return source;
            }
        }

        public static string AESDecrypt(this string source, string cryptoKey = "YOUR_ENCRYPTION_KEY")
        {
            try
            {
                return Cryption.DecryptAESecbFromBase64(source, cryptoKey);
            }
            catch (Exception ex)
            {
                return source;
            }
        }


        /// <summary>
        /// SHA256加密
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string SHA256(this string source)
        {
            try
            {
                // If hashing throws, the input text is returned instead of a hash.
                return Cryption.ComputeSHA256Hash(source);
            }
            catch (Exception ex)
            {
                return source;
            }
        }


        /// <summary>
        /// URLEncode
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string URLEncode(this string source)
        {
            try
            {
                // HttpUtility.UrlEncode writes spaces as '+', and URLDecode turns '+' back into a
                // space.
                return System.Web.HttpUtility.UrlEncode(source);
            }
            catch (Exception ex)
            {
                return source;
            }
        }


        /// <summary>
        /// URLDecode
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string URLDecode(this string source)
        {
            try
            {
                return System.Web.HttpUtility.UrlDecode(source);
            }
            catch (Exception ex)
            {
                return source;
            }
        }

        /// <summary>
        /// Base64編碼
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string GetBase64Encode(this string source)
        {
            try
            {
                // Text is encoded as UTF-8 bytes before Base64, matching the UTF-8 decoding in
                // GetBase64Decode so the pair round-trips.
                return Convert.ToBase64String(System.Text.Encoding.GetEncoding("utf-8").GetBytes(source));
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Base64解碼
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string GetBase64Decode(this string source)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(source);

                // Bytes are read as UTF-8; invalid Base64 throws above and gives "", which
                // GetLocalDataDecode passes on to its caller.
                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        public static string GetMD5(this string source, bool ToUpper = false)
        {
            try
            {
                // ToUpper upper-cases the input before hashing, not the hash text, so "abc" and
                // "ABC" give the same result only when it is true.
                if (ToUpper)
                {
                    return Cryption.ComputeMD5Hash(source.ToUpper());
                }
                else
                {
                    return Cryption.ComputeMD5Hash(source);
                }
            }
            catch (Exception ex)
            {
                return string.Empty;
            }

        }



        #endregion
    }
}
