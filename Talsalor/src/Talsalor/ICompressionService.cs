/*
 * Contract that takes a stream and returns a compressing or decompressing stream.
 */
using System.IO;

namespace Talsalor
{
    public interface ICompressionService
    {
        Stream Decompress(Stream src);
        Stream Compress(Stream dest);
    }
}
