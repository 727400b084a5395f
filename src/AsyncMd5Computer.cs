/*
 * Hashes a stream with MD5 into a 32-character lowercase hex string, on a highest-priority
 * background thread when the stream is over 1 MiB and inside the constructor otherwise. Callers
 * poll IsDone, then read Md5 or Error; Dispose joins the thread, blocking until hashing ends.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class AsyncMd5Computer : IDisposable
{
    const long USING_THREAD_MIN_SIZE = 1024 * 1024;

    readonly Stream _inputStream;
    Thread _thread;

    public AsyncMd5Computer(Stream inputStream)
    {
        this._inputStream = inputStream;

        // Reading Length needs a seekable stream; at 1 MiB or less the hash is finished before the
        // constructor returns.
        if (inputStream.Length > USING_THREAD_MIN_SIZE)
        {
            this._thread = new Thread(this.Compute);
            this._thread.Priority = ThreadPriority.Highest;
            this._thread.Start();
        }
        else
        {
            this._thread = null;
            this.Compute();
        }
    }

    public bool IsDone
    {
        get
        {
            if (this._thread == null) return true;

            if (this._thread.IsAlive == false)
            {
                // Clears _thread once the worker has ended, so later calls return true at once.
                this.Dispose();
                return true;
            }
            else return false;
        }
    }

    public Exception Error { get; private set; }

    public string Md5 { get; private set; }

    void Compute()
    {
        try
        {
            byte[] hashBytes;
            using (var md5CryptoServiceProvider = new MD5CryptoServiceProvider())
            {
                hashBytes = md5CryptoServiceProvider.ComputeHash(this._inputStream);
            }

            var sb = new StringBuilder(hashBytes.Length);
            for (int i = 0; i < hashBytes.Length; ++i)
            {
                // Two lowercase hex digits per byte, e.g. 0x0A gives "0a".
                sb.Append(Convert.ToString(hashBytes[i], 16).PadLeft(2, '0'));
            }
            this.Md5 = sb.ToString().PadLeft(32, '0');
        }
        catch (Exception e)
        {
            // Stored, not thrown, so a failure leaves Md5 null.
            this.Error = e;
        }
    }

    public void Dispose()
    {
        if (this._thread != null)
        {
            try
            {
                if (this._thread.IsAlive)
                {
                    this._thread.Join();
                }
            }
            catch (Exception e)
            {
                this.Error = e;
            }
            this._thread = null;
        }
    }
}
