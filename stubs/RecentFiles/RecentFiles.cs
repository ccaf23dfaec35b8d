// Stand-in for MruStripMenu (a third-party recent-files menu component, not in the source):
// only the members the program calls. The recent files stand as items of the owning menu where
// the given placeholder item is (hidden while the list holds a file), newest first, numbered
// "1 name"; a click calls the handler with the entry's index and file name. The list is kept
// under HKEY_CURRENT_USER\<registry key> as the values File1..FileN.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace RecentFiles
{
    public class MruStripMenu
    {
        public delegate void ClickedHandler(int number, string filename);

        protected readonly List<string> files = new List<string>();
        protected readonly ClickedHandler clicked;
        protected readonly string registryKeyName;
        protected readonly int maxEntries;

        public MruStripMenu(ClickedHandler clickedHandler, string registryKeyName, int maxEntries)
        {
            clicked = clickedHandler;
            this.registryKeyName = registryKeyName;
            this.maxEntries = maxEntries;
        }

        /// <summary>Puts the file first; an entry already listed moves there.</summary>
        public void AddFile(string filename)
        {
            files.RemoveAll(f => string.Equals(f, filename, StringComparison.OrdinalIgnoreCase));
            files.Insert(0, filename);
            if (files.Count > maxEntries)
                files.RemoveRange(maxEntries, files.Count - maxEntries);
            Refresh();
        }

        public void RemoveFile(int number)
        {
            if (number >= 0 && number < files.Count)
                files.RemoveAt(number);
            Refresh();
        }

        public void SetFirstFile(int number)
        {
            if (number > 0 && number < files.Count)
                AddFile(files[number]);
        }

        public void LoadFromRegistry()
        {
            files.Clear();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(registryKeyName))
                for (int i = 1; key != null && i <= maxEntries; i++)
                {
                    string file = key.GetValue("File" + i) as string;
                    if (!string.IsNullOrEmpty(file))
                        files.Add(file);
                }
            Refresh();
        }

        public void SaveToRegistry()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(registryKeyName))
                for (int i = 1; i <= maxEntries; i++)
                {
                    if (i <= files.Count)
                        key.SetValue("File" + i, files[i - 1]);
                    else
                        key.DeleteValue("File" + i, false);
                }
        }

        protected virtual void Refresh() { }
    }

    public class MruStripMenuInline : MruStripMenu
    {
        private readonly ToolStripMenuItem owningMenu, placeholder;
        private readonly List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();

        public MruStripMenuInline(ToolStripMenuItem owningMenu, ToolStripMenuItem recentFileMenuItem, ClickedHandler clickedHandler, string registryKeyName, int maxEntries)
            : base(clickedHandler, registryKeyName, maxEntries)
        {
            this.owningMenu = owningMenu;
            placeholder = recentFileMenuItem;
        }

        protected override void Refresh()
        {
            foreach (ToolStripMenuItem item in items)
                owningMenu.DropDownItems.Remove(item);
            items.Clear();
            int at = owningMenu.DropDownItems.IndexOf(placeholder) + 1;
            for (int i = 0; i < files.Count; i++)
            {
                int number = i;
                string file = files[i];
                var item = new ToolStripMenuItem("&" + (i + 1) + " " + file, null, (s, e) => clicked(number, file));
                items.Add(item);
                owningMenu.DropDownItems.Insert(at + i, item);
            }
            placeholder.Visible = files.Count == 0;
        }
    }
}
