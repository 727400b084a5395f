// Stand-in for the LZMA SDK: hands SharpCompress's progress reports on to the caller's SevenZip.ICodeProgress.
namespace SevenZip.Compression.LZMA
{
    internal sealed class ProgressRelay : SharpCompress.Compressors.LZMA.ICodeProgress
    {
        private readonly ICodeProgress target;

        internal ProgressRelay(ICodeProgress target)
        {
            this.target = target;
        }

        public void SetProgress(long inSize, long outSize)
        {
            target.SetProgress(inSize, outSize);
        }
    }
}
