// Stand-in for the Android platform (Xamarin.Android binding): Android.OS.StatFs, read from the host's drive.
using System;
using System.IO;

namespace Android.OS
{
    /// <summary>
    /// The space of the file system that holds a path.
    /// </summary>
    public partial class StatFs : Java.Lang.Object
    {
        private const long Block = 4096;
        private DriveInfo drive;

        /// <summary>Reads the space of the file system of <paramref name="path"/>.</summary>
        public StatFs(string path)
        {
            Restat(path);
        }

        /// <summary>Reads the space again.</summary>
        public void Restat(string path)
        {
            drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path)));
        }

        /// <summary>The size of a block.</summary>
        public long BlockSizeLong => Block;

        /// <summary>The size of a block.</summary>
        public int BlockSize => (int)Block;

        /// <summary>The number of blocks.</summary>
        public long BlockCountLong => drive.TotalSize / Block;

        /// <summary>The number of blocks.</summary>
        public int BlockCount => (int)Math.Min(int.MaxValue, BlockCountLong);

        /// <summary>The number of free blocks that the app may use.</summary>
        public long AvailableBlocksLong => drive.AvailableFreeSpace / Block;

        /// <summary>The number of free blocks that the app may use.</summary>
        public int AvailableBlocks => (int)Math.Min(int.MaxValue, AvailableBlocksLong);

    }
}
