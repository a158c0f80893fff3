// Stand-in for HCWebP.HCWebPTool, a WebP decoder (not the real library). It decodes no WebP:
// Decode hands the bytes to System.Drawing, which reads the formats GDI+ knows (so a JPEG or PNG
// saved under a .webp name still loads) and throws for real WebP data, as a failed decode would.
using System;
using System.Drawing;
using System.IO;

namespace HCWebP
{
    public class HCWebPTool : IDisposable
    {
        public Bitmap Decode(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                return new Bitmap(Image.FromStream(ms));
            }
        }

        public void Dispose() { }
    }
}
