// Stand-in for the LZMA SDK: SevenZip.ICodeProgress (told the bytes read and written as a coder goes).
namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}
