using System;
using System.IO;
using System.Threading;
using SevenZip.Compression.LZMA;
using SevenZip;

public static class XUXU_StreamExtension
{
    public static int CopyTo(this Stream source, Stream target)
    {
        if (source == null) throw new ArgumentNullException("source");
        if (target == null) throw new ArgumentNullException("target");

        long prevPos = -1;
        int written = 0;
        int read = 0;
        byte[] buff = new byte[1024 * 4];

        if (source.CanSeek)
        {
            prevPos = source.Position;
            source.Seek(0, SeekOrigin.Begin); // ensure start of stream
        }

        while ((read = source.Read(buff, 0, buff.Length)) > 0)
        {
            target.Write(buff, 0, read);
            written += read;
        }

        if (prevPos > -1)
        {
            // Restore position
            source.Seek(prevPos, SeekOrigin.Begin);
        }

        return written;
    }
}

/// <summary>
/// 스트림 복사를 비동기로 처리하는 기능을 제공합니다.
/// </summary>
public class AsyncStreamCopier : IDisposable
{
    #region Constant Value
    const long USING_THREAD_MIN_SIZE = 1024L * 1024L; // Copy 시도하는 파일의 최소 사이즈(이 이상인 파일만 쓰레드에서 수행)
    const int DEFAULT_BLOCK_SIZE = 1024 * 64;// 기본 버퍼 블록 사이즈
    #endregion

    #region Variables
    readonly Stream _inputStream;// 입력 스트림:읽을 대상
    readonly Stream _outputStream;// 출력 스트림:쓸 대상
    readonly int _blockSize;// 버퍼 블록 사이즈

    Thread _thread;
    #endregion

