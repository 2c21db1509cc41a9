using System.IO;
using System.IO.Compression;

namespace Talsalor
{
    /// <summary>
    /// Gzip, as the game data is served.
    /// </summary>
    public class CompressionService : ICompressionService
    {
        public Stream Decompress(Stream src)
        {
            return new GZipStream(src, CompressionMode.Decompress);
        }

        public Stream Compress(Stream dest)
        {
            return new GZipStream(dest, CompressionMode.Compress);
        }
    }
}
