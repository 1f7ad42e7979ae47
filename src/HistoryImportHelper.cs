/*
 * Moves archived history-import files out of the backup folder under c_CommonImportDir into
 * per-day folders, and prepares that backup folder. Initialization is the entry point: it turns
 * the relation list into relative asset paths with GetAssetDir, creates or checks the backup
 * folder, and when forced runs FileMoveNew and then DeleteOldDir. FileMoveNew hands each file to
 * MoveFile, which picks a free target name by adding a counter. The whole flow depends on the
 * shared base-class paths c_CommonImportDir, c_ImportFuture and c_ImportSpot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using O.Common.Public;
using O.Menu.Manage.Common;
using O.Menu.Manage.HistoryImport.Properties;

namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    ///     历史数据导入助手
    /// </summary>
    public class HistoryImportHelper : ImportHelperBase
    {
        /// <summary>
        ///     归档的文件夹 
        /// </summary>
        private const string CNS_ZipDir = @"历史数据导入BackUp";

        /// <summary>
        ///     初始化
        /// </summary>
        /// <param name="relationList"></param>
        /// <param name="force"></param>
        /// <returns></returns>        
        public static bool Initialization(List<HistoryTemplateRelation> relationList, bool force)
        {
            // Stays false unless both the import root and its backup subfolder already exist
            // before this call.
            var returnValue = false;
            try
            {
                var dir = new DirectoryInfo(c_CommonImportDir);
                var assetsDir = GetAssetDir(relationList);
                // With no import root, only CreateNewFile runs and the method returns false at
                // once, so nothing is moved or deleted even when force is true.
                if (!dir.Exists)
                {
                    CreateNewFile(assetsDir, CNS_ZipDir);
                    return returnValue;
                }
                var backupDir = new DirectoryInfo(Path.Combine(c_CommonImportDir, CNS_ZipDir));
                if (backupDir.Exists)
                {
                    returnValue = true;
                }
                else
                {
                    CreateNewFile(assetsDir, CNS_ZipDir);
                }
                // 如果是强制移动
                if (force)
                {
                    // The archived files are moved before DeleteOrAddTodayFile runs, and
                    // DeleteOldDir runs last whether or not force is set.
                    FileMoveNew(assetsDir);
                    DeleteOrAddTodayFile(assetsDir, CNS_ZipDir);
                }
                DeleteOldDir(relationList);
            }
            catch (Exception ex)
            {
                // Every failure in the steps above, including an early return path, surfaces as a
                // single OException carrying the InitFail resource and the original exception.
                throw new OException(Resources.InitFail, ex, true);
            }
            return returnValue;
        }

        /// <summary>
        ///     文件带时间戳移动
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="file"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string MoveFile(string filePath, FileInfo file, string fileName = "")
        {
            // 没有文件不移动。
            if (!file.Exists)
            {
                // A missing source returns an empty string instead of a path, so callers can tell
                // that nothing was moved.
                return string.Empty;
            }
            // A name without a dot has no extension: the whole name is kept and the extension is
            // empty.
            var index = file.Name.LastIndexOf(".");
            if (index < 0) index = file.Name.Length;
            // Example: "report.csv" with no fileName gives index 6, base "report" and extension
            // ".csv". With fileName "x" the result is "x.csv", so a custom name keeps the source
            // extension.
            var newFileName = string.IsNullOrWhiteSpace(fileName) ? file.Name.Substring(0, index) : fileName;
            var extention = file.Name.Substring(index, file.Name.Length - index);
            var name = string.IsNullOrWhiteSpace(fileName) ? file.Name : newFileName + extention;
            var directory = new DirectoryInfo(filePath);
            if (directory.Exists)
            {
                var targetPath = filePath + Path.DirectorySeparatorChar + name;
                var newFile = new FileInfo(targetPath);
                var defaultFileName = filePath + Path.DirectorySeparatorChar + newFileName + "_(";
                var i = 0;
                // The counter grows until a free name is found. If "report.csv" is taken, the
                // method tries "report_(1).csv", then "report_(2).csv", and so on.
                while (newFile.Exists)
                {
                    ++i;
                    targetPath = defaultFileName + i + ")" + extention;
                    newFile = new FileInfo(targetPath);
                }
                file.MoveTo(targetPath);
                return targetPath;
            }
            else
            {
                // A freshly created directory cannot hold a clashing name, so this branch moves
                // without the collision loop and returns the plain name.
                Directory.CreateDirectory(filePath);
                file.MoveTo(filePath + Path.DirectorySeparatorChar + name);
            }
            return filePath + Path.DirectorySeparatorChar + name;
        }

        #region 方法

        /// <summary>
        /// 文件移动
        /// </summary>
        /// <param name="directoryList"></param>
        private static void FileMoveNew(string[] directoryList)
        {
            // 总路径（带结尾分隔符，资产目录直接接在后面）
            var backupRoot = Path.Combine(c_CommonImportDir, CNS_ZipDir) + Path.DirectorySeparatorChar;
            // 时间戳
            var dateTime = DateTime.Now.ToString("yyyyMMdd");

            #region 方法1： 
            // 历史资产文件夹
            foreach (var hDir in directoryList)
            {
                // Stays empty when the entry ends in neither import folder, as fund-level "\Dummy"
                // entries do. The Dummy\Import lookup then sits directly under the backup root.
                var historyDir = string.Empty;
                if (hDir.Contains("\\" + c_ImportFuture))
                {
                    // Cuts the trailing import folder so the fund\asset prefix is left. Example:
                    // "1_F\2_A\<c_ImportFuture>" becomes "1_F\2_A".
                    historyDir = hDir.Remove(hDir.LastIndexOf("\\" + c_ImportFuture));
                }
                else if (hDir.Contains("\\" + c_ImportSpot))
                {
                    historyDir = hDir.Remove(hDir.LastIndexOf("\\" + c_ImportSpot));
                }
                var dummyImport = new DirectoryInfo(backupRoot + historyDir + @"\Dummy\Import");
                if (dummyImport.Exists)
                {
                    foreach (var file in dummyImport.GetFiles())
                    {
                        // The target day folder comes from each file's last write time, not from
                        // today's date, so older files are grouped by the day they were written.
                        var datedDir = Path.Combine(c_CommonImportDir, @"Dummy\Import", file.LastWriteTime.ToString("yyyyMMdd")) + Path.DirectorySeparatorChar;
                        var namePath = AppendSuffix(file, dateTime);
                        MoveFile(datedDir + historyDir + @"\Dummy\Import", new FileInfo(namePath));
                    }
                }
            }
            // This second pass takes the files directly inside each asset entry's own backup
            // folder, without subfolders, and keeps the same relative path under the dated folder.
            foreach (var hDir in directoryList)
            {
                var dir = new DirectoryInfo(backupRoot + hDir);
                if (dir.Exists)
                {
                    foreach (var file in dir.GetFiles())
                    {
                        var datedDir = Path.Combine(c_CommonImportDir, @"Dummy\Import", file.LastWriteTime.ToString("yyyyMMdd")) + Path.DirectorySeparatorChar;
                        var namePath = AppendSuffix(file, dateTime);
                        MoveFile(datedDir + hDir, new FileInfo(namePath));
                    }
                }     
            }
            // The SideEffect, Derivatives2 and Derivatives3 passes repeat the same pattern, each
            // for its own fixed Import subfolder below the entry.
            foreach (var hDir in directoryList)
            {
                var sideEffect = new DirectoryInfo(backupRoot + hDir + @"\SideEffect\Import");
                if (sideEffect.Exists)
                {
                    foreach (var file in sideEffect.GetFiles())
                    {
                        var datedDir = Path.Combine(c_CommonImportDir, @"Dummy\Import", file.LastWriteTime.ToString("yyyyMMdd")) + Path.DirectorySeparatorChar;
                        var namePath = AppendSuffix(file, dateTime);
                        MoveFile(datedDir + hDir + @"\SideEffect\Import", new FileInfo(namePath));
                    }
                }
            }
            foreach (var hDir in directoryList)
            {
                var derivatives = new DirectoryInfo(backupRoot + hDir + @"\Derivatives2\Import");
                if (derivatives.Exists)
                {
                    foreach (var file in derivatives.GetFiles())
                    {
                        var datedDir = Path.Combine(c_CommonImportDir, @"Dummy\Import", file.LastWriteTime.ToString("yyyyMMdd")) + Path.DirectorySeparatorChar;
                        var namePath = AppendSuffix(file, dateTime);
                        MoveFile(datedDir + hDir + @"\Derivatives2\Import", new FileInfo(namePath));
                    }
                }
            }

            foreach (var hDir in directoryList)
            {
                var derivatives = new DirectoryInfo(backupRoot + hDir + @"\Derivatives3\Import");
                if (derivatives.Exists)
                {
                    foreach (var file in derivatives.GetFiles())
                    {
                        var datedDir = Path.Combine(c_CommonImportDir, @"Dummy\Import", file.LastWriteTime.ToString("yyyyMMdd")) + Path.DirectorySeparatorChar;
                        var namePath = AppendSuffix(file, dateTime);
                        MoveFile(datedDir + hDir + @"\Derivatives3\Import", new FileInfo(namePath));
                    }
                }
            }
            #endregion
        }

        #endregion

        #region private

        /// <summary>
        ///     获取设置默认资产文件夹
        /// </summary>
        /// <param name="relationList"></param>
        /// <returns></returns>
        private static string[] GetAssetDir(List<HistoryTemplateRelation> relationList)
        {
            // An empty relation list gives an empty array, and then FileMoveNew finds nothing to
            // move.
            var assetDirs = new List<string>();
            try
            {
                if (relationList.Count != 0)
                {
                    foreach (var model in relationList)
                    {
                        // A relation with no positive AssetId maps to a fund-level
                        // "{FundId}_{FundName}\Dummy" entry, but only when it has a spot template.
                        // Otherwise it adds nothing.
                        if (model.AssetId <= 0)
                        {
                            if (model.SpotTemplateId == 0)
                            {
                                continue;
                            }
                            assetDirs.Add(string.Format(@"{0}_{1}\Dummy", model.FundId, model.FundName));
                            continue;
                        }
                        // An asset with both templates adds two entries, one for the future import
                        // folder and one for the spot import folder.
                        if (model.FutureTemplateId != 0)
                        {
                            assetDirs.Add(string.Format(@"{0}_{1}\{2}_{3}\{4}", model.FundId, model.FundName,
                                                       model.AssetId, model.AssetName, c_ImportFuture));
                        }
                        if (model.SpotTemplateId != 0)
                        {
                            assetDirs.Add(string.Format(@"{0}_{1}\{2}_{3}\{4}", model.FundId, model.FundName,
                                                       model.AssetId, model.AssetName, c_ImportSpot));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new OException(Resources.GetHistoryContainer, ex, false);
            }
            return assetDirs.ToArray();
        }

        /// <summary>
        /// 删除旧的文件夹。
        /// </summary>
        /// <param name="relationList"></param>
        private static void DeleteOldDir(List<HistoryTemplateRelation> relationList)
        {
            // Only subfolders whose last path segment exactly matches one of these names are
            // removed, recursively. All other folders under the asset's backup folder are kept.
            var oldDirNames = new[] { "YWForwardImport", "YWFrontImport", "YWD2FrontImport", "YWD1FrontImport", "YWD0FrontImport", "YWNow", "CommonForwardImport" };
            try
            {
                foreach (var model in relationList)
                {
                    // Builds the backup path fund folder, then asset folder. The backup folder
                    // name is appended directly to c_CommonImportDir with no separator in between.
                    var assetBackupDir = string.Format(@"{0}{1}\{2}_{3}\{4}_{5}", c_CommonImportDir, CNS_ZipDir,
                                              model.FundId, model.FundName, model.AssetId, model.AssetName);
                    if (Directory.Exists(assetBackupDir))
                    {
                        var items = Directory.GetDirectories(assetBackupDir);
                        foreach (var item in items)
                        {
                            // The text after the last backslash is the folder's own name, and it
                            // is checked against the list with an exact, case-sensitive match.
                            if (oldDirNames.Contains(item.Substring(item.LastIndexOf(@"\", StringComparison.Ordinal) + 1)))
                            {
                                Directory.Delete(item, true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new OException(Resources.GetHistoryContainer, ex, false);
            }
        }

        /// <summary>
        /// 获取新的文件名
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string GetFileName(string filePath, string fileName)
        {
            // Only looks for a free name and moves nothing. When the directory does not exist, the
            // plain joined path is returned without any check.
            var directory = new DirectoryInfo(filePath);
            if (directory.Exists)
            {
                var index = fileName.LastIndexOf(".");
                var newFileName = fileName.Substring(0, index);
                var extention = fileName.Substring(index, fileName.Length - index);
                var targetPath = filePath + @"\" + fileName;
                var newFile = new FileInfo(targetPath);
                var defaultFileName = filePath + @"\" + newFileName + "_(";
                var i = 0;
                while (newFile.Exists)
                {
                    ++i;
                    // The counter suffix here has no closing bracket, so "a.txt" becomes
                    // "a_(1.txt", unlike the "_(1)" form used by MoveFile.
                    targetPath = defaultFileName + i + extention;
                    newFile = new FileInfo(targetPath);
                }
                return targetPath;
            }
            return filePath + @"\" + fileName;
        }

        #endregion

    }
}