    #region Properties
    public long ProgressInSize { get; private set; }
    /// <summary>
    /// 작업이 완료되었는지 체크합니다.
    /// </summary>
    public bool IsDone
    {
        get
        {
            if (_thread == null)
                return true;

            if (_thread.IsAlive == false)
            {
                Dispose();
                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Thread 실행시 발생한 오류 정보를 저장하는 변수입니다.
    /// </summary>
    public Exception Error { get; private set; }

    #endregion

    /// <summary>
    /// 인스턴스를 초기화합니다.
    /// </summary>
    /// <param name="inputStream">입력 스트림</param>
    /// <param name="outputStream">출력 스트림</param>
    /// <param name="blockSize">버퍼 블록 사이즈</param>
    public AsyncStreamCopier(Stream inputStream, Stream outputStream, int blockSize = DEFAULT_BLOCK_SIZE)
    {
        _inputStream = inputStream;
        _outputStream = outputStream;
        _blockSize = blockSize;
        ProgressInSize = 0;

        if (inputStream.Length > USING_THREAD_MIN_SIZE)
        {
            _thread = new System.Threading.Thread(Copy);
            _thread.Priority = System.Threading.ThreadPriority.Highest;
            _thread.Start();
        }
        else
        {
            _thread = null;
            Copy();
        }
    }

    void Copy()
    {
        try
        {
            var buff = new byte[_blockSize];
            int length;
            do
            {
                length = _inputStream.Read(buff, 0, _blockSize);
                if (length > 0)
                {
                    _outputStream.Write(buff, 0, length);
                    ProgressInSize += length;
                }
            }
            while (length > 0);
        }
        catch (Exception ex)
        {
            Error = ex;
        }
    }
    /// <summary>
    /// 인스턴스를 소멸합니다.
    /// </summary>
    public void Dispose()
    {
        if (_thread != null)
        {
            try
            {
                if (_thread.IsAlive)
                    _thread.Join();
            }
            catch (Exception ex)
            {
                Error = ex;
            }
            _thread = null;
        }
    }
}


/// <summary>
/// LZMA 압축 기능을 제공합니다.
/// </summary>
public class AsyncLZMACompresser : IDisposable
{
    #region Constant Value
    const long USING_THREAD_MIN_SIZE = 1024L * 1024L; // Copy 시도하는 파일의 최소 사이즈(이 이상인 파일만 쓰레드에서 수행)
    #endregion

    #region Variables
    readonly Stream _inputStream;// 입력 스트림:읽을 대상
    readonly Stream _outputStream;// 출력 스트림:쓸 대상

    readonly CodeProgress _codeProgress;

    Thread _thread;
    #endregion

    #region Properties
    /// <summary>
    /// 압축처리된 입력 바이트 수를 취득합니다.
    /// </summary>
    public long ProgressInSize
    {
        get
        {
            return _codeProgress.ProgressInSize;
        }
    }
    /// <summary>
    /// 작업이 완료되었는지 체크합니다.
    /// </summary>
    public bool IsDone
    {
        get
        {
            if (_thread == null)
                return true;

            if (_thread.IsAlive == false)
            {
                Dispose();
                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Thread 실행시 발생한 오류 정보를 저장하는 변수입니다.
    /// </summary>
    public Exception Error { get; private set; }

    #endregion

    /// <summary>
    /// 인스턴스를 초기화합니다.
    /// </summary>
    /// <param name="inputStream">입력 스트림</param>
    /// <param name="outputStream">출력 스트림</param>
    public AsyncLZMACompresser(Stream inputStream, Stream outputStream)
    {
        _inputStream = inputStream;
        _outputStream = outputStream;
        _codeProgress = new CodeProgress();

        if (inputStream.Length > USING_THREAD_MIN_SIZE)
        {
            _thread = new System.Threading.Thread(Compress);
            _thread.Priority = System.Threading.ThreadPriority.Highest;
            _thread.Start();
        }
        else
        {
            _thread = null;
            Compress();
        }
    }

    void Compress()
    {
        try
        {
            // http://sourceforge.net/p/sevenzip/discussion/45798/thread/0be49ff9/#4bbf/1fef/9cff/d945
            SevenZip.Compression.LZMA.Encoder encoder = new SevenZip.Compression.LZMA.Encoder();

            // 디코딩할 때 사용하는 프로퍼티 값을 스트림에 쓴다
            encoder.WriteCoderProperties(_outputStream);

            // 원본 바이너리 크기를 스트림에 쓴다
            _outputStream.Write(BitConverter.GetBytes(_inputStream.Length), 0, 8); // 데이터를 쓴다.

            // 인코딩 작업, 스트림 버퍼 인스턴스를 사용하는 방식
            encoder.Code(_inputStream, _outputStream, _inputStream.Length, -1, _codeProgress);
        }
        catch (Exception ex)
        {
            Error = ex;
        }
    }
    /// <summary>
    /// 인스턴스를 소멸합니다.
    /// </summary>
    public void Dispose()
    {
        if (_thread != null)
        {
            try
            {
                if (_thread.IsAlive)
                    _thread.Join();
            }
            catch (Exception ex)
            {
                Error = ex;
            }
            _thread = null;
        }
    }

    class CodeProgress : SevenZip.ICodeProgress
    {
        public long ProgressInSize { get; private set; }

        public void SetProgress(long inSize, long outSize)
        {
            ProgressInSize = inSize;
        }
    }
}

/// <summary>
/// LZMA 해제 기능을 제공합니다.
/// </summary>
public class AsyncLZMADecompresser : IDisposable
{
    #region Constant Value
    const long USING_THREAD_MIN_SIZE = 1024L * 1024L; // Copy 시도하는 파일의 최소 사이즈(이 이상인 파일만 쓰레드에서 수행)
    #endregion

    #region Variables
    readonly Stream _inputStream;// 입력 스트림:읽을 대상
    readonly Stream _outputStream;// 출력 스트림:쓸 대상

    readonly CodeProgress _codeProgress;

    Thread _thread;
    #endregion

    #region Properties
    /// <summary>
    /// 스트림 해제처리된 입력 바이트 수를 취득합니다.
    /// </summary>
    public long ProgressInSize
    {
        get
        {
            return _codeProgress.ProgressInSize;
        }
    }
    /// <summary>
    /// 작업이 완료되었는지 체크합니다.
    /// </summary>
    public bool IsDone
    {
        get
        {
            if (_thread == null)
                return true;

            if (_thread.IsAlive == false)
            {
                Dispose();
                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Thread 실행시 발생한 오류 정보를 저장하는 변수입니다.
    /// </summary>
    public Exception Error { get; private set; }

    #endregion

    /// <summary>
    /// 인스턴스를 초기화합니다.
    /// </summary>
    /// <param name="inputStream">입력 스트림</param>
    /// <param name="outputStream">출력 스트림</param>
    public AsyncLZMADecompresser(Stream inputStream, Stream outputStream)
    {
        _inputStream = inputStream;
        _outputStream = outputStream;
        _codeProgress = new CodeProgress();

        if (inputStream.Length > USING_THREAD_MIN_SIZE)
        {
            _thread = new System.Threading.Thread(Decompress);
            _thread.Priority = System.Threading.ThreadPriority.Highest;
            _thread.Start();
        }
        else
        {
            _thread = null;
            Decompress();
        }
    }

    void Decompress()
    {
        try
        {
            SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
            // 프로퍼티 값을 읽는다
            var prob = new byte[5];
            _inputStream.Read(prob, 0, 5);

            var fileLengthBuffer = new byte[8];
            _inputStream.Read(fileLengthBuffer, 0, 8);
            var originFileSize = BitConverter.ToInt64(fileLengthBuffer, 0); // 원본 파일 사이즈

            // 디코딩할 스트림에 프로퍼티 값 설정
            decoder.SetDecoderProperties(prob);
            // 디코딩 작업, 스트림 버퍼 인스턴스를 사용하는 방식
            decoder.Code(_inputStream, _outputStream, _inputStream.Length, originFileSize, _codeProgress);
        }
        catch (Exception ex)
        {
            Error = ex;
        }
    }
    /// <summary>
    /// 인스턴스를 소멸합니다.
    /// </summary>
    public void Dispose()
    {
        if (_thread != null)
        {
            try
            {
                if (_thread.IsAlive)
                    _thread.Join();
            }
            catch (Exception ex)
            {
                Error = ex;
            }
            _thread = null;
        }
    }

    class CodeProgress : SevenZip.ICodeProgress
    {
        public long ProgressInSize { get; private set; }

        public void SetProgress(long inSize, long outSize)
        {
            ProgressInSize = inSize;
        }
    }
}
