/*
 * Turns an imported broker file into lists of historical capital, deal or position view models.
 * Each public method looks up a column template from TemplateCache by id and works out a capital
 * account type code from the folder and the template. It then sends CSV and TXT files to their own
 * helpers and parses other files with NPOI when FileIsNPOIExcel accepts them. The Excel readers
 * call GetNewDic to match header text to template fields and check that the required columns are
 * present. They then read data rows until the first blank key cell, skipping sum rows. Exceptions
 * reach callers wrapped in OException.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using O.Common.GlobalContext;
using O.Common.LogicServiceOP;
using O.Common.Public;
using O.Menu.Manage.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    /// Stateless entry point; every call re-reads the template from TemplateCache, so a template
    /// change there is picked up on the next import.
    /// </summary>
    public static class HistoryTemplateStatic
    {
        /// <summary>
        /// Unlike the deal and position readers, the caller supplies fundId and assetId here
        /// instead of having them derived from the folder name, and the file is validated before
        /// the template is fetched.
        /// </summary>
        public static List<CapitalViewModel> GetFundDataList(string filePath, int templateId, int fundId, int assetId)
        {
            try
            {
                if (!DataImportConvertHelperEx.IsValidDataFile(filePath))
                {
                    throw new Exception(Properties.Resources.InvalidFile);
                }

                ColumnTemplate template = TemplateCache.Instance.GetPK(templateId);
                // Only the first capital param supplies the start row and key column, so
                // HistoryCapitalParamList must not be empty or the indexing throws (rewrapped
                // below). CSV and TXT helpers receive these values as stored, while the Excel path
                // subtracts one from each: FileRow 3 and ColumnIndex 2 become header row index 2
                // and key cell index 1.
                int fileRow = template.HistoryCapitalParamList[0].FileRow;
                int columnIndex = template.HistoryCapitalParamList[0].ColumnIndex;
                FileInfo fileinfo = new FileInfo(filePath);
                // The account type code depends on the name of the file's own directory: '1' when
                // it contains the name registered for AssetType.FJGL, otherwise '2'.
                char type = fileinfo.Directory.Name.Contains(ApplicationConst.GetManageEnumName(AssetType.FJGL)) ? '1' : '2';
                // A template whose BrokerID is -1 forces type '4', overriding the folder-based
                // choice.
                if (template.BrokerID == -1) { type = '4'; }

                string extension = Path.GetExtension(filePath);
                // The extension is lowercased so ".CSV" or ".Txt" take the same branch; any other
                // extension falls through to the Excel path.
                if (extension.ToLower().Equals(".csv"))//对应Csv格式
                {
                    return HistoryCsvReadHelper.GetCapitalFromCSV(templateId, filePath, fileRow, columnIndex, fundId, assetId, type);
                }
                else if (extension.ToLower() == ".txt")//对应Txt格式
                {
                    return HistoryTxtReadHelper.GetCapitalFromTxt(templateId, filePath, fileRow, columnIndex, fundId, assetId, type);
                }

                // The stream is opened here but GetCapitalDataFromExcel also closes and disposes
                // it in its finally block, so the using block only repeats that disposal.
                using (FileStream stream = File.OpenRead(filePath))
                {
                    if (DataImportConvertHelperEx.FileIsNPOIExcel(filePath))
                    {
                        // columnCount 0 makes the Excel reader treat the first row with a blank
                        // key cell as the end of the data.
                        return GetCapitalDataFromExcel(filePath, templateId, stream, fundId, assetId, type, fileRow - 1, columnIndex - 1, 0);
                    }
                    else
                    {
                        // A file that is neither CSV, TXT nor a workbook NPOI accepts is rejected
                        // with the unsupported-format resources.
                        throw new OException(Properties.Resources.EXCEL_InvalidFile, Properties.Resources.EXCEL_FILEFORMAT_NOT_SUPPORT, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the OException thrown just above, is rewrapped with the
                // original message and the caught exception as inner exception.
                throw new OException(ex.Message, ex, false);
            }
        }

        /// <summary>
        /// Reads deal records; fund and asset ids come from the parent folder name, so the file is
        /// expected two directory levels under that folder.
        /// </summary>
        public static List<DealViewModel> GetDealDataList(string filePath, int templateId)
        {
            try
            {
                ColumnTemplate template = TemplateCache.Instance.GetPK(templateId);

                // Both values come from the first deal param, so HistoryDealParamList must contain
                // at least one entry.
                int fileRow = template.HistoryDealParamList[0].FileRow;
                int columnIndex = template.HistoryDealParamList[0].ColumnIndex;

                if (!DataImportConvertHelperEx.IsValidDataFile(filePath))
                {
                    throw new Exception(Properties.Resources.InvalidFile);
                }

                FileInfo fileinfo = new FileInfo(filePath);
                // Directory.Parent.Name names the fund folder while Directory.Name, used for the
                // type code below, is the folder directly holding the file.
                int fundId = ImportHelperBase.GetFundId(fileinfo.Directory.Parent.Name);
                int assetId = ImportHelperBase.GetAssetId(fileinfo.Directory.Parent.Name);
                char type = fileinfo.Directory.Name.Contains(ApplicationConst.GetManageEnumName(AssetType.FJGL)) ? '1' : '2';
                // BrokerID -1 forces type '4' whatever the folder name says.
                if (template.BrokerID == -1) { type = '4'; }

                string extension = Path.GetExtension(filePath);
                if (extension.ToLower() == ".csv")//对应Csv格式
                {
                    return HistoryCsvReadHelper.GetDealFromCSV(templateId, filePath, fileRow, columnIndex, fundId, assetId, type);
                }
                else if (extension.ToLower() == ".txt")//对应Txt格式
                {
                    return HistoryTxtReadHelper.GetDealFromTxt(templateId, filePath, fileRow, columnIndex, fundId, assetId, type);
                }

                using (FileStream stream = File.OpenRead(filePath))
                {
                    if (DataImportConvertHelperEx.FileIsNPOIExcel(filePath))
                    {
                        // Header row and key column are shifted from one-based template values to
                        // zero-based NPOI indexes, for example FileRow 1 gives index 0, which the
                        // reader then replaces by the sheet's first row number.
                        return GetDealDataFromExcel(filePath, templateId, stream, fundId, assetId, type, fileRow - 1, columnIndex - 1, 0);
                    }
                    else
                    {
                        throw new OException(Properties.Resources.EXCEL_InvalidFile, Properties.Resources.EXCEL_FILEFORMAT_NOT_SUPPORT, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors, including the unsupported-format OException, are rewrapped with the
                // original message.
                throw new OException(ex.Message, ex, false);
            }
        }

        /// <summary>
        /// Same flow as the deal reader but driven by HistoryPositionParamList; fund and asset ids
        /// again come from the parent folder name.
        /// </summary>
        public static List<PositionViewModel> GetPositionDataList(string filePath, int templateId)
        {
            try
            {
                ColumnTemplate template = TemplateCache.Instance.GetPK(templateId);

                // HistoryPositionParamList must not be empty or this indexing throws.
                int fileRow = template.HistoryPositionParamList[0].FileRow;
                int columnIndex = template.HistoryPositionParamList[0].ColumnIndex;

                if (!DataImportConvertHelperEx.IsValidDataFile(filePath))
                {
                    throw new Exception(Properties.Resources.InvalidFile);
                }

                FileInfo fileinfo = new FileInfo(filePath);
                int fundId = ImportHelperBase.GetFundId(fileinfo.Directory.Parent.Name);
                int assetId = ImportHelperBase.GetAssetId(fileinfo.Directory.Parent.Name);
                char type = fileinfo.Directory.Name.Contains(ApplicationConst.GetManageEnumName(AssetType.FJGL)) ? '1' : '2';
                // BrokerID -1 overrides the folder-derived type with '4'.
                if (template.BrokerID == -1) { type = '4'; }

                string extension = Path.GetExtension(filePath);
                if (extension.ToLower() == ".csv")//对应Csv格式
                {
                    return HistoryCsvReadHelper.GetPositionFromCSV(templateId, filePath, fileRow, columnIndex, fundId, assetId, type);
                }
                else if (extension.ToLower() == ".txt")//对应Txt格式
                {
                    return HistoryTxtReadHelper.GetPositionFromTxt(templateId, filePath, fileRow, columnIndex, fundId, assetId, type);
                }




                // The stream is closed and disposed again inside GetPositionDataFromExcel before
                // this using block ends.
                using (FileStream stream = File.OpenRead(filePath))
                {
                    if (DataImportConvertHelperEx.FileIsNPOIExcel(filePath))
                    {
                        return GetPositionDataFromExcel(filePath, templateId, stream, fundId, assetId, type, fileRow - 1, columnIndex - 1, 0);
                    }
                    else
                    {
                        throw new OException(Properties.Resources.EXCEL_InvalidFile, Properties.Resources.EXCEL_FILEFORMAT_NOT_SUPPORT, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure leaves this method as an OException carrying the original message.
                throw new OException(ex.Message, ex, false);
            }
        }

        /// <summary>
        /// 读取成交数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="configID"></param>
        /// <param name="excelFileStream"></param>
        /// <param name="headerRowIndex"></param>
        /// <returns></returns> 
        private static List<DealViewModel> GetDealDataFromExcel(string filePath, int configID, FileStream excelFileStream, int fundId, int assetId, char type, int headerRowIndex = 0, int headercolunmRow = 0, int columnCount = 0)
        {
            // Reads deals from the first sheet: builds the header map, checks required columns,
            // then fills one DealViewModel per data row and stamps it with the folder-derived ids
            // and the template id.
            List<DealViewModel> list = new List<DealViewModel>();
            // The template is fetched again by id; its first deal param supplies the date format
            // used for every date and string cell.
            List<ColumnTemplateParam> paramList = TemplateCache.Instance.GetPK(configID).HistoryDealParamList;
            IWorkbook tempWorkBook = null;

            Dictionary<string, int> exceldictionary = new Dictionary<string, int>();

            try
            {
                // WorkbookFactory.Create picks the NPOI workbook type from the stream content, so
                // both xls and xlsx reach the same code.
                tempWorkBook = WorkbookFactory.Create(excelFileStream);

                // Only the first sheet is read; data on other sheets is ignored.
                ISheet sheet = tempWorkBook.GetSheetAt(0);
                string dateFormat = paramList[0].FileDateformat;
                // A header index of zero or below falls back to FirstRowNum, the first row NPOI
                // holds for the sheet, so FileRow 1 and FileRow 0 both start at the first stored
                // row.
                headerRowIndex = headerRowIndex > 0 ? headerRowIndex : sheet.FirstRowNum;
                IRow headerRow = sheet.GetRow(headerRowIndex);
                // A missing header row yields an empty list with nothing logged.
                if (headerRow == null)
                {
                    return list;
                }
                // Keys are template WordName values, or split keys such as 资金账户_0, mapped to
                // zero-based column indexes.
                exceldictionary = GetNewDic(sheet, headerRowIndex, headercolunmRow, paramList);
                // No header cell matched any template OutWordName, so the file is logged as having
                // wrong titles and skipped.
                if (exceldictionary.Count == 0)
                {
                    GContext.Get<ILogManager>().LogMenu_Warn(ApplicationConst.LOGTAG, string.Format("文件：{0}，{1}", excelFileStream.Name, Properties.Resources.PleaseCheckExcelTitle));
                    return list;
                }
                string missingColumn = string.Empty;
                // The deal-number column may be absent when the template maps 成交编号 to
                // ManageConst.OpenFund; the flag relaxes the required-column check and triggers
                // generated deal numbers after the loop.
                bool isOpenFundType = !exceldictionary.ContainsKey("成交编号") && paramList.Exists(x => x.WordName == "成交编号" && x.OutWordName.Trim() == ManageConst.OpenFund);
                // The numeric argument differs per reader (1 here, 2 for positions, 3 for
                // capital); on failure the missing column name is logged and an empty list
                // returned.
                if (!ImportBizCommon.ContainMustColumn(exceldictionary, 1, ImportBusinessType.ManageTrade, ref missingColumn, isOpenFundType))
                {
                    GContext.Get<ILogManager>().LogMenu_Warn(ApplicationConst.LOGTAG, Properties.Resources.ExcelReadFail + string.Format(Properties.Resources.NoMustColumn_X, missingColumn));
                    return list;
                }
                // Reading stops at the first row that is missing, lacks the key cell, or has a
                // blank key cell; since callers pass columnCount 0, a single blank key cell ends
                // the import and later rows are never read.
                for (int row = headerRowIndex + 1; row <= sheet.LastRowNum; row++)
                {
                    IRow dataRow = sheet.GetRow(row);
                    if (dataRow == null || dataRow.GetCell(headercolunmRow) == null || (columnCount <= 0 && dataRow.GetCell(headercolunmRow).ToString().Trim() == string.Empty))
                    {
                        break;
                    }
                    // Sum rows are skipped without ending the loop, so data rows after a subtotal
                    // are still read.
                    if (DataImportConvertHelperEx.IsSumRow(dataRow, headercolunmRow))
                    {
                        continue;
                    }
                    DealViewModel model = new DealViewModel();
                    string capitalAccountFirstPart = string.Empty;
                    string capitalAccountSecondPart = string.Empty;
                    // Only mapped fields are visited; a column with a null cell in this row leaves
                    // the model property at its default.
                    foreach (string entry in exceldictionary.Keys)
                    {
                        ICell cell = dataRow.GetCell(exceldictionary[entry]);
                        if (cell != null)
                        {
                            switch (entry)
                            {
                                case "成交编号":
                                    model.DealNo = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "股东代码":
                                    model.StockholderId = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "成交日期":
                                    // Dates and times use dedicated readers; other fields are read
                                    // as strings and stripped with RemoveSpecialChar, except the
                                    // security name, which is kept as read.
                                    model.DealDate = DataImportConvertHelperEx.ReadDate(cell, dateFormat);
                                    break;
                                case "证券代码":
                                    model.ReportCode = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "证券名称":
                                    model.StockName = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat);
                                    break;
                                case "委托方向":
                                    model.EntrustDirection = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "成交价格":
                                    model.DealPrice =DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "成交数量":
                                    model.DealAmount = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "委托方式":
                                    model.EntrustOc = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "买卖方向":
                                    model.BsDirection = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                // An account split over two columns arrives as keys _0 and _1. The
                                // _0 part also sets CapitalAccountNo on its own through the else
                                // branch. Once both parts are non-empty, they are joined with a
                                // hyphen, so "123" and "456" give "123-456", whichever key is
                                // visited first. The continue skips to the next key while a part
                                // is still missing.
                                case "资金账户": case "资金账户_0": case "资金账户_1"://会传部分字段
                                    if (entry.Contains("_0"))
                                    {
                                        capitalAccountFirstPart = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    }
                                    if (entry.Contains("_1"))
                                    {
                                        capitalAccountSecondPart = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    }
                                    else
                                    {
                                        model.CapitalAccountNo = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    }
                                    if (string.IsNullOrEmpty(capitalAccountFirstPart) || string.IsNullOrEmpty(capitalAccountSecondPart))
                                    {
                                        continue;
                                    }
                                    model.CapitalAccountNo = capitalAccountFirstPart + "-" + capitalAccountSecondPart;
                                    break;
                                case "佣金":
                                    model.Commission = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "印花税":
                                    model.StampDuty = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "过户费":
                                    model.TransferFee = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "经手费":
                                    model.HandlingFee = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "征管费":
                                    model.ManagementFee = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "证管费":
                                    model.CollectingFee = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "成交时间":
                                    model.DealTime = DataImportConvertHelperEx.ReadTime(cell);
                                    break;
                                case "投资类型":
                                    model.InvestType = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "结算费":
                                    model.SettlementFee = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "交收费":
                                    model.DeliveryFee = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "市场名称":
                                    model.MarketName = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    // These values come from the caller, not from the sheet, and are the same on
                    // every row of the file.
                    model.FundId = fundId;
                    model.AssetId = assetId;
                    model.CapitalAccountType = type;
                    model.FilePath = filePath;
                    model.TemplateId = configID;

                    list.Add(model);
                }
                // The stream is closed here on success and again in finally; clearing tempWorkBook
                // drops the only reference this method holds.
                excelFileStream.Close();
                tempWorkBook = null;
                if (isOpenFundType)
                {
                    // In open-fund mode every deal gets its own value from
                    // ManageConst.GetCurrentPrimaryKey(), which is called once per list entry,
                    // replacing whatever DealNo was read.
                    list.ForEach(x => x.DealNo = ManageConst.GetCurrentPrimaryKey().ToString());
                }

                return list;
            }
            catch (Exception ex)
            {
                // Any failure, including an OException from GetNewDic, is wrapped again; the
                // public caller then wraps it once more.
                throw new OException(ex.Message, ex, true);
            }
            finally
            {
                // Runs on every exit, including the early returns, so the stream is closed even
                // when no rows are read.
                try
                {
                    excelFileStream.Close();
                    excelFileStream.Dispose();
                }
                catch (Exception ex)
                {
                    // A failure while closing replaces any exception already propagating from the
                    // try block.
                    throw new OException("关闭对账文件流异常", ex, false);
                }
            }
        }

        /// <summary>
        /// 读取持仓数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="templateId"></param>
        /// <param name="excelFileStream"></param>
        /// <param name="headerRowIndex"></param>
        /// <returns></returns>
        private static List<PositionViewModel> GetPositionDataFromExcel(string filePath, int templateId, FileStream excelFileStream, int fundId, int assetId, char type, int headerRowIndex = 0, int headercolunmRow = 0, int columnCount = 0)
        {
            // Same row loop as the deal reader but for positions; there is no open-fund handling
            // and no split account columns.
            List<PositionViewModel> list = new List<PositionViewModel>();
            List<ColumnTemplateParam> paramList = TemplateCache.Instance.GetPK(templateId).HistoryPositionParamList;
            IWorkbook tempWorkBook = null;

            Dictionary<string, int> exceldictionary = new Dictionary<string, int>();

            try
            {
                tempWorkBook = WorkbookFactory.Create(excelFileStream);

                ISheet sheet = tempWorkBook.GetSheetAt(0);
                // The first position param's date format applies to every cell read in this sheet.
                string dateFormat = paramList[0].FileDateformat;
                // Zero or negative header index falls back to the sheet's first stored row,
                // matching GetNewDic.
                headerRowIndex = headerRowIndex > 0 ? headerRowIndex : sheet.FirstRowNum;
                IRow headerRow = sheet.GetRow(headerRowIndex);
                if (headerRow == null)
                {
                    return list;
                }
                exceldictionary = GetNewDic(sheet, headerRowIndex, headercolunmRow, paramList);
                if (exceldictionary.Count == 0)
                {
                    GContext.Get<ILogManager>().LogMenu_Warn(ApplicationConst.LOGTAG, string.Format("文件：{0}，{1}", excelFileStream.Name, Properties.Resources.PleaseCheckExcelTitle));
                    return list;
                }
                string missingColumn = string.Empty;
                // Required-column check for positions uses category 2 and never the open-fund
                // relaxation.
                if (!ImportBizCommon.ContainMustColumn(exceldictionary, 2, ImportBusinessType.ManageTrade, ref missingColumn, false))
                {
                    GContext.Get<ILogManager>().LogMenu_Warn(ApplicationConst.LOGTAG, Properties.Resources.ExcelReadFail + string.Format(Properties.Resources.NoMustColumn_X, missingColumn));
                    return list;
                }
                for (int row = headerRowIndex + 1; row <= sheet.LastRowNum; row++)
                {
                    IRow dataRow = sheet.GetRow(row);
                    // The first missing or blank key cell ends the read; rows below it are
                    // ignored.
                    if (dataRow == null || dataRow.GetCell(headercolunmRow) == null || (columnCount <= 0 && dataRow.GetCell(headercolunmRow).ToString().Trim() == string.Empty))
                    {
                        break;
                    }
                    // Sum rows are skipped rather than ending the read.
                    if (DataImportConvertHelperEx.IsSumRow(dataRow, headercolunmRow))
                    {
                        continue;
                    }
                    PositionViewModel model = new PositionViewModel();

                    // Fields not mapped in the header, or with no cell in this row, keep their
                    // defaults.
                    foreach (string entry in exceldictionary.Keys)
                    {
                        ICell cell = dataRow.GetCell(exceldictionary[entry]);
                        if (cell != null)
                        {
                            switch (entry)
                            {
                                case "业务日期":
                                    model.BusinessDate = DataImportConvertHelperEx.ReadDate(cell, dateFormat);
                                    break;
                                case "证券代码":
                                    model.RepordCode = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "证券名称":
                                    model.StockName = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat);
                                    break;
                                case "质押数量":
                                    model.MortgageAmount = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "投资类型":
                                    model.InvestType = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "市场名称":
                                    model.MarketName = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "可用数量":
                                    model.AvailableAmount = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "股东代码":
                                    model.StockholderId = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "持仓类型":
                                    model.PositionType = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "当前数量":
                                    model.CurrentAmount = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "成本价":
                                    model.CostPrice = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "当前成本":
                                    model.CurrentCost = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "累计盈亏":
                                    model.AccumulateProfit = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                // Only the single key 资金账号 is read here; split keys like 资金账号_0
                                // that GetNewDic can add fall to the default case and are not
                                // stored.
                                case "资金账号":
                                    model.CapitalAccountNo = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "全价成本":
                                    model.FullPriceCost = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Caller-supplied ids, type code, file path and template id are stamped on
                    // every position.
                    model.FundId = fundId;
                    model.AssetId = assetId;
                    model.CapitalAccountType = type;
                    model.FilePath = filePath;
                    model.TemplateId = templateId;
                    list.Add(model);
                }

                // Closed here on success and once more in finally.
                excelFileStream.Close();
                tempWorkBook = null;
                return list;
            }
            catch (Exception ex)
            {
                // Wrapped again by GetPositionDataList before reaching callers.
                throw new OException(ex.Message, ex, true);
            }
            finally
            {
                // Runs on every exit path, including the early returns for a missing header or
                // missing columns.
                try
                {
                    excelFileStream.Close();
                    excelFileStream.Dispose();
                }
                catch (Exception ex)
                {
                    throw new OException("关闭对账文件流异常", ex, false);
                }
            }
        }

        /// <summary>
        /// Reads capital rows from the first sheet. It can compute the balance from other columns
        /// instead of reading it directly, and it drops any row whose currency is not RMB.
        /// </summary>
        private static List<CapitalViewModel> GetCapitalDataFromExcel(string filePath, int templateId, FileStream excelFileStream, int fundId, int assetId, char type, int headerRowIndex = 0, int headercolunmRow = 0, int columnCount = 0)
        {
            List<CapitalViewModel> list = new List<CapitalViewModel>();
            List<ColumnTemplateParam> paramList = TemplateCache.Instance.GetPK(templateId).HistoryCapitalParamList;
            IWorkbook tempWorkBook = null;

            Dictionary<string, int> exceldictionary = new Dictionary<string, int>();

            try
            {
                tempWorkBook = WorkbookFactory.Create(excelFileStream);

                ISheet sheet = tempWorkBook.GetSheetAt(0);
                // The first capital param's date format applies to all cells in the sheet.
                string dateFormat = paramList[0].FileDateformat;
                // Zero or negative header index falls back to the sheet's first stored row.
                headerRowIndex = headerRowIndex > 0 ? headerRowIndex : sheet.FirstRowNum;
                IRow headerRow = sheet.GetRow(headerRowIndex);
                if (headerRow == null)
                {
                    return list;
                }
                // When the template's current-balance entry is flagged by IsSumAndSubtraction, the
                // header is matched against the field list from DivideField instead of the raw
                // template list, and the balance is computed per row.
                bool isSumAndSubtraction = DataImportConvertHelperEx.IsSumAndSubtraction(paramList, Properties.Resources.CurrentBalance);
                if (isSumAndSubtraction)
                {
                    List<ColumnTemplateParam> temPlist = DataImportConvertHelperEx.DivideField(paramList, Properties.Resources.CurrentBalance);
                    exceldictionary = GetNewDic(sheet, headerRowIndex, headercolunmRow, temPlist);
                }
                else
                {
                    exceldictionary = GetNewDic(sheet, headerRowIndex, headercolunmRow, paramList);
                }
                // No header matched the template, so the file is logged and skipped.
                if (exceldictionary.Count == 0)
                {
                    GContext.Get<ILogManager>().LogMenu_Warn(ApplicationConst.LOGTAG, string.Format("文件：{0}，{1}", excelFileStream.Name, Properties.Resources.PleaseCheckExcelTitle));
                    return list;
                }
                // If the header has no column for the balance key, the key is added with index
                // Count + 1 so the required-column check and the row loop still see it; with four
                // keys already mapped it gets index 5.
                if (isSumAndSubtraction && !exceldictionary.ContainsKey(Properties.Resources.CurrentBalance))
                {
                    exceldictionary[Properties.Resources.CurrentBalance] = exceldictionary.Count + 1;
                }
                string missingColumn = string.Empty;
                // Category 3 selects the capital required-column set.
                if (!ImportBizCommon.ContainMustColumn(exceldictionary, 3, ImportBusinessType.ManageTrade, ref missingColumn, false))
                {
                    GContext.Get<ILogManager>().LogMenu_Warn(ApplicationConst.LOGTAG, Properties.Resources.ExcelReadFail + string.Format(Properties.Resources.NoMustColumn_X, missingColumn));
                    return list;
                }
                for (int row = headerRowIndex + 1; row <= sheet.LastRowNum; row++)
                {
                    IRow dataRow = sheet.GetRow(row);
                    // The first missing or blank key cell ends reading.
                    if (dataRow == null || dataRow.GetCell(headercolunmRow) == null || (columnCount <= 0 && dataRow.GetCell(headercolunmRow).ToString().Trim() == string.Empty))
                    {
                        break;
                    }
                    if (DataImportConvertHelperEx.IsSumRow(dataRow, headercolunmRow))
                    {
                        continue;
                    }
                    CapitalViewModel model = new CapitalViewModel();
                    string capitalAccountFirstPart = string.Empty;
                    string capitalAccountSecondPart = string.Empty;
                    // Set when a currency cell is not RMB; the whole row is then left out of the
                    // result.
                    bool isNotRMB = false;
                    foreach (string entry in exceldictionary.Keys)
                    {
                        ICell cell = dataRow.GetCell(exceldictionary[entry]);
                        // The balance key is processed even when its cell is null, because in
                        // computed mode its value comes from other cells of the row, not from its
                        // own column.
                        if ((isSumAndSubtraction && entry == Properties.Resources.CurrentBalance) || cell != null)
                        {
                            switch (entry)
                            {
                                case "业务日期":
                                    // ReadDate uses the first param's date format for the business
                                    // date.
                                    model.BusinessDate = DataImportConvertHelperEx.ReadDate(cell, dateFormat);
                                    break;
                                case "费用":
                                    string balance;
                                    // In computed mode the balance comes from CapitalAviPri over
                                    // the full template list, the row and the header map, and the
                                    // flag is always set. Otherwise it is read from the cell, and
                                    // the flag is set only if the text is not blank.
                                    if (isSumAndSubtraction)
                                    {
                                        balance = DataImportConvertHelperEx.CapitalAviPri(tempWorkBook, paramList, dataRow, exceldictionary, Properties.Resources.CurrentBalance);
                                        model.CurrentBalanceFlag = true;
                                    }
                                    else
                                    {
                                        balance = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat);
                                        model.CurrentBalanceFlag = !string.IsNullOrWhiteSpace(balance);
                                    }
                                    model.CurrentBalance = balance.RemoveSpecialChar();
                                    break;
                                case "币种":
                                    var currencyType = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat);
                                    // An RMB currency is stored as code "0"; anything else marks
                                    // the row for exclusion. Without a currency column the row is
                                    // kept with CurrencyType left unset.
                                    if (currencyType.IsRMB())
                                    {
                                        model.CurrencyType = "0";
                                    }
                                    else
                                    {
                                        isNotRMB = true;
                                    }
                                    break;
                                // Split accounts join as "first-second"; the _0 part alone also
                                // sets CapitalAccountNo until the _1 part arrives, and key order
                                // does not change the joined result.
                                case "资金账户": case "资金账户_0": case "资金账户_1"://会传部分字段
                                    if (entry.Contains("_0"))
                                    {
                                        capitalAccountFirstPart = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    }
                                    if (entry.Contains("_1"))
                                    {
                                        capitalAccountSecondPart = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    }
                                    else
                                    {
                                        model.CapitalAccountNo = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    }
                                    if (string.IsNullOrEmpty(capitalAccountFirstPart) || string.IsNullOrEmpty(capitalAccountSecondPart))
                                    {
                                        continue;
                                    }
                                    model.CapitalAccountNo = capitalAccountFirstPart + "-" + capitalAccountSecondPart;
                                    break;
                                case "可用金额":
                                    model.AvailableBalance = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat).RemoveSpecialChar();
                                    break;
                                case "基金资产":
                                    var hgAsset = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat);
                                    // Each fund figure carries a flag that is true only when the
                                    // cell had non-blank text, so a blank cell and a zero value
                                    // can be told apart.
                                    model.HgAssetFlag = !string.IsNullOrWhiteSpace(hgAsset);
                                    model.HgAsset = hgAsset.RemoveSpecialChar();
                                    break;
                                case "基金市值":
                                    var totalValue = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat);
                                    model.TotalValueFlag = !string.IsNullOrWhiteSpace(totalValue);
                                    model.TotalValue = totalValue.RemoveSpecialChar();
                                    break;
                                case "基金净值":
                                    var netValue = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat);
                                    model.NetValueFlag = !string.IsNullOrWhiteSpace(netValue);
                                    model.NetValue = netValue.RemoveSpecialChar();
                                    break;
                                case "基金份额净值":
                                    var unitNav = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat);
                                    model.UnitNavFlag = !string.IsNullOrWhiteSpace(unitNav);
                                    model.UnitNav = unitNav.RemoveSpecialChar();
                                    break;
                                case "累计单位分红":
                                    var totalUnitDividends = DataImportConvertHelperEx.ReadString(cell, tempWorkBook, dateFormat);
                                    model.TotalUnitDividendsFlag = !string.IsNullOrWhiteSpace(totalUnitDividends);
                                    model.TotalUnitDividends = totalUnitDividends.RemoveSpecialChar();
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Rows that held a non-RMB currency are dropped here; all others get the
                    // caller's ids, type, path and template id.
                    if (!isNotRMB)
                    {
                        model.FundId = fundId;
                        model.AssetId = assetId;
                        model.CapitalAccountType = type;
                        model.FilePath = filePath;
                        model.TemplateId = templateId;
                        list.Add(model);
                    }
                }

                // Closed on success and again in finally.
                excelFileStream.Close();
                tempWorkBook = null;
                return list;
            }
            catch (Exception ex)
            {
                // Any failure is wrapped here and again by GetFundDataList.
                throw new OException(ex.Message, ex, true);
            }
            finally
            {
                // Runs on every exit so the caller's stream is always closed.
                try
                {
                    excelFileStream.Close();
                    excelFileStream.Dispose();
                }
                catch (Exception ex)
                {
                    throw new OException("关闭对账文件流异常", ex, false);
                }
            }
        }

        /// <summary>
        /// 建立需要的字段与excel列序列的字典
        /// </summary>
        /// <param name="sheet">工作簿</param>
        /// <param name="headerRowIndex">表头行</param>
        /// <param name="paramList">模板配置信息</param>
        /// <param name="columnCount"></param>
        /// <returns></returns>
        private static Dictionary<string, int> GetNewDic(ISheet sheet, int headerRowIndex, int headcolumnRow, List<ColumnTemplateParam> paramList, int columnCount = 0)
        {
            // Maps template field names to zero-based column indexes by comparing each header
            // cell's text with OutWordName, from FirstCellNum up to LastCellNum (one past the last
            // cell) unless columnCount is given.
            Dictionary<string, int> exceldictionary = new Dictionary<string, int>();
            // Same zero-or-negative fallback to FirstRowNum as the callers.
            headerRowIndex = headerRowIndex > 0 ? headerRowIndex : sheet.FirstRowNum;
            IRow headerRow = sheet.GetRow(headerRowIndex);
            if (headerRow == null)
            {
                return exceldictionary;
            }
            try
            {
                // Callers never pass columnCount, so the scan width comes from the header row
                // itself.
                int colCount = columnCount > 0 ? columnCount : headerRow.LastCellNum;//总表头列数 
                for (int i = headerRow.FirstCellNum; i < colCount; i++)
                {
                    int temi = headerRowIndex;
                    // The first header gap stops the scan, so columns to the right of an empty
                    // header cell are never mapped.
                    if (headerRow.GetCell(i) == null) { colCount = i + 1; break; }
                    string word = headerRow.GetCell(i).ReadString(sheet.Workbook);//excel ==> dictionary
                    // A blank header cell takes its text from the nearest non-blank cell above it,
                    // stepping up row by row until row 0. For a header at row 2, column 5 is tried
                    // at row 1 and then at row 0, which covers titles spread over two header rows.
                    while (string.IsNullOrEmpty(word) && temi > 0)
                    {
                        IRow tempHeaderRow = sheet.GetRow(--temi);
                        if (tempHeaderRow != null)
                        {
                            word = tempHeaderRow.GetCell(i).ReadString(sheet.Workbook);
                        }
                    }
                    if (!string.IsNullOrEmpty(word))
                    {
                        foreach (ColumnTemplateParam pd in paramList)
                        {
                            if (!string.IsNullOrEmpty(pd.OutWordName))
                            {
                                // An OutWordName with underscores is split into parts only for the
                                // two account fields, and each part's position becomes the key
                                // suffix. With "A_B", a header "B" in column 7 gives 资金账户_1 = 7.
                                // Repeated parts make dic.Add throw, and that exception is wrapped
                                // below.
                                if (pd.OutWordName.Contains("_"))
                                {
                                    if (pd.WordName == "资金账户" || pd.WordName == "资金账号")
                                    {
                                        var tempList = pd.OutWordName.Split('_').ToList();
                                        Dictionary<string, int> dic = new Dictionary<string, int>();
                                        for (int a = 0; a < tempList.Count; a++)
                                        {
                                            dic.Add(tempList[a], a);
                                        }
                                        if (tempList.Contains(word))
                                        {
                                            // The first column matching a part keeps it; a later
                                            // duplicate stops checking templates for that column.
                                            if (exceldictionary.Keys.Contains(pd.WordName + "_" + dic[word]))
                                            {
                                                break;
                                            }
                                            exceldictionary[pd.WordName + "_" + dic[word]] = i;
                                        }
                                    }
                                }
                                // An exact title match maps the field and ends the search for this
                                // column, so each column matches at most one field exactly. If the
                                // field was already mapped, the earlier column wins.
                                if (word == pd.OutWordName)
                                {
                                    if (exceldictionary.Keys.Contains(pd.WordName))
                                    {
                                        break;
                                    }
                                    exceldictionary[pd.WordName] = i; break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here, such as a duplicate part name, leave as OException and are
                // wrapped again by the calling reader.
                throw new OException(ex.Message, ex, false);
            }
            return exceldictionary;
        }
    }
}
