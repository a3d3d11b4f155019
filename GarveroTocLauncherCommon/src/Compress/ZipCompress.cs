/*
 * Extracts every entry of a zip into a folder while advancing a caller-owned progress counter.
 */
using System.IO;
using System.IO.Compression;

namespace Garvero.Toc.Launcher.Common.Compress
{
    public class ZipCompress
    {
        /// <summary>
        /// 解压zip到目录（保留子目录，覆盖已有文件），progress按已解压条目的压缩大小累加，解压完时累加到zip文件的大小
        /// </summary>
        public static void UnZip(string zipPath, string destDir, ref long progress)
        {
            long start = progress;
            using ( ZipArchive archive = ZipFile.OpenRead(zipPath) )
            {
                foreach ( ZipArchiveEntry entry in archive.Entries )
                {
                    string path = Path.Combine(destDir, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // Directory entries have an empty Name, so they only get their folder created.
                    if ( !string.IsNullOrEmpty(entry.Name) )
                        entry.ExtractToFile(path, true);
                    progress += entry.CompressedLength;
                }
            }
            // For a 1000-byte zip whose entries compress to 900 bytes, progress ends at
            // start+1000, not start+900.
            progress = start + new FileInfo(zipPath).Length;
        }
    }
}
