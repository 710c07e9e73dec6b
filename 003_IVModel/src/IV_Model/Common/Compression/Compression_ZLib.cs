using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace IV_Model.Common.Compression
{
    public class Compression_ZLib
    {
        /// <summary>
        /// Inflates the zlib stream that starts where input stands into output.
        /// </summary>
        public void Decompress(Stream input, Stream output)
        {
            InflaterInputStream inflater = new InflaterInputStream(input);
            inflater.IsStreamOwner = false;
            inflater.CopyTo(output);
        }
    }
}
