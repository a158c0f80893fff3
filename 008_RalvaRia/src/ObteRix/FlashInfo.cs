using System;
using System.IO;
using System.IO.Compression;

namespace RalvaRia.ObteRix
{
    /// <summary>
    /// The stage size of a Flash movie, read from its SWF header ("FWS" plain or "CWS" zlib
    /// compressed): the frame rectangle in twips, given here in pixels. Width and Height stay 0
    /// when the file is missing or is not a SWF.
    /// </summary>
    public class FlashInfo
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public FlashInfo(string path)
        {
            try
            {
                byte[] head = File.ReadAllBytes(path);
                if (head.Length < 9) return;
                string sig = System.Text.Encoding.ASCII.GetString(head, 0, 3);
                byte[] body;
                if (sig == "FWS")
                {
                    body = new byte[head.Length - 8];
                    Array.Copy(head, 8, body, 0, body.Length);
                }
                else if (sig == "CWS")
                {
                    // After the 8-byte header comes a zlib stream: 2 header bytes, then deflate.
                    using (var ms = new MemoryStream(head, 10, head.Length - 10))
                    using (var z = new DeflateStream(ms, CompressionMode.Decompress))
                    {
                        body = new byte[32];
                        int read = 0, n;
                        while (read < body.Length && (n = z.Read(body, read, body.Length - read)) > 0) read += n;
                    }
                }
                else
                {
                    return;
                }
                // RECT: 5 bits of field size, then Xmin, Xmax, Ymin, Ymax in twips (1/20 pixel).
                int nbits = body[0] >> 3;
                int[] v = new int[4];
                int bit = 5;
                for (int i = 0; i < 4; i++)
                {
                    int value = 0;
                    for (int b = 0; b < nbits; b++, bit++)
                    {
                        value = (value << 1) | ((body[bit / 8] >> (7 - bit % 8)) & 1);
                    }
                    v[i] = value;
                }
                Width = (v[1] - v[0]) / 20;
                Height = (v[3] - v[2]) / 20;
            }
            catch (Exception ex)
            {
                InfoLog.write("FlashInfo: " + ex.Message, true);
            }
        }
    }
}
