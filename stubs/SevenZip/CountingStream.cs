// Stand-in for the LZMA SDK: a write-through stream that counts the compressed bytes for the progress reports.
using System;
using System.IO;

namespace SevenZip.Compression.LZMA
{
    internal sealed class CountingStream : Stream
    {
        private readonly Stream inner;

        internal CountingStream(Stream inner)
        {
            this.inner = inner;
        }

        internal long Written { get; private set; }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }

        public override long Position
        {
            get { return Written; }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            inner.Write(buffer, offset, count);
            Written += count;
        }

        public override void Flush()
        {
            inner.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
