using System.Collections.Generic;
using System.IO;

namespace MelvoLin
{
    public class Utilities
    {
        /// <summary>
        /// Lists the files of a folder whose names hold namePart, as base names without their
        /// extension, sorted; with includeSubfolders the folder's subfolders are searched too.
        /// </summary>
        public List<string> GetFileList(string folder, string namePart, bool includeSubfolders)
        {
            List<string> names = new List<string>();
            if (!Directory.Exists(folder))
            {
                return names;
            }
            SearchOption option = includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            foreach (string file in Directory.GetFiles(folder, "*" + namePart + "*", option))
            {
                names.Add(Path.GetFileNameWithoutExtension(file));
            }
            names.Sort();
            return names;
        }
    }
}
