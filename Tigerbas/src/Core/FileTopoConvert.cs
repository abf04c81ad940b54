/*
 * Stores a topology structure, and optionally voice data, in files made of a 4-byte little-endian
 * length of the uncompressed data followed by a zlib stream. ZWrite and ZRead handle that
 * container. TopomatToFile serializes the structure and keeps a copy in the static topoBytes.
 * MergeTopoAndVioceTracer later joins that copy with voice data into one file, so it depends on
 * TopomatToFile having run earlier in the same process. FiletoTopomatStruct and
 * GetMergeTopoAndVioceTracer read files back through ZRead.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Tiger.bas.Core
{
    public class FileTopoConvert
    {

        /// <summary>
        /// TOPO与语音提示合并文件的总缓冲
        /// </summary>
        public static byte[] topoBytes;
        
        /// <summary>
        /// ZLib读取文件
        /// </summary>
        /// <param name="filename">文件路径</param>
        /// <returns></returns>
        static byte[] ZRead(string filename)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Compressed bytes written into this stream come out decompressed in the
                // MemoryStream.
                zlib.ZOutputStream zstream = new zlib.ZOutputStream(stream);
                Int32 length = 0;
                byte[] buf;
                try
                {
                    byte[] cache = File.ReadAllBytes(filename);
                    if (cache.Length < 4)
                        throw new InvalidDataException("File is too short.");
                    // Assembles the header little-endian, so bytes 2C 01 00 00 give 300.
                    length = (cache[0] + (cache[1] << 8) + (cache[2] << 16) + (cache[3] << 24));
                    zstream.Write(cache, 4, cache.Length - 4);
                    zstream.Flush();
                    // The header may not claim more bytes than decompression produced; a negative
                    // value comes from a fourth byte of 0x80 or above.
                    if (length < 0 || length > stream.Length)
                        throw new InvalidDataException("Length header does not match the file data.");
                    buf = new byte[length];
                    // Copies only the first length bytes because GetBuffer returns the whole
                    // backing array, which can be longer than the data.
                    for (int i = 0; i < length; i++)
                        buf[i] = (stream.GetBuffer())[i];
                }
                finally
                {
                    stream.Close();
                    zstream.Close();
                }
                return buf;
            }
        }

        
        /// <summary>
        /// ZLib写入文件
        /// </summary>
        /// <param name="filename">文件路径</param>
        /// <param name="buf">要写入的缓冲区</param>
        static void ZWrite(string filename, byte[] buf)
        {
            FileStream fs = new FileStream(filename, FileMode.Create);
            zlib.ZOutputStream zstream = new zlib.ZOutputStream(fs, zlib.zlibConst.Z_DEFAULT_COMPRESSION);
            try
            {
                // The length header goes into the file uncompressed, ahead of the zlib data,
                // matching the four bytes ZRead strips off.
                fs.WriteByte((Byte)(buf.Length & 0xff));
                fs.WriteByte((Byte)((buf.Length >> 8) & 0xff));
                fs.WriteByte((Byte)((buf.Length >> 16) & 0xff));
                fs.WriteByte((Byte)((buf.Length >> 24) & 0xff));

                zstream.Write(buf, 0, buf.Length);
                zstream.Flush();
            }
            finally
            {
                // The zlib stream is closed before the file so its remaining compressed output
                // reaches the file.
                zstream.Close();
                fs.Close();
            }
        }
        /// <summary>
        /// 读取合并后的文件到二进制缓冲区
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static byte[] GetMergeTopoAndVioceTracer(string filename)
        {
            // Returns the decompressed bytes unparsed, so a merged file yields its voice-length
            // prefix, topology and voice data together.
            return ZRead(filename);
        }

        /// <summary>
        /// 文件转结构体
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static Topo_S.topomatStruct_t FiletoTopomatStruct(string filename)
        {
            Topo_S.topomatStruct_t topomatStruct=new Topo_S.topomatStruct_t();
           
                byte[] buffer = ZRead(filename);
                int index = 0;
                // Parsing starts at offset 0 of the decompressed buffer; exceptions from ZRead
                // reach the caller.
                topomatStruct.FromBytes(buffer, ref index);
            
            return topomatStruct;
        }

        /// <summary>
        /// TOPO结构体转文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="topomatStruct"></param>
        /// <returns></returns>
        public static bool TopomatToFile(string filename, ref Topo_S.topomatStruct_t topomatStruct)
        {
            byte[] buffer = topomatStruct.ToBytes();

            // topoBytes is replaced before the checks below, so an empty result or a .sap name
            // still updates it.
            topoBytes = new byte[buffer.Length];
            System.Array.ConstrainedCopy(buffer, 0, topoBytes, 0, topoBytes.Length);
            if (buffer.Length == 0)
                return false;
            // For names ending in .sap nothing is written here and false is returned;
            // DownloadVoiceTracer is started while the topology stays in topoBytes.
            if (filename.EndsWith(".sap"))
            {
                Tiger.bas.Manager.DevManager.CurrentPresetInfo.DownloadVoiceTracer();
                return false;
            }

            ZWrite(filename, buffer);
            return true;
        }

        /// <summary>
        /// 将两个文件合并为一个文件并输出
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool MergeTopoAndVioceTracer(string filename, byte[] data)
        {
            if (topoBytes == null || topoBytes.Length == 0)
                return false;
            // Inner layout: 4-byte voice length in machine byte order, then topology, then voice.
            // With 100 topology bytes and 50 voice bytes, finalbytes is 154 long, and the topology
            // length is 154 - 4 - 50.
            int voicelen = data.Length;
            byte[] buff = BitConverter.GetBytes(voicelen);

            byte[] finalbytes = new byte[buff.Length + topoBytes.Length + data.Length];

            System.Array.ConstrainedCopy(buff, 0, finalbytes, 0, buff.Length);
            System.Array.ConstrainedCopy(topoBytes, 0, finalbytes, buff.Length, topoBytes.Length);
            System.Array.ConstrainedCopy(data, 0, finalbytes, buff.Length + topoBytes.Length, data.Length);
            // ZWrite adds its own outer length header, 154 in that example, around this block.
            ZWrite(filename, finalbytes);
            return true;
        }
    }
}
