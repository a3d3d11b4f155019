/*
 * Static file-system helpers built on System.IO for listing, naming, creating, copying and
 * deleting files and folders. The path-string helpers turn backslashes into forward slashes only
 * for their own calculations. CopyFiles uses GetFiles for the recursive listing, then GetFileName
 * and CreateFolder to rebuild each file's relative folder under the destination.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Garvero.Toc.Launcher.Common.Common
{
    public class FileHelper
    {
        /// <summary>
        /// Returns null, not an empty list, when dirPath does not exist; otherwise lists this
        /// folder's matching files first and then, if recursive, each subfolder's files
        /// depth-first.
        /// </summary>
        public static List<string> GetFiles(string dirPath, string filter, bool recursive)
        {
            List<string> files = null;
            if ( Directory.Exists(dirPath) )
            {
                files = new List<string>(Directory.GetFiles(dirPath, filter));
                if ( recursive )
                {
                    foreach ( string subDir in Directory.GetDirectories(dirPath) )
                        files.AddRange(GetFiles(subDir, filter, recursive));
                }
            }

            return files;
        }

        public static string GetFileName(string path, bool includeExtension)
        {
            // Example: "a\\b\\c.txt" becomes "a/b/c.txt", with begIndex 4 and dotIndex 5, giving
            // "c" without the extension and "c.txt" with it. A dot that only appears before the
            // last slash, as in "./dir/file", counts as no extension and gives "file".
            string tempPath = path.Replace('\\', '/');
            int begIndex = tempPath.LastIndexOf('/') + 1;
            int dotIndex = tempPath.LastIndexOf('.');
            int endIndex = dotIndex - 1;
            if ( includeExtension || dotIndex < begIndex )
                endIndex = tempPath.Length - 1;
            return tempPath.Substring(begIndex, endIndex - begIndex + 1);
        }

        public static string GetParentPath(string path)
        {
            string tempPath = path.Replace('\\', '/');
            // Keeps the trailing slash, so "./cache/game.conf" gives "./cache/"; a path with no
            // slash gives an empty string.
            return tempPath.Substring(0, tempPath.LastIndexOf('/') + 1);
        }

        public static void CreateFolder(string path, bool recreate, bool recursive)
        {
            if ( recreate && Directory.Exists(path) )
            {
                // With recursive false, a non-empty folder makes Directory.Delete throw an
                // IOException.
                Directory.Delete(path, recursive);
            }

            if ( !Directory.Exists(path) )
            {
                Directory.CreateDirectory(path);
            }
        }

        public static void CreateFile(string path, bool recreate)
        {
            if ( recreate )
            {
                // File.Delete does not throw when the file is missing, so recreate also works for
                // new paths.
                File.Delete(path);
                File.Create(path).Dispose();
                return;
            }

            if (!File.Exists(path))
                File.Create(path).Dispose();
        }

        public static void DeleteFile(string path)
        {
            if ( File.Exists(path) )
                File.Delete(path);
        }

        public static void CopyFiles(string srcPath, string destPath, string filter, ref long progress)
        {
            // A missing source folder makes GetFiles return null, which is replaced by an empty
            // list so nothing is copied.
            foreach ( string file in GetFiles(srcPath, "*.*", true) ?? new List<string>() )
            {
                // filter is a plain substring tested against the full path, not a wildcard; any
                // file whose path contains it is skipped.
                if ( !string.IsNullOrEmpty(filter) && file.Contains(filter) )
                    continue;

                string fileName = GetFileName(file, true);
                // subPath is the folder part between srcPath and the file name, e.g. srcPath
                // "src/" and file "src/sub/a.txt" give "sub/". destPath must end with a separator
                // because the parts are joined by plain concatenation.
                string subPath = file.Substring(srcPath.Length, file.Length - srcPath.Length - fileName.Length);
                CreateFolder(destPath + subPath, false, false);
                // Existing destination files are overwritten.
                File.Copy(file, destPath + subPath + fileName, true);
                // progress grows by each copied file's size in bytes and is never reset here.
                progress += new FileInfo(file).Length;
            }
        }

        public static void CopyFiles(string srcPath, string destPath, string filter)
        {
            foreach ( string file in GetFiles(srcPath, "*.*", true) ?? new List<string>() )
            {
                if ( !string.IsNullOrEmpty(filter) && file.Contains(filter) )
                    continue;

                string fileName = GetFileName(file, true);
                string subPath = file.Substring(srcPath.Length, file.Length - srcPath.Length - fileName.Length);
                CreateFolder(destPath + subPath, false, false);
                File.Copy(file, destPath + subPath + fileName, true);
            }
        }

        /// <summary>
        /// Empties the folder but keeps the folder itself; a missing folder is ignored.
        /// </summary>
        public static void DeleteFiles(string srcPath)
        {
            if ( !Directory.Exists(srcPath) )
                return;

            string[] files = Directory.GetFiles(srcPath, "*.*");
            if ( null != files && files.Length > 0 )
            {
                foreach ( string file in files )
                    FileHelper.DeleteFile(file);
            }

            string[] dirs = Directory.GetDirectories(srcPath);
            if ( null != dirs && dirs.Length > 0 )
            {
                foreach ( string dir in dirs )
                    Directory.Delete(dir, true);
            }
        }
    }
}
