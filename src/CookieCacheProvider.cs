/*
 * Reads the cookie cache's index.dat in place and frees cookie records in it, deleting their
 * cookie files too. Open checks the signature, totals the hash tables into Header and starts a
 * lazy walk of the records, which GetNext pulls one cookie at a time. While walking, Records notes
 * each cookie's hash entry in entries, so Delete frees only cookies this provider has read. The
 * reader and writer share one FileStream, and every helper sets the position before reading or
 * writing, so no step depends on where an earlier one left it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CookieChipper
{
    /// <summary>
    /// Reads and changes IE's cookie cache: index.dat and the cookie files it lists.
    /// </summary>
    class CookieCacheProvider : ICookieProvider
    {
        #region Fields (10)

        private const string Signature = "Client UrlCache MMF Ver 5.2";
        private const int BlockSize = 128;
        /// <summary>
        /// File offset of block 0; Delete turns a record's offset into a block index from here.
        /// </summary>
        private const int FirstBlock = 0x4000;
        /// <summary>
        /// Offset of the allocation bitmap, one bit per block, with block 0 in the low bit of the
        /// first byte.
        /// </summary>
        private const int Bitmap = 0x250;

        private readonly string folder;
        private FileStream stream;
        private BinaryReader reader;
        private BinaryWriter writer;
        private IEnumerator<Cookie> records;
        // The hash entry each cookie was read from, for Delete.
        private readonly Dictionary<Cookie, long> entries = new Dictionary<Cookie, long>();

        #endregion Fields

        public CookieCacheProvider()
        {
            CacheLocation location;
            folder = GetDirectoryPath(out location);
        }

        /// <summary>
        /// The header of the opened index.dat.
        /// </summary>
        public CacheHeader Header { get; private set; }

        /// <summary>
        /// Gives the folder holding IE's cookie index.dat. The setting COOKIECHIPPER_COOKIES stands in
        /// for the user's Cookies folder.
        /// </summary>
        public static string GetDirectoryPath(out CacheLocation location)
        {
            string cookies = Environment.GetEnvironmentVariable("COOKIECHIPPER_COOKIES");
            if (string.IsNullOrEmpty(cookies)) { cookies = Environment.GetFolderPath(Environment.SpecialFolder.Cookies); }

            string low = Path.Combine(cookies, "Low");
            location = CacheLocation.Cookies;
            // Low is chosen only when the main folder has no index.dat and Low has one; if both
            // have one, the main folder wins.
            if (!File.Exists(Path.Combine(cookies, "index.dat")) && File.Exists(Path.Combine(low, "index.dat")))
            {
                location = CacheLocation.Low;
                return low;
            }
            return cookies;
        }

        public bool Open()
        {
            string path = Path.Combine(folder, "index.dat");
            if (!File.Exists(path)) { return false; }

            // ReadWrite because Delete edits the file in place; FileShare.Read lets others read it
            // but not write while it is open.
            stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            reader = new BinaryReader(stream);
            writer = new BinaryWriter(stream);
            // The signature sits in the first 28 bytes padded with NULs, which are trimmed before
            // comparing.
            string signature = ReadText(0, 28).TrimEnd('\0');
            if (signature != Signature) { return false; }

            Header = new CacheHeader
            {
                Path = path,
                Signature = signature,
                FileSize = ReadInt(28),
                TotalBlocks = ReadInt(36),
                AllocatedBlocks = ReadInt(40),
                CacheQuota = (int)ReadLong(48),
                CacheSize = (int)ReadLong(56)
            };
            foreach (long table in Tables())
            {
                Header.HashTables++;
                Header.HashBlocks += ReadInt(table + 4);
                // An entry counts as used when its two words differ; this counts every used entry,
                // not only the cookie URLs that Records yields.
                Header.Records += Entries(table).Count(entry => ReadInt(entry) != ReadInt(entry + 4));
            }
            // Nothing is read yet; each GetNext advances the walk by one cookie.
            records = Records().GetEnumerator();
            return true;
        }

        public Cookie GetNext()
        {
            return records.MoveNext() ? records.Current : null;
        }

        public int Export(string path, List<Cookie> cookies)
        {
            return CookieFileProvider.ExportFiles(path, cookies);
        }

        public int Delete(List<Cookie> cookies)
        {
            int count = 0;
            foreach (Cookie cookie in cookies)
            {
                long entry;
                if (!entries.TryGetValue(cookie, out entry)) { continue; }
                entries.Remove(cookie);

                // Free the record as the cache does: its hash entry, its blocks in the bitmap and
                // the allocated blocks count.
                int record = ReadInt(entry + 4), blocks = ReadInt(record + 4), first = (record - FirstBlock) / BlockSize;
                // Equal words mark an entry unused, so Open and Records will skip it from now on.
                WriteInt(entry, 3);
                WriteInt(entry + 4, 3);
                for (int block = first; block < first + blocks; block++)
                {
                    stream.Position = Bitmap + block / 8;
                    int bits = stream.ReadByte();
                    stream.Position--;
                    stream.WriteByte((byte)(bits & ~(1 << (block % 8))));
                }
                // Offset 40 is the allocated block count that Open reads into Header.
                WriteInt(40, ReadInt(40) - blocks);
                File.Delete(cookie.Path);
                count++;
            }
            stream.Flush();
            return count;
        }

        public int Clean(Func<Cookie, bool> test)
        {
            // A fresh walk refills entries with current offsets; ToList finishes it before Delete
            // starts writing to the file and to entries.
            return Delete(Records().Where(test).ToList());
        }

        public void Dispose()
        {
            if (records != null) { records.Dispose(); }
            if (stream != null) { stream.Dispose(); }
        }

        private IEnumerable<long> Tables()
        {
            // The first table's offset is at 32, each table's next at table + 8, and 0 ends the
            // chain.
            for (long table = ReadInt(32); table != 0; table = ReadInt(table + 8)) { yield return table; }
        }

        private IEnumerable<long> Entries(long table)
        {
            // Entries start 16 bytes in, 8 bytes each, up to the table's length in blocks; a
            // one-block table gives 14 entries.
            for (long entry = table + 16; entry < table + ReadInt(table + 4) * BlockSize; entry += 8) { yield return entry; }
        }

        /// <summary>
        /// The cookie records that the hash tables point at.
        /// </summary>
        private IEnumerable<Cookie> Records()
        {
            foreach (long entry in Tables().SelectMany(Entries))
            {
                int hash = ReadInt(entry), record = ReadInt(entry + 4);
                // Unused entries hold their offset as hash; a valid URL record's hash has its low
                // 4 bits clear.
                if (hash == record || (hash & 0xF) != 0 || ReadText(record, 4) != "URL ") { continue; }

                // Offset 52 of the record gives the place of its NUL-ended location string,
                // relative to the record; only locations starting with Cookie: are kept.
                string location = ReadString(record + ReadInt(record + 52));
                if (!location.StartsWith("Cookie:")) { continue; }

                // The cookie file name is found the same way from offset 60 and taken relative to
                // the folder.
                string file = Path.Combine(folder, ReadString(record + ReadInt(record + 60)));
                var cookie = new Cookie
                {
                    Domain = CookieFileProvider.DomainOf(location),
                    Path = file,
                    Updated = DateTime.FromFileTime(ReadLong(record + 8)),
                    Expires = FatTime(ReadInt(record + 24)),
                    Created = File.Exists(file) ? CookieFileProvider.FileTime(File.ReadAllLines(file), 6) : DateTime.MinValue
                };
                // Overwritten on each walk, so Delete always sees the offset from the latest one.
                entries[cookie] = entry;
                yield return cookie;
            }
        }

        /// <summary>
        /// Converts a FAT date time in UTC, date in the low 16 bits, to local time; 0 gives MinValue.
        /// </summary>
        private static DateTime FatTime(int value)
        {
            if (value == 0) { return DateTime.MinValue; }
            // Date bits hold years since 1980, month and day; time bits hold hour, minute and
            // seconds halved, so a field of 15 gives 30 seconds.
            int date = value & 0xFFFF, time = (value >> 16) & 0xFFFF;
            return new DateTime(1980 + (date >> 9), (date >> 5) & 0xF, date & 0x1F,
                time >> 11, (time >> 5) & 0x3F, (time & 0x1F) * 2, DateTimeKind.Utc).ToLocalTime();
        }

        private int ReadInt(long at) { stream.Position = at; return reader.ReadInt32(); }

        private long ReadLong(long at) { stream.Position = at; return reader.ReadInt64(); }

        private string ReadText(long at, int count) { stream.Position = at; return Encoding.ASCII.GetString(reader.ReadBytes(count)); }

        private string ReadString(long at)
        {
            stream.Position = at;
            var text = new StringBuilder();
            // Stops at a NUL or at end of file, where ReadByte gives -1; each byte becomes one
            // char.
            for (int b = stream.ReadByte(); b > 0; b = stream.ReadByte()) { text.Append((char)b); }
            return text.ToString();
        }

        private void WriteInt(long at, int value) { stream.Position = at; writer.Write(value); }
    }
}
