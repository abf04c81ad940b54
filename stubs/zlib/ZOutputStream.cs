// Stands in for the zlib.net package's ZOutputStream and zlibConst (not served here); the zlib
// work is handed on to DotNetZip's ZlibStream.
using System;
using System.IO;
using Ionic.Zlib;

namespace zlib
{
    public sealed class zlibConst
    {
        public const int Z_DEFAULT_COMPRESSION = -1;
    }

    /// <summary>
    /// Writes zlib data into a target stream: without a level, what is written is inflated into
    /// the target; with a level, it is deflated. Each write hands all the output it makes on to
    /// the target. Close finishes the data unless the target is already closed.
    /// </summary>
    public class ZOutputStream : Stream
    {
        private readonly Stream target;
        private ZlibStream z;

        public ZOutputStream(Stream output)
        {
            target = output;
            z = new ZlibStream(output, CompressionMode.Decompress);
        }

        public ZOutputStream(Stream output, int level)
        {
            target = output;
            z = new ZlibStream(output, CompressionMode.Compress,
                level == zlibConst.Z_DEFAULT_COMPRESSION ? CompressionLevel.Default : (CompressionLevel)level);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            z.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            z.Flush();
        }

        public override void Close()
        {
            if (z != null && target.CanWrite)
                z.Close();
            z = null;
            base.Close();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return z != null; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
