/*
 * Checks the plug-in's string resources: which set ResourceCulture picks for a language name, and
 * that the Chinese and German sets define every key of the neutral set.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using Knx.Sdk.Demos.DcaApp;
using Xunit;

namespace DcaApp.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void Each_language_name_reads_the_set_it_maps_to()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Austrian German reads the German set, Taiwan Chinese reads the Chinese set, the
                // unlisted French falls back to English, and null gives Chinese.
                ResourceCulture.SetCurrentCulture("de-AT");
                Assert.Equal("Verbinden", ResourceCulture.GetString("connect"));
                ResourceCulture.SetCurrentCulture("zh-TW");
                Assert.Equal("连接", ResourceCulture.GetString("connect"));
                ResourceCulture.SetCurrentCulture("fr-FR");
                Assert.Equal("Connect", ResourceCulture.GetString("connect"));
                ResourceCulture.SetCurrentCulture(null);
                Assert.Equal("连接", ResourceCulture.GetString("connect"));
            }
            finally
            {
                // Restores the thread culture so later tests do not run under whichever language
                // was set last.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Every_english_key_is_there_in_chinese_and_german()
        {
            var manager = new ResourceManager("Knx.Sdk.Demos.DcaApp.Resource", typeof(ResourceCulture).Assembly);
            var keys = manager.GetResourceSet(CultureInfo.InvariantCulture, true, false).Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
            // Guards against an empty key list, which would let the loop below pass without
            // checking anything.
            Assert.Contains("lbl_Group_no", keys);

            foreach (var language in new[] { "zh-CN", "de-DE" })
            {
                // tryParents is false, so a key missing from this culture's own set reads as null
                // instead of the neutral text.
                var set = manager.GetResourceSet(new CultureInfo(language), true, false);
                Assert.All(keys, key => Assert.False(string.IsNullOrEmpty(set.GetString(key)), language + " lacks " + key));
            }
        }
    }
}
