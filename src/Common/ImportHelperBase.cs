/*
 * Manages the folder tree that import files are dropped into under the application's HistoryData
 * folder, and parses the folder names it creates. CreateNewFile and DeleteOrAddTodayFile build one
 * folder per fund or asset, each with a backup subfolder and, for assets, a spot or futures
 * subfolder. DeleteOrAddTodayFile also prunes empty folders that are no longer listed.
 * GetDirectoryInfo and GetImportDirName must produce the same names, because the pruning and the
 * lookups compare folders by name. SplitFolderName turns a folder name back into fund and asset
 * ids. AppendSuffix renames a processed file without overwriting an earlier one, and
 * RemoveSpecialChar cleans cell text for the readers.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using O.Common.Public.Consts;

namespace O.Menu.Manage.Common
{
    /// <summary>
    ///     导入文件夹助手
    ///     导入文件位于 c_CommonImportDir + CNS_ImportDirectoryName 下：
    ///     资产为 "基金编号_基金名称_资产编号_资产名称\现货|期货"，产品级（AssetId ≤ 0）为 "基金编号_基金名称"。
    /// </summary>
    public class ImportHelperBase
    {
        /// <summary>
        ///     导入根目录（带结尾分隔符）
        /// </summary>
        public static readonly string c_CommonImportDir = Path.Combine(Application.StartupPath, "HistoryData") + Path.DirectorySeparatorChar;

        /// <summary>
        ///     待导入文件所在的文件夹
        /// </summary>
        public const string CNS_ImportDirectoryName = BusinessLayerConsts.CNSHisOrgDirName;

        /// <summary>
        ///     现货子文件夹
        /// </summary>
        public const string c_ImportSpot = BusinessLayerConsts.CNSHisDealSpotDirName;

        /// <summary>
        ///     期货子文件夹
        /// </summary>
        public const string c_ImportFuture = BusinessLayerConsts.CNSHisDealFutureDirName;

        /// <summary>
        ///     建立导入文件夹、其备份文件夹和归档根目录
        /// </summary>
        /// <param name="assetDirs">"基金编号_基金名称\资产编号_资产名称\现货|期货" 或产品级 "基金编号_基金名称\Dummy"</param>
        /// <param name="zipDir">归档文件夹名</param>
        public static void CreateNewFile(string[] assetDirs, string zipDir)
        {
            // Directory.CreateDirectory creates missing parents and does nothing for a folder that
            // already exists, so this method can be called again with the same list.
            Directory.CreateDirectory(Path.Combine(c_CommonImportDir, zipDir));
            Directory.CreateDirectory(Path.Combine(c_CommonImportDir, CNS_ImportDirectoryName));
            foreach (var assetDir in assetDirs)
            {
                var parts = assetDir.Split('\\');
                // Example: "1_A\2_B\现货" gives folder "1_A_2_B" with a 现货 subfolder. "1_A\Dummy"
                // gives folder "1_A" with no subfolder, because only three-part entries use
                // parts[2].
                var dir = Path.Combine(c_CommonImportDir, CNS_ImportDirectoryName, GetImportDirName(parts));
                // Every folder gets a backup subfolder, at both asset and product level.
                Directory.CreateDirectory(Path.Combine(dir, BusinessLayerConsts.CNSHisBackUpDirName));
                if (parts.Length > 2)
                {
                    Directory.CreateDirectory(Path.Combine(dir, parts[2]));
                }
            }
        }

        /// <summary>
        ///     按当前列表补建导入文件夹，删除已不在列表中且没有任何文件的文件夹
        /// </summary>
        /// <param name="assetDirs"></param>
        /// <param name="zipDir"></param>
        public static void DeleteOrAddTodayFile(string[] assetDirs, string zipDir)
        {
            // Creating first makes sure every listed folder exists, so only folders missing from
            // the list can be pruned below.
            CreateNewFile(assetDirs, zipDir);
            var names = assetDirs.Select(x => GetImportDirName(x.Split('\\'))).ToList();
            foreach (var dir in new DirectoryInfo(Path.Combine(c_CommonImportDir, CNS_ImportDirectoryName)).GetDirectories())
            {
                // A folder is deleted only when no file remains anywhere below it; empty
                // subfolders such as the backup one do not count as content. Names are matched
                // exactly and case-sensitively.
                if (!names.Contains(dir.Name) && dir.GetFiles("*", SearchOption.AllDirectories).Length == 0)
                {
                    dir.Delete(true);
                }
            }
        }

        /// <summary>
        ///     文件名加后缀（"a.csv" → "a_成功.csv"），重名时再加 "_(n)"
        /// </summary>
        /// <returns>新的完整路径，文件不存在时为空</returns>
        public static string AppendSuffix(FileInfo file, string suffix)
        {
            if (!file.Exists)
            {
                return string.Empty;
            }
            // Example: "a.csv" with suffix "_成功" tries "a_成功.csv" first, then "a_成功_(1).csv",
            // "a_成功_(2).csv" and so on until a name is free.
            var name = Path.Combine(file.DirectoryName, Path.GetFileNameWithoutExtension(file.Name) + suffix);
            var path = name + file.Extension;
            for (var i = 1; File.Exists(path); i++)
            {
                path = name + "_(" + i + ")" + file.Extension;
            }
            // The file is renamed in place, and the FileInfo refers to the new path afterwards.
            file.MoveTo(path);
            return path;
        }

        /// <summary>
        ///     业务日期（今天）
        /// </summary>
        public static string GetBusinessDate(string format)
        {
            // Uses the local machine's date, so the result changes at midnight. The caller
            // supplies the format.
            return DateTime.Today.ToString(format);
        }

        /// <summary>
        ///     产品/资产在 dirName 下的导入文件夹
        /// </summary>
        public static DirectoryInfo GetDirectoryInfo(HisFundAssetViewModel view, string dirName)
        {
            // An AssetId of 0 or less marks a product-level folder. Otherwise the name has four
            // underscore-joined parts, e.g. fund 1 "A" with asset 2 "B" gives "1_A_2_B", the same
            // form GetImportDirName builds.
            var name = view.AssetId <= 0
                ? string.Format("{0}_{1}", view.FundId, view.FundName)
                : string.Format("{0}_{1}_{2}_{3}", view.FundId, view.FundName, view.AssetId, view.AssetName);
            return new DirectoryInfo(Path.Combine(c_CommonImportDir, dirName, name));
        }

        /// <summary>
        ///     是否已初始化（导入文件夹已存在）
        /// </summary>
        public static bool HasInit(string dirName)
        {
            return Directory.Exists(Path.Combine(c_CommonImportDir, dirName));
        }

        /// <summary>
        ///     从文件夹名取基金编号
        /// </summary>
        public static int GetFundId(string folderName)
        {
            int id;
            // A non-numeric first segment, or a null or empty name, gives 0 instead of an
            // exception.
            return int.TryParse(SplitFolderName(folderName)[0], out id) ? id : 0;
        }

        /// <summary>
        ///     从文件夹名取资产编号，产品级文件夹为 -1
        /// </summary>
        public static int GetAssetId(string folderName)
        {
            // This does not throw, because SplitFolderName puts in the third slot only a segment
            // that already passed int.TryParse, or "-1".
            return int.Parse(SplitFolderName(folderName)[2]);
        }

        /// <summary>
        ///     去掉导出文件留在值两边或值中的空白、引号、"=" 前缀和不可见字符
        /// </summary>
        public static string RemoveSpecialChar(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // Strips whitespace, control, quote and Unicode format characters (such as a
            // byte-order mark) anywhere in the string, not just at the ends. Only after that are
            // leading '=' removed. Example: ="600000" becomes =600000 and then 600000.
            var chars = value.Where(c => !char.IsWhiteSpace(c) && !char.IsControl(c) && c != '"' && c != '\''
                                         && char.GetUnicodeCategory(c) != UnicodeCategory.Format);
            return new string(chars.ToArray()).TrimStart('=');
        }

        /// <summary>
        ///     拆分文件夹名为 基金编号、基金名称、资产编号、资产名称；产品级文件夹的资产编号为 "-1"。
        ///     资产编号是基金名称之后第一个后面还有名称的整数段，所以名称中也可含 "_"。
        /// </summary>
        protected static string[] SplitFolderName(string folderName)
        {
            // Example: "1_A_B_2_C" gives {"1","A_B","2","C"}. The loop starts at index 2 so the
            // fund name keeps at least one segment, and it stops before the last segment so an
            // asset name follows. The first numeric segment found becomes the asset id.
            var parts = (folderName ?? string.Empty).Split('_');
            int id;
            for (var i = 2; i < parts.Length - 1; i++)
            {
                if (int.TryParse(parts[i], out id))
                {
                    return new[] { parts[0], string.Join("_", parts, 1, i - 1), parts[i], string.Join("_", parts, i + 1, parts.Length - i - 1) };
                }
            }
            // When no numeric segment is found, the folder is product-level. Example: "1_A_B"
            // gives {"1","A_B","-1",""}, and a null or empty name gives {"","","-1",""}.
            return new[] { parts[0], string.Join("_", parts.Skip(1)), "-1", string.Empty };
        }

        /// <summary>
        ///     HistoryImportHelper 的资产目录项（按 '\' 拆开）对应的导入文件夹名，与 GetDirectoryInfo 一致
        /// </summary>
        private static string GetImportDirName(string[] parts)
        {
            // Entries with three or more parts join the first two; otherwise only the first part
            // is used, which drops the "Dummy" marker.
            return parts.Length > 2 ? parts[0] + "_" + parts[1] : parts[0];
        }
    }
}
