// Stand-in for H264Decoder.H264Decoder (not the real decoder). It decodes nothing: DecodeFrame
// returns null, which the caller treats as "no picture yet", and the size stays 0 x 0.
namespace H264Decoder
{
    public class H264Decoder
    {
        public bool Initialized { get; private set; }

        public void Initialize() { Initialized = true; }

        public byte[] DecodeFrame(byte[] frame, int length) { return null; }

        public int GetWidth() { return 0; }

        public int GetHeight() { return 0; }
    }
}
