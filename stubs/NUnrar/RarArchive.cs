// Stand-in for NUnrar's RarArchive/ExtractOptions: extraction is done by the served SharpCompress.
using System;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace NUnrar.Common
{
    [Flags]
    public enum ExtractOptions
    {
        Overwrite = 1
    }
}

namespace NUnrar.Archive
{
    using NUnrar.Common;

    public static class RarArchive
    {
        /// <summary>Extracts every file of the archive at FilePath into DestinationDirectory (entries' folders are not kept).</summary>
        public static void WriteToDirectory(string FilePath, string DestinationDirectory, ExtractOptions Options)
        {
            using (IArchive archive = ArchiveFactory.Open(FilePath))
            {
                archive.WriteToDirectory(DestinationDirectory, new ExtractionOptions { ExtractFullPath = false, Overwrite = (Options & ExtractOptions.Overwrite) != 0 });
            }
        }
    }
}
