using System;
using System.IO;
using System.Text;
using SharpCompress.Compressors.LZMA;
using zlib;

namespace ViewDwsTool
{
    /// <summary>
    /// Reads a movie's stage size from its SWF header: "FWS" (plain), "CWS" (zlib after byte 8) or
    /// "ZWS" (LZMA after byte 12), then the stage RECT, whose values are in twips (1/20 pixel).
    /// Throws on a file that is not a SWF; ShockWaveUserControl.SetMovie then takes 720×540.
    /// </summary>
    public class FlashInfo
    {
        public int Width { get; private set; }

        public int Height { get; private set; }

        public FlashInfo(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                BinaryReader reader = new BinaryReader(fs);
                string signature = Encoding.ASCII.GetString(reader.ReadBytes(3));
                reader.ReadByte(); // version
                uint fileLength = reader.ReadUInt32();
                Stream body;
                if (signature == "FWS")
                {
                    body = fs;
                }
                else if (signature == "CWS")
                {
                    body = ZInflater.Open(fs);
                }
                else if (signature == "ZWS")
                {
                    uint compressedLength = reader.ReadUInt32();
                    byte[] properties = reader.ReadBytes(5);
                    body = new LzmaStream(properties, fs, compressedLength, fileLength - 8);
                }
                else
                {
                    throw new InvalidDataException("not a SWF file");
                }

                // RECT: 5 bits Nbits, then Xmin, Xmax, Ymin, Ymax as signed Nbits-bit values.
                byte[] rect = new byte[17];
                int read = 0, n;
                while (read < rect.Length && (n = body.Read(rect, read, rect.Length - read)) > 0)
                {
                    read += n;
                }
                int bit = 0;
                int nbits = (int)ReadBits(rect, ref bit, 5, read);
                long xmin = ReadSigned(rect, ref bit, nbits, read);
                long xmax = ReadSigned(rect, ref bit, nbits, read);
                long ymin = ReadSigned(rect, ref bit, nbits, read);
                long ymax = ReadSigned(rect, ref bit, nbits, read);
                Width = (int)((xmax - xmin) / 20);
                Height = (int)((ymax - ymin) / 20);
            }
        }

        private static long ReadBits(byte[] data, ref int bit, int count, int length)
        {
            long value = 0;
            for (int i = 0; i < count; i++, bit++)
            {
                if (bit / 8 >= length)
                {
                    throw new EndOfStreamException("SWF header too short");
                }
                value = (value << 1) | (uint)((data[bit / 8] >> (7 - bit % 8)) & 1);
            }
            return value;
        }

        private static long ReadSigned(byte[] data, ref int bit, int count, int length)
        {
            long value = ReadBits(data, ref bit, count, length);
            if (count > 0 && (value & (1L << (count - 1))) != 0)
            {
                value -= 1L << count;
            }
            return value;
        }
    }
}

namespace zlib
{
    // Stands in for the zlib library that ShockWaveUserControl.cs names (`using zlib;`); it is not
    // that library. It reads a zlib stream (2-byte header, deflate data) with System.IO.Compression.
    public static class ZInflater
    {
        public static Stream Open(Stream source)
        {
            int cmf = source.ReadByte();
            int flg = source.ReadByte();
            if ((cmf & 0x0F) != 8 || ((cmf << 8) | flg) % 31 != 0 || (flg & 0x20) != 0)
            {
                throw new InvalidDataException("not a zlib stream");
            }
            return new System.IO.Compression.DeflateStream(source, System.IO.Compression.CompressionMode.Decompress, true);
        }
    }
}
