namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Deflate block progress states.
    /// </summary>
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone,
        FinishStarted,
        FinishDone
    }

    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }

    /// <summary>
    /// The compression level to be used when compressing.
    /// </summary>
    public enum CompressionLevel
    {
        /// <summary>
        /// The aliases share values, e.g. Default and Level6 are both 6, so a switch over this enum
        /// cannot list both.
        /// </summary>
        None = 0,
        Level0 = 0,
        BestSpeed = 1,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Default = 6,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        BestCompression = 9,
        Level9 = 9,
    }

    /// <summary>
    /// Whether the stream compresses or decompresses.
    /// </summary>
    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }

    /// <summary>
    /// The strategy used by the compressor.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// These numeric values follow zlib's strategy constants.
        /// </summary>
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }

    /// <summary>
    /// How data is flushed.
    /// </summary>
    public enum FlushType
    {
        /// <summary>
        /// Values increase from None to Finish.
        /// </summary>
        None = 0,
        Partial,
        Sync,
        Full,
        Finish,
    }

    internal enum ZlibStreamFlavor
    {
        /// <summary>
        /// Distinct values tell the wrappers apart: raw deflate, zlib header or gzip header.
        /// </summary>
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }
}
