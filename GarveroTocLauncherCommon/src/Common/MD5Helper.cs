/*
 * Computes MD5 digests with System.Security.Cryptography.MD5, creating a new hasher for each call.
 * The text method returns the raw 16-byte digest of the UTF-8 bytes. The byte-array and file
 * methods return it as 32 lowercase hex characters and give an empty string for null input or a
 * missing file.
 */
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Garvero.Toc.Launcher.Common.Common
{
    public class MD5Helper
    {
        /// <summary>
        /// 获取文本MD5
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[] GetMD5String(string input)
        {
            // Returns raw digest bytes, not a hex string; a null input makes
            // Encoding.UTF8.GetBytes throw an ArgumentNullException.
            byte[] buffer = null;
            using ( MD5 md5Hash = MD5.Create() )
            {
                buffer = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            }

            return buffer;
        }

        /// <summary>
        /// 获取md5
        /// </summary>
        /// <param name="srcArr"></param>
        /// <returns></returns>
        public static string GetMD5Bytes(byte[] srcArr)
        {
            if ( null == srcArr )
                return "";

            StringBuilder sBuilder = new StringBuilder();
            using ( MD5 md5Hash = MD5.Create() )
            {
                byte[] arrData = md5Hash.ComputeHash(srcArr);
                for ( int i = 0; i < arrData.Length; i++ )
                {
                    // "x2" writes each byte as two lowercase hex digits, so the 16-byte digest
                    // always gives 32 characters.
                    sBuilder.Append(arrData[i].ToString("x2"));
                }
            }
            return sBuilder.ToString();
        }

        /// <summary>
        /// 获取md5
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetMD5File(string filePath)
        {
            if ( File.Exists(filePath) )
            {
                StringBuilder sBuilder = new StringBuilder();
                using ( MD5 md5Hash = MD5.Create() )
                {
                    using ( FileStream fs = File.OpenRead(filePath) )
                    {
                        // Hashes the stream as it is read, so the whole file is never held in
                        // memory; the result equals GetMD5Bytes on the file's contents.
                        byte[] arrData = md5Hash.ComputeHash(fs);
                        for ( int i = 0; i < arrData.Length; i++ )
                        {
                            sBuilder.Append(arrData[i].ToString("x2"));
                        }
                        fs.Close();
                    }
                }
                return sBuilder.ToString();
            }

            return "";
        }
    }
}
