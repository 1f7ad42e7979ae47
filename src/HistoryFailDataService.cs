/*
 * Keeps the deal, position and capital rows that failed import in one process-wide object
 * persisted as XML in the application log folder. The first read of Instance loads the file for
 * the current business date and falls back to empty lists on any failure. Callers change the
 * public lists and call Save, which writes the whole object back.
 */
using System;
using System.Collections.Generic;
using O.Common.GlobalContext;
using System.Xml.Serialization;
using O.Common.Public;
using System.IO;
using O.Menu.Manage.Common;

namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    /// 历史数据导入_错误数据
    /// </summary>
    public class HistoryFailDataService
    {
        /// <summary>
        /// Failed rows are held in public fields that callers change directly and Save serialises
        /// together.
        /// </summary>
        public List<DealViewModel> DealErrorList;
        public List<PositionViewModel> PositionErrorList;
        public List<CapitalViewModel> CapitalErrorList;

        /// <summary>
        /// _lock guards only the first creation of _instance; reads after that skip the lock
        /// entirely.
        /// </summary>
        private static object _lock = new object();
        private static HistoryFailDataService _instance;

        /// <summary>
        /// 实例
        /// </summary>
        public static HistoryFailDataService Instance
        {
            get
            {
                // Double-checked creation: the outer test avoids locking once loaded, and the
                // inner test keeps two threads that both saw null from loading twice.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            // The instance is loaded in full before it is published, so another
                            // thread never sees a half-loaded placeholder.
                            var instance = new HistoryFailDataService();
                            // The file name is fixed by the business date at first access, and the
                            // loaded instance is kept for the life of the process.
                            var configPath = Path.Combine(GContext.Get<IAppPath>().LogPath, GetXmlName());
                            try
                            {
                                // Any failure, such as a missing file or bad XML, leaves instance
                                // as the freshly constructed object with empty lists.
                                instance = FormHelper.XmlDeserializeObject<HistoryFailDataService>(File.ReadAllText(configPath));
                            }
                            catch
                            {
                                instance.DealErrorList = new List<DealViewModel>();
                                instance.CapitalErrorList = new List<CapitalViewModel>();
                                instance.PositionErrorList = new List<PositionViewModel>();
                            }
                            _instance = instance;
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public HistoryFailDataService()
        {
            DealErrorList = new List<DealViewModel>();
            PositionErrorList = new List<PositionViewModel>();
            CapitalErrorList = new List<CapitalViewModel>();
        }

        /// <summary>
        /// 获取xml文件名
        /// </summary>
        private static string GetXmlName()
        {
            // Produces ErrorData_ followed by the business date in yyyyMMdd form, so each business
            // date has its own file.
            return string.Format("{0}_{1}.xml", "ErrorData", ImportHelperBase.GetBusinessDate("yyyyMMdd"));
        }

        /// <summary>
        /// 将错误数据保存到Log文件夹下的xml文件中
        /// </summary>
        public void Save()
        {
            try
            {
                // The path is rebuilt on every save, so if the business date has moved on since
                // Instance was loaded, the data goes to the new date's file.
                var configPath = Path.Combine(GContext.Get<IAppPath>().LogPath, GetXmlName());
                // File.CreateText creates or overwrites the file, so each save replaces the whole
                // content with the current lists.
                using (StreamWriter sw = File.CreateText(configPath))
                {
                    sw.Write(FormHelper.ObjectSerializeXml<HistoryFailDataService>(this));
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the caller is never told that a save
                // failed.
                GContext.Get<ILogManager>().LogException("错误历史数据保存", "历史数据错误历史无法保存", ex);
            }
        }
    }
}
