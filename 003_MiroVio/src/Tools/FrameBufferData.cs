/*
 * Holds a pointer to frame data with its position, size and edge bounds as plain public fields.
 */
using System;

namespace MiroVio.Tools
{
    class FrameBufferData
    {
        public IntPtr data;
        public int x;
        public int y;
        public int w;
        public int h;
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
