namespace RepairSystemPatch
{
    /// <summary>
    /// Bitness of the installed Office; BITNULL when it is not known.
    /// </summary>
    public enum OfficeBits
    {
        BITX86,
        BITX64,
        BITNULL
    }
}
