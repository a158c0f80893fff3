namespace RalvaRia.ObteRix
{
    /// <summary>The registry hive a key is read from or written to.</summary>
    public enum WRegisterRootKeyType { HkeyClassesRoot, HkeyCurrentConfig, HkeyCurrentUser, HkeyLocalMachine }

    /// <summary>The kind of a registry value, mapped onto RegistryValueKind by RegUtil.</summary>
    public enum RegValueKind { Unknown, String, ExpandString, Binary, DWord, MultiString, QWord }
}
