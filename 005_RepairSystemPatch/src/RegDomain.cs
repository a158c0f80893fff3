namespace RepairSystemPatch
{
    /// <summary>
    /// The registry hive RegisterHelper reads from.
    /// </summary>
    public enum RegDomain
    {
        ClassesRoot,
        CurrentUser,
        LocalMachine
    }
}
