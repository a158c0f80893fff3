using System;

namespace RalvaRia.SyreMex.Data
{
    /// <summary>The id text of the classroom records (32 hex digits, no dashes).</summary>
    public static class GuidText
    {
        public static string GetGuidString(this Guid guid)
        {
            return guid.ToString("N");
        }
    }
}
