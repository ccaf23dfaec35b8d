using System;
using System.IO;

namespace Support
{
    /// <summary>Size of a folder, as ImportProcess.CheckDrive asks for it.</summary>
    internal class Folder
    {
        /// <summary>
        /// Returns the size of the files in path (and its subfolders when recurse is set) in
        /// binary gigabytes. A failure is handed back in err, whose InnerException is then set.
        /// </summary>
        public double GetDirSize(string path, bool recurse, ref Exception err)
        {
            try
            {
                long bytes = 0;
                foreach (FileInfo file in new DirectoryInfo(path).GetFiles("*", recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                {
                    bytes += file.Length;
                }
                return Math.Round(bytes / Math.Pow(1024, 3), 4);
            }
            catch (Exception ex)
            {
                err = new Exception(ex.Message, ex);
                return 0;
            }
        }
    }
}
