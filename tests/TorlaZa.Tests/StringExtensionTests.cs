/*
 * Tests the string extension methods with xUnit: ID validation through its ref-message and
 * message-returning forms, boolean parsing, and encryption with and without an explicit key.
 */
using Utility.Toolbox.Extensions;
using Xunit;

namespace TorlaZa.Tests
{
    public class StringExtensionTests
    {
        [Fact]
        public void CheckIDAcceptsAValidIdAndNamesEachFault()
        {
            string errorMsg = null;
            Assert.True("A123456789".CheckID(ref errorMsg));
            // A valid ID must still overwrite errorMsg, turning the initial null into an empty
            // string.
            Assert.Equal("", errorMsg);

            // Changing only the final digit of the valid ID must fail, so that digit takes part in
            // the check.
            Assert.False("A123456788".CheckID(ref errorMsg));
            Assert.Contains("身分證檢核計算有誤", errorMsg);
            // Without a ref argument, CheckID returns the message text itself.
            Assert.Contains("身分證必須為10碼", "A12345".CheckID());
            Assert.Contains("必須是英文開頭", "1123456789".CheckID());
        }

        [Fact]
        public void GetBoolReadsABooleansOwnText()
        {
            // GetBool must parse the "True"/"False" text that bool.ToString produces.
            Assert.True(true.ToString().GetBool());
            Assert.False(false.ToString().GetBool());
        }

        [Fact]
        public void EncryptHandsBackNoPlainTextWhenItFails()
        {
            // The default key is no AES key length.
            Assert.NotEqual("0912345678", "0912345678".Encrypt());
            // With a 16-character key, Decrypt must restore exactly what Encrypt produced.
            Assert.Equal("0912345678", "0912345678".Encrypt("0123456789abcdef").Decrypt("0123456789abcdef"));
        }
    }
}
