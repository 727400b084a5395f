// Stand-in for the LZMA SDK: SevenZip.Compression.LZMA.Encoder (raw LZMA compression with the SDK's default
// settings, done by SharpCompress's LZMA encoder: the 5 property bytes, then the stream with no end marker).
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        private const int DictionarySize = 1 << 22;
        private const int NumFastBytes = 32;

        private static LzmaEncoderProperties Settings()
        {
            return new LzmaEncoderProperties(false, DictionarySize, NumFastBytes);
        }

        public void WriteCoderProperties(Stream outStream)
        {
            using (LzmaStream probe = new LzmaStream(Settings(), false, Stream.Null))
            {
                byte[] properties = probe.Properties;
                outStream.Write(properties, 0, properties.Length);
            }
        }

        // Compresses inStream from where it stands to its end (inSize and outSize are not needed).
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            CountingStream counted = new CountingStream(outStream);
            byte[] buffer = new byte[1 << 16];
            long read = 0;
            using (LzmaStream lzma = new LzmaStream(Settings(), false, counted))
            {
                int n;
                while ((n = inStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    lzma.Write(buffer, 0, n);
                    read += n;
                    if (progress != null)
                        progress.SetProgress(read, counted.Written);
                }
            }
            if (progress != null)
                progress.SetProgress(read, counted.Written);
        }
    }
}
