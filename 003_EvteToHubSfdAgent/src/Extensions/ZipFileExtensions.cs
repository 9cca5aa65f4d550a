using System;
using System.IO;
using System.IO.Compression;

namespace EvteTo.Hub.SfdAgent.Extensions
{
    public static class ZipFileExtensions
    {
        /// <summary>
        /// Extracts all of the files in the zip archive to a directory on the file system.
        /// Also allows to specify if we want to overwrite the existing entries or not
        /// </summary>
        /// <param name="source">The zip archive to extract files from.</param>
        /// <param name="destinationDirectoryName">The path to the directory to place the extracted files in. You can specify either an absolute or a relative path.</param>
        public static void ExtractToDirectory(this ZipArchive source, string destinationDirectoryName, OverwriteMode overwriteMode)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (destinationDirectoryName == null)
            {
                throw new ArgumentNullException(nameof(destinationDirectoryName));
            }

            foreach (ZipArchiveEntry entry in source.Entries)
            {
                entry.ExtractEntry(destinationDirectoryName, overwriteMode);
            }
        }

        /// <summary>
        /// Extract a <see cref="ZipArchiveEntry"/> to a given directory.
        /// Also allows to specify if we want to overwrite the existing entries or not
        /// </summary>
        /// <param name="source">The <see cref="ZipArchiveEntry"/> to extract.</param>
        /// <param name="destinationDirectoryName">The directory to extract the entry to.</param>
        /// <param name="overwriteMode">Ovewrite Mode</param>
        private static void ExtractEntry(this ZipArchiveEntry source, string destinationDirectoryName, OverwriteMode overwriteMode)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (destinationDirectoryName == null)
            {
                throw new ArgumentNullException(nameof(destinationDirectoryName));
            }

            // ensure the destination (always) ends with a directory separator character
            string destinationDirectoryFullPath = Directory.CreateDirectory(destinationDirectoryName).FullName;
            if (!destinationDirectoryFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                destinationDirectoryFullPath += Path.DirectorySeparatorChar;
            }

            // GetFullPath resolves ".." segments in the entry name, so the prefix check below sees
            // the real target path.
            string fileFullPath = Path.GetFullPath(Path.Combine(destinationDirectoryFullPath, source.FullName));

            // Rejects entries whose resolved path leaves the destination. The trailing separator
            // added above keeps a sibling such as "out2" from matching the prefix "out".
            if (!fileFullPath.StartsWith(destinationDirectoryFullPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("ZipArchiveEntry: ExtractingResultsInOutside");
            }

            // An entry name ending in a separator resolves to an empty file name and is treated as
            // a directory entry, which must hold no data.
            if (Path.GetFileName(fileFullPath).Length == 0)
            {
                // if it is a directory entry
                // check if there is data
                if (source.Length != 0)
                {
                    throw new IOException("ZipArchiveEntry: DirectoryNameWithData");
                }

                Directory.CreateDirectory(fileFullPath);
            }
            else
            {
                // Parent folders are created first because ExtractToFile does not create them.
                Directory.CreateDirectory(Path.GetDirectoryName(fileFullPath));

                switch (overwriteMode)
                {
                    // Existing files are kept as they are; only missing files are written.
                    case OverwriteMode.Never:
                        if (!File.Exists(fileFullPath))
                        {
                            source.ExtractToFile(fileFullPath);
                        }
                        break;
                    case OverwriteMode.Always:
                        source.ExtractToFile(fileFullPath, true);
                        break;
                    // Replaces a file only when the entry's timestamp is later than the file's
                    // last write time. The entry time is a DateTimeOffset, so the two are compared
                    // as absolute instants.
                    case OverwriteMode.Newer:
                        if (!File.Exists(fileFullPath) || File.GetLastWriteTime(fileFullPath) < source.LastWriteTime)
                        {
                            source.ExtractToFile(fileFullPath, true);
                        }
                        break;
                    // Any other mode value extracts nothing for file entries, while directory
                    // entries are still created.
                    default:
                        break;
                }
            }
        }
    }
}
