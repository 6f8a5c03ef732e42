using System;
using System.IO;
using System.Security.Cryptography;

namespace TorveRex.Bizlogic.Common
{
    public static class FileOpi
    {
        /// <summary>The file's MD5 in hex; "" when the file does not exist.</summary>
        public static string HashFile(string path)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(path))).Replace("-", "");
            }
        }

        public static void Delete(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }

    public static class DirectoryOpi
    {
        /// <summary>Whether the folder exists; it is created when it does not. The flag is not used.</summary>
        public static bool Exists(string path, bool reserved)
        {
            bool exists = Directory.Exists(path);
            Directory.CreateDirectory(path);
            return exists;
        }
    }
}
