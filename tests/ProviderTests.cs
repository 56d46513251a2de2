/*
 * Exercises the cookie providers against a temporary folder built by CookieFolder.Create, where
 * each tuple gives a domain, update and expiry times, and whether a text file backs the cache
 * record. The cache provider (false) lists every record of index.dat, while the file provider
 * (true) lists only cookies that have text files. The tests cover listing, export, delete, clean,
 * the header shown in the properties window, shortcut reading and finding the cache folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace CookieChipper.Tests
{
    public class ProviderTests
    {
        // Even seconds, as a FAT time keeps them.
        private static readonly DateTime Updated = new DateTime(2026, 3, 4, 5, 6, 8), Expires = new DateTime(2030, 1, 2, 3, 4, 6);

        [Fact]
        public void CacheListsItsCookieRecords()
        {
            string folder = CookieFolder.Create(("example.com", Updated, Expires, true), ("ghost.net", Updated, Expires, false));

            Cookie[] cookies = CookieFolder.List(false);

            Assert.Equal(new[] { "example.com", "ghost.net" }, cookies.Select(c => c.Domain));
            // The file name drops the domain's last part, so example.com maps to
            // user@example[1].txt.
            Assert.Equal(Path.Combine(folder, "user@example[1].txt"), cookies[0].Path);
            // Created matches Updated when a text file exists and is DateTime.MinValue when none
            // does.
            Assert.Equal(new[] { Updated, Expires, Updated }, new[] { cookies[0].Updated, cookies[0].Expires, cookies[0].Created });
            Assert.Equal(DateTime.MinValue, cookies[1].Created);
        }

        [Fact]
        public void FilesListOneCookiePerTextFile()
        {
            CookieFolder.Create(("example.com", Updated, Expires, true), ("ghost.net", Updated, Expires, false));

            // ghost.net has no text file, so the file provider yields only example.com.
            Cookie cookie = Assert.Single(CookieFolder.List(true));

            Assert.Equal("example.com", cookie.Domain);
            Assert.Equal(new[] { Updated, Expires, Updated }, new[] { cookie.Updated, cookie.Expires, cookie.Created });
        }

        [Fact]
        public void ExportWritesTheFilesOfTheCookiesThatHaveOne()
        {
            string folder = CookieFolder.Create(("example.com", Updated, Expires, true), ("ghost.net", Updated, Expires, false), ("forum.org", Updated, Expires, true));
            string output = Path.Combine(folder, "export.out");
            using (ICookieProvider provider = CookieProviderFactory.Create(false))
            {
                provider.Open();
                var cookies = new List<Cookie> { provider.GetNext(), provider.GetNext(), provider.GetNext() };

                // The three GetNext calls read the records in creation order. The result counts
                // the files written, 2 here since ghost.net has none, and the output is the two
                // files' text joined in list order.
                Assert.Equal(2, provider.Export(output, cookies));
                Assert.Equal(File.ReadAllText(cookies[0].Path) + File.ReadAllText(cookies[2].Path), File.ReadAllText(output));
            }
        }

        [Fact]
        public void DeleteFreesTheRecordAndRemovesItsFile()
        {
            CookieFolder.Create(("example.com", Updated, Expires, true), ("forum.org", Updated, Expires, true));
            Cookie deleted;
            using (ICookieProvider provider = CookieProviderFactory.Create(false))
            {
                provider.Open();
                deleted = provider.GetNext();
                // Delete returns how many cookies it removed.
                Assert.Equal(1, provider.Delete(new List<Cookie> { deleted }));
            }

            Assert.False(File.Exists(deleted.Path));
            Assert.Equal("forum.org", Assert.Single(CookieFolder.List(false)).Domain);
            using (var cache = new CookieCacheProvider())
            {
                cache.Open();
                // Reopening the cache shows the updated header, with one record left and 40
                // allocated blocks.
                Assert.Equal(new[] { 1, 40 }, new[] { cache.Header.Records, cache.Header.AllocatedBlocks });
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CleanDeletesTheCookiesThatFailTheTest(bool fileBased)
        {
            CookieFolder.Create(("example.com", Updated, Expires, true), ("keep.org", Updated, Expires, true), ("forum.org", Updated, Expires, true));
            using (ICookieProvider provider = CookieProviderFactory.Create(fileBased))
            {
                provider.Open();
                // The predicate picks the cookies to delete, so every cookie but keep.org goes and
                // the count is 2, for either provider.
                Assert.Equal(2, provider.Clean(c => c.Domain != "keep.org"));
            }

            Assert.Equal("keep.org", Assert.Single(CookieFolder.List(fileBased)).Domain);
        }

        [Fact]
        public void PropertiesWindowShowsTheCacheHeader()
        {
            // Invariant culture fixes the thousands separator, so the size reads 22,528 and its KB
            // figure is 22528 / 1024, shown as (22KB).
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string folder = CookieFolder.Create(("example.com", Updated, Expires, true), ("forum.org", Updated, Expires, true));
            using (var cache = new CookieCacheProvider())
            {
                Assert.True(cache.Open());
                using (var window = new PropertiesWindow(cache.Header))
                {
                    // Controls are found by name, searching child containers too, and their texts
                    // are compared in this order.
                    string[] names = { "pathBox", "signatureBox", "fileSizeBox", "fileSizeKBox", "hashLabel", "hashKBox", "slotsBox", "allocatedKBox", "cacheKBox", "quotaKBox" };
                    Assert.Equal(new[] { $"{Path.Combine(folder, "index.dat")}{Environment.NewLine}(Cookies folder)", "Client UrlCache MMF Ver 5.2",
                        "22,528", "(22KB)", "Hash tables (1):", "(4KB)", "(510 free)", "(6KB)", "(0KB)", "(1,024KB)" },
                        names.Select(name => window.Controls.Find(name, true)[0].Text));
                }
            }
        }

        [Fact]
        public void IniProviderReadsTheUrlOfAShortcut()
        {
            string file = Path.GetTempFileName();
            // The section header scopes the lookup, so BASEURL under DEFAULT is not seen, and
            // spaces around the equals sign are trimmed from the URL.
            File.WriteAllText(file, "[DEFAULT]\r\nBASEURL=http://www.example.com/\r\n[InternetShortcut]\r\nURL = http://www.example.com/page\r\n");

            Assert.Equal("http://www.example.com/page", IniProvider.Read(file, "InternetShortcut", "URL"));
            // A missing key and a missing section both give null.
            Assert.Null(IniProvider.Read(file, "InternetShortcut", "IconFile"));
            Assert.Null(IniProvider.Read(file, "Other", "URL"));
        }

        [Fact]
        public void OpenFailsWithoutTheFolderOrWithAWrongSignature()
        {
            string folder = CookieFolder.Create(("example.com", Updated, Expires, true));
            // A signature other than Ver 5.2 makes Open return false instead of throwing.
            File.WriteAllText(Path.Combine(folder, "index.dat"), "Client UrlCache MMF Ver 4.7");
            using (ICookieProvider provider = CookieProviderFactory.Create(false)) { Assert.False(provider.Open()); }

            // Pointing COOKIECHIPPER_COOKIES at a folder that does not exist makes Open fail for
            // both providers.
            Environment.SetEnvironmentVariable("COOKIECHIPPER_COOKIES", Path.Combine(folder, "missing"));
            using (ICookieProvider provider = CookieProviderFactory.Create(false)) { Assert.False(provider.Open()); }
            using (ICookieProvider provider = CookieProviderFactory.Create(true)) { Assert.False(provider.Open()); }
        }

        [Fact]
        public void TheCacheIsFoundInTheLowFolderForProtectedMode()
        {
            string folder = CookieFolder.Create(("example.com", Updated, Expires, true));
            Directory.CreateDirectory(Path.Combine(folder, "Low"));
            // Moving index.dat into a Low subfolder leaves none in the main folder, so
            // GetDirectoryPath must pick Low and report it through the out parameter.
            File.Move(Path.Combine(folder, "index.dat"), Path.Combine(folder, "Low", "index.dat"));

            CacheLocation location;
            Assert.Equal(Path.Combine(folder, "Low"), CookieCacheProvider.GetDirectoryPath(out location));
            Assert.Equal(CacheLocation.Low, location);
        }
    }
}
