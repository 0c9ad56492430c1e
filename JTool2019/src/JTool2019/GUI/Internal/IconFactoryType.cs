namespace JTool.Internal
{
    /// <summary>
    /// Icon kinds: drive types first, then the open and closed folder.
    /// </summary>
    internal enum IconFactoryType
    {
        UnknownDrive,
        HardDisk,
        RemovableDisk,
        DiscDrive,
        RAMDisk,
        NetworkStorage,
        NoRootDrive,
        FolderOpen,
        FolderClose
    }
}
