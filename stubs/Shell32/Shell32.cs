// Stand-in for Shell32, the COM interop of the Windows shell (Shell.NameSpace, Folder.ParseName,
// Folder.GetDetailsOf), which Mono does not have: only the members the program calls, handing
// each on to System.IO. The detail columns are those of the shell's file view: 0 name, 1 size,
// 2 type, 3 date modified, 4 date created, 5 date accessed, 6 attributes; others are empty.
using System.IO;

namespace Shell32
{
    public interface Shell
    {
        Folder NameSpace(object vDir);
    }

    public class ShellClass : Shell
    {
        public Folder NameSpace(object vDir)
        {
            return Directory.Exists(vDir as string) ? new Folder(new DirectoryInfo((string)vDir)) : null;
        }
    }

    public class Folder
    {
        readonly DirectoryInfo dir;

        internal Folder(DirectoryInfo dir) { this.dir = dir; }

        public FolderItem ParseName(string bName)
        {
            FileInfo file = new FileInfo(Path.Combine(dir.FullName, bName));
            return file.Exists ? new FolderItem(file) : null;
        }

        public string GetDetailsOf(object vItem, int iColumn)
        {
            FileInfo f = (vItem as FolderItem)?.File;
            if (f == null)
                return "";
            switch (iColumn)
            {
                case 0: return f.Name;
                case 1: return f.Length.ToString();
                case 2: return f.Extension;
                case 3: return f.LastWriteTime.ToString();
                case 4: return f.CreationTime.ToString();
                case 5: return f.LastAccessTime.ToString();
                case 6: return f.Attributes.ToString();
                default: return "";
            }
        }
    }

    public class FolderItem
    {
        internal readonly FileInfo File;

        internal FolderItem(FileInfo file) { File = file; }
    }
}
