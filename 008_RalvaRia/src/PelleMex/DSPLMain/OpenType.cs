/*
 * Holds what to open as a path plus a numeric Type, and both a new instance and ClearALL give Type
 * 0 with an empty path.
 */
using System;

namespace RalvaRia.PelleMex.DSPLMain
{
    public class OpenType
    {
        private string path;

        public string Path
        {
            get { return path; }
            set { path = value; }
        }
        private int type;

         /// <summary>
        /// 1课程，2 素材，0:默认打开
        /// </summary>
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// Copies both values from another instance, which must not be null.
        /// </summary>
        internal void CopyALL(OpenType s_opentype)
        {
            this.Type = s_opentype.Type;
            this.path = s_opentype.Path;
        }
        internal void ClearALL()
        {
            this.Type = 0;
            this.path = string.Empty;
        }
        public OpenType()
        {
            path = string.Empty;
        }
    }
}
