using System;

namespace RalvaRia.ObteRix
{
    /// <summary>
    /// The program's shared helpers (icons, message boxes, wait window, JSON/Base64/GZip, lookups
    /// of students and groups). Called as RalvaRia.ObteRix.StaticFunctionHelper and, under the
    /// namespace's other name, DSUtil.StaticFunctionHelper.
    /// </summary>
    public static partial class StaticFunctionHelper
    {
        /// <summary>A resource file listed in the subject-tool list: its name and local path.</summary>
        public class FileListObject
        {
            public string ResourceName { get; set; }
            public string ResourcePath { get; set; }
            public Enumeration.SourceType ResourceType { get; set; }
            public string ThumbPath { get; set; }
        }
    }
}
