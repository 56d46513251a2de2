using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

// The tests share the process's environment variables.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CookieChipper.Tests
{
    /// <summary>
    /// Builds a cookie folder, index.dat after ../shared/formats.md and a cookie file per site, in a
    /// new temporary directory, and points COOKIECHIPPER_COOKIES at it. The jar (XDG_DATA_HOME,
    /// LocalApplicationData under Mono) goes to a new temporary directory too.
    /// </summary>
    static class CookieFolder
    {
        public static string Create(params (string Site, DateTime Updated, DateTime Expires, bool HasFile)[] sites)
        {
            string folder = Path.Combine(Path.GetTempPath(), "cookiechipper-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("COOKIECHIPPER_COOKIES", folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "jar"));

            // A hash table of 32 blocks at 0x4000, then a URL record of 8 blocks per site, so
            // that the block count is a multiple of 8, as msiecfinfo needs to see a freed record.
            int blocks = 32 + sites.Length * 8;
            var index = new byte[0x4000 + blocks * 128];
            void Put(int at, byte[] bytes) => bytes.CopyTo(index, at);
            void Int(int at, int value) => Put(at, BitConverter.GetBytes(value));

            Put(0, Encoding.ASCII.GetBytes("Client UrlCache MMF Ver 5.2"));
            Int(28, index.Length);
            Int(32, 0x4000);
            Int(36, blocks);
            Int(40, blocks);
            Put(48, BitConverter.GetBytes(1048576L));
            for (int block = 0; block < blocks; block++) { index[0x250 + block / 8] |= (byte)(1 << (block % 8)); }
            Put(0x4000, Encoding.ASCII.GetBytes("HASH"));
            Int(0x4004, 32);
            for (int entry = 0x4010; entry < 0x5000; entry += 4) { Int(entry, 0x0BADF00D); }

            for (int i = 0; i < sites.Length; i++)
            {
                var (site, updated, expires, hasFile) = sites[i];
                string file = $"user@{site.Split('.')[0]}[1].txt", location = $"Cookie:user@{site}/";
                string text = $"id\n{i}\n{site}/\n1536\n{FileTime(expires)}\n{FileTime(updated)}\n*\n";
                if (hasFile)
                {
                    File.WriteAllText(Path.Combine(folder, file), text);
                    File.SetLastWriteTime(Path.Combine(folder, file), updated);
                }

                int record = 0x5000 + i * 1024;
                Int(0x4010 + i * 8, (i + 1) << 8);
                Int(0x4014 + i * 8, record);
                Put(record, Encoding.ASCII.GetBytes("URL "));
                Int(record + 4, 8);
                Put(record + 8, BitConverter.GetBytes(updated.ToFileTimeUtc()));
                Put(record + 16, BitConverter.GetBytes(updated.ToFileTimeUtc()));
                DateTime utc = expires.ToUniversalTime();
                Int(record + 24, ((utc.Year - 1980) << 9 | utc.Month << 5 | utc.Day) | (utc.Hour << 11 | utc.Minute << 5 | utc.Second / 2) << 16);
                Int(record + 32, text.Length);
                Int(record + 52, 0x68);
                index[record + 56] = 0xFE;
                Int(record + 60, 0x68 + location.Length + 1);
                Int(record + 64, 0x00100000);
                Put(record + 0x68, Encoding.ASCII.GetBytes(location + "\0" + file));
            }
            File.WriteAllBytes(Path.Combine(folder, "index.dat"), index);
            return folder;
        }

        /// <summary>
        /// A FILETIME as the two decimal lines of a cookie file, low part first.
        /// </summary>
        private static string FileTime(DateTime time)
        {
            long value = time.ToFileTimeUtc();
            return $"{(uint)value}\n{(uint)(value >> 32)}";
        }

        public static Cookie[] List(bool fileBased)
        {
            using (ICookieProvider provider = CookieProviderFactory.Create(fileBased))
            {
                Assert.True(provider.Open());
                return Enumerable.Range(0, 100).Select(i => provider.GetNext()).TakeWhile(c => c != null).ToArray();
            }
        }
    }
}
