namespace CookieChipper
{
    /// <summary>
    /// The figures of an index.dat file's header and hash tables.
    /// </summary>
    class CacheHeader
    {
        /// <summary>
        /// Path of index.dat.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Signature without its NUL.
        /// </summary>
        public string Signature { get; set; }

        public int FileSize { get; set; }

        /// <summary>
        /// Number of HASH records in the chain.
        /// </summary>
        public int HashTables { get; set; }

        /// <summary>
        /// Blocks of all hash tables added up.
        /// </summary>
        public int HashBlocks { get; set; }

        /// <summary>
        /// Hash entries in use.
        /// </summary>
        public int Records { get; set; }

        public int TotalBlocks { get; set; }

        public int AllocatedBlocks { get; set; }

        public int CacheSize { get; set; }

        public int CacheQuota { get; set; }
    }
}
