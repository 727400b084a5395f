// Stand-in for the LZMA SDK: SevenZip.Compression.LZMA.Decoder (raw LZMA decompression, done by SharpCompress's
// LZMA decoder).
using System.IO;

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        private readonly SharpCompress.Compressors.LZMA.Decoder decoder = new SharpCompress.Compressors.LZMA.Decoder();

        public void SetDecoderProperties(byte[] properties)
        {
            decoder.SetDecoderProperties(properties);
        }

        // Decompresses outSize bytes from inStream into outStream.
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            decoder.Code(inStream, outStream, inSize, outSize, progress != null ? new ProgressRelay(progress) : null);
        }
    }
}
