/*
 * Shared zlib values: window bits capped at 15, with the default equal to that cap. The status
 * codes follow zlib, where zero is success, one is stream end and negative values are errors. It
 * also holds the default and minimum sizes for working buffers.
 */
namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Constants used by the zlib implementation.
    /// </summary>
    public static class ZlibConstants
    {
        public const int WindowBitsMax = 15;
        public const int WindowBitsDefault = WindowBitsMax;
        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_NEED_DICT = 2;
        public const int Z_STREAM_ERROR = -2;
        public const int Z_DATA_ERROR = -3;
        public const int Z_BUF_ERROR = -5;
        public const int WorkingBufferSizeDefault = 16384;
        public const int WorkingBufferSizeMin = 1024;
    }
}
