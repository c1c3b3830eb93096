using System;
using System.Collections.Generic;
using PelsaNex.Controls.Containers;
using PelsaNex.Utils.Design;
using PelsaNex.Utils.Threading;
using FileData = PelsaNex.Controls.Containers.CoreControl.FileData;

namespace PelsaNex.Controls.Imaging
{
    /// <summary>
    /// Edits of a ThumbnailBar's tiles. A bar connected to a CoreControl edits the core's list (files are
    /// copied into the album, deleted, duplicated, moved) and then shows the core's list anew; a bar
    /// without a core edits its own list.
    /// </summary>
    public static class ThumbnailsOperations
    {
        private static List<CoreControl.cSingleElement> CoreList(CoreControl core, int type, out CoreControl.cElementsInfo info)
        {
            switch (type)
            {
                case 0: info = core.Picture.Info; return core.Picture.iPictureList;
                case 1: info = core.Ornament.Info; return core.Ornament.iOrnamentList;
                default: info = core.Template.Info; return core.Template.iTemplateList;
            }
        }

        /// <summary>The core's FileData list of the bar's type (0 pictures, 1 ornaments, 2 pages).</summary>
        public static List<FileData> CoreFileDataList(CoreControl core, int type)
        {
            switch (type)
            {
                case 0: core.Picture.CreateFileDataList(); return core.Picture.FileDataList;
                case 1: core.Ornament.CreateFileDataList(); return core.Ornament.FileDataList;
                default: core.Template.CreateFileDataList(); return core.Template.FileDataList;
            }
        }

        private static int CoreIndex(List<FileData> list, int pos)
        {
            return pos >= 0 && pos < list.Count ? list[pos].LpInGlobalList - 1 : -1;
        }

        private static bool ViaCore(ThumbnailBar bar, Action<CoreControl, List<CoreControl.cSingleElement>, CoreControl.cElementsInfo> edit)
        {
            if (bar.CoreControl == null)
                return false;
            CoreControl.cElementsInfo info;
            List<CoreControl.cSingleElement> list = CoreList(bar.CoreControl, bar.ConnectionType, out info);
            edit(bar.CoreControl, list, info);
            bar.CoreControl.Project.ProjectChanged = true;
            bar.CoreControl.RaiseGlobalCoreChanged();
            bar.ReloadFromCore(null);
            return true;
        }

        /// <summary>Adds the file at path at position pos (the end when pos is out of the list).</summary>
        public static void Add(ThumbnailBar.ThumbnailBufor bufor, ref List<FileData> list, string path, object tag, bool reload, int pos)
        {
            List<FileData> tiles = list;
            if (!ViaCore(bufor.MasterThumbnailBar, (core, items, info) =>
                {
                    int at = pos >= 0 && pos < tiles.Count ? CoreIndex(tiles, pos) : items.Count;
                    core.GlobalInsert(items, info, at, path, Save.EncryptionOn(info.ProjectDir));
                }))
                list.Insert(pos >= 0 && pos < list.Count ? pos : list.Count, new FileData { FilePath = path, Visible = true, NewInProject = true });
        }

        /// <summary>Duplicates the tile of path in the list; a path not in the list is added at pos.</summary>
        public static void CopyTileFromPosition(ThumbnailBar.ThumbnailBufor bufor, ref List<FileData> list, string path, object tag, bool reload, int pos)
        {
            int n = list.FindIndex(x => x.FilePath == path);
            if (n < 0)
            {
                Add(bufor, ref list, path, tag, reload, pos);
                return;
            }
            List<FileData> tiles = list;
            if (!ViaCore(bufor.MasterThumbnailBar, (core, items, info) => CoreControl.GlobalCopy(items, info, CoreIndex(tiles, n))))
                list.Insert(n, new FileData { FilePath = path, Visible = true });
        }

        /// <summary>Removes count tiles from pos; in the core they are deleted (marked, left out on save).</summary>
        public static void TileRemove(ThumbnailBar.ThumbnailBufor bufor, ref List<FileData> list, int pos, int unused, int count)
        {
            List<FileData> tiles = list;
            if (!ViaCore(bufor.MasterThumbnailBar, (core, items, info) =>
                {
                    for (int i = pos; i < pos + count && i < tiles.Count; i++)
                        items[CoreIndex(tiles, i)].IsDeleted = true;
                }))
                list.RemoveRange(pos, Math.Min(count, list.Count - pos));
        }

        /// <summary>Moves the tile from one position to another (-1: to the end).</summary>
        public static void TileExchange(ThumbnailBar.ThumbnailBufor bufor, ref List<FileData> list, int from, int to)
        {
            if (from < 0 || from >= list.Count)
                return;
            FileData tile = list[from];
            list.RemoveAt(from);
            list.Insert(to < 0 || to > list.Count ? list.Count : to, tile);
            SyncOrder(bufor.MasterThumbnailBar);
        }

        /// <summary>Puts the core's items in the order of the bar's tiles (hidden items last).</summary>
        public static void SyncOrder(ThumbnailBar bar)
        {
            List<FileData> tiles = bar.FileDataList;
            ViaCore(bar, (core, items, info) =>
            {
                using (items.AutoLock())
                {
                    List<CoreControl.cSingleElement> order = tiles.ConvertAll(x => items[x.LpInGlobalList - 1]);
                    order.AddRange(items.FindAll(x => !order.Contains(x)));
                    items.Clear();
                    items.AddRange(order);
                }
            });
        }
    }
}
