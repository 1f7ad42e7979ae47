/*
 * Reads tab-separated history text exports into lists of position, deal or capital view models,
 * driven by column templates fetched from TemplateCache by templateId. Each public reader follows
 * the same path. It loads every line, takes the header line at the 1-based filerow and maps
 * template WordNames to column indexes by matching header cells against each param's OutWordName,
 * starting at the 1-based columnrow. It returns an empty list with a logged warning when nothing
 * maps or ImportBizCommon.ContainMustColumn rejects the mapping. Otherwise it drops a trailing
 * summary line and turns each non-blank data line into a model stamped with the caller's fund,
 * asset, account type, file path and template id. The deal and capital readers also join a capital
 * account split over two columns, and the capital reader can compute the current balance from a
 * plus/minus expression through TxtCapitalAviAndPai. All state is local to each call.
 */
namespace O.Menu.Manage.HistoryImport
{
    using O.Common.GlobalContext;
    using O.Menu.Manage.Common;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;



    /// <summary>
    /// 历史txt数据文件读取
    /// </summary>
    public class HistoryTxtReadHelper
    {
        #region 持仓明细

        /// <summary>
        /// 持仓明细
        /// </summary>
        /// <returns></returns>
        public static List<PositionViewModel> GetPositionFromTxt(int templateId, string filepath, int filerow, int columnrow, int fundId, int assetId, char type)
        {
            
            // Maps a template WordName to the 0-based index of its header cell; this one map
            // drives both the required-column check and every row's reading.
            Dictionary<string, int> dic = new Dictionary<string, int>();
            List<PositionViewModel> viewlist = new List<PositionViewModel>();

            // Each param pairs an internal WordName, used as the switch key below, with
            // OutWordName, the heading text expected in the file.
            var templateParam = TemplateCache.Instance.GetPK(templateId).HistoryPositionParamList;
            // The whole file is held in memory, so the header, the data lines and the last line
            // can all be addressed by index.
            string[] strArr = File.ReadAllLines(filepath, Encoding.Default);
            // filerow is 1-based for the header: with filerow 3 the header is strArr[2] and data
            // starts at strArr[3], since the row loop begins at i = filerow.
            string[] proArr = strArr[filerow - 1].Split('\t');

            // totalline is used only to locate the last line for the summary test.
            int totalline = strArr.Count();

            #region 对应项
            // The header scan starts at the template's 1-based first column, columnrow; columns
            // before it are never matched.
            for (int column = columnrow - 1; column != proArr.Count(); ++column)
            {
                // Every param with a heading is tried against the current cell; a match needs
                // exact, case-sensitive equality with no trimming.
                foreach (ColumnTemplateParam q in templateParam)
                {
                    if (!string.IsNullOrEmpty(q.OutWordName))
                    {
                        string value = proArr[column];
                        if (value == q.OutWordName)
                        {
                            // The first column that matches a WordName keeps it. When a later
                            // column matches an already mapped name, break leaves the param loop
                            // for that column, so params after that one are not tried against it.
                            if (dic.Keys.Contains(q.WordName)) break;
                            else dic[q.WordName] = column;
                        }
                    }
                }
            }

            // No mapping at all means no header cell matched any heading, for example when filerow
            // points at the wrong line; this is reported through the log and an empty list, not an
            // exception.
            if (dic.Count == 0)
            {
                GContext.Get<ILogManager>().LogMenu_Warn(MethodBase.GetCurrentMethod(), string.Format(Manage.HistoryImport.Properties.Resources.UnReadableCSVFile_X, filepath, Manage.HistoryImport.Properties.Resources.PleaseCheckTxtTitle));
                return viewlist;
            }
            #endregion

            #region  check 必要项目  
            string strMessage = string.Empty;
            // strMessage is filled by ContainMustColumn and is used only to format the warning;
            // the mapping is not changed by the check.
            if (!ImportBizCommon.ContainMustColumn(dic, 2, ImportBusinessType.History, ref strMessage, false))
            {
                GContext.Get<ILogManager>().LogMenu_Warn(MethodBase.GetCurrentMethod(), Manage.HistoryImport.Properties.Resources.TxtReadFail + string.Format(Manage.HistoryImport.Properties.Resources.NoMustColumn_X, strMessage));
                return viewlist;
            }
            #endregion

            #region 没有合计一行的情况
            // endrow is an exclusive bound on line indexes; starting at the line count means the
            // last line is read as data unless it is a summary.
            int endrow = strArr.Count();
            bool haveSummaryRow = false;
            // Only the final line is tested, and only from columnrow - 1 onward; a summary line
            // anywhere else is read as data.
            string[] lastTitle = strArr[totalline - 1].Split('\t');
            for (int col = columnrow - 1; col != lastTitle.Count(); ++col)
            {
                string row = lastTitle[col];
                if (DataImportConvertHelperEx.ContainSummary(row))
                    haveSummaryRow = true;
            }
            // Example: 10 lines, header at filerow 1 and a summary on the last line give endrow 9,
            // so strArr[1] through strArr[8] are read.
            if (haveSummaryRow)
                endrow--;
            #endregion

            for (int i = filerow; i != endrow; ++i)
            {
                // Blank or whitespace-only lines, including a trailing empty line, produce no
                // model.
                if (string.IsNullOrWhiteSpace(strArr[i])) continue;
                string[] tempString = strArr[i].Split('\t');
                PositionViewModel model = new PositionViewModel();
                foreach (var kv in dic)
                {
                    int colum = kv.Value;
                    // A blank cell at the first column, columnrow - 1, is taken to mean the data
                    // row is shifted one column right of the header, so every mapped index is
                    // moved by one.
                    if (string.IsNullOrWhiteSpace(tempString.ElementAtOrDefault(columnrow - 1)))
                    {
                        colum++;
                    }
                    // A cell past the end of a short row reads as null and is skipped.
                    string value = tempString.ElementAtOrDefault(colum);
                    if (value == null) continue;
                    // Keys without a case are ignored. BusinessDate and StockName keep their text
                    // verbatim, and every other field passes through RemoveSpecialChar. All values
                    // stay strings, and no number or date is parsed here.
                    switch (kv.Key)
                    {
                        case "BusinessDate": model.BusinessDate = value; break;
                        case "ReportCode": model.RepordCode = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "StockName": model.StockName = value;  break;
                        case "MortgageAmount": model.MortgageAmount = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "InvestType": model.InvestType = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "MarketName": model.MarketName = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "AvailableAmount": model.AvailableAmount = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "StockholderId": model.StockholderId = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "PositionType": model.PositionType = ImportHelperBase.RemoveSpecialChar(value); break;  
                        case "CurrentAmount": model.CurrentAmount = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "CostPrice": model.CostPrice = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "CurrentCost": model.CurrentCost = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "AccumulateProfit": model.AccumulateProfit = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "CapitalAccountNo": model.CapitalAccountNo = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "FullPriceCost": model.FullPriceCost = ImportHelperBase.RemoveSpecialChar(value); break;
                        default: break;
                    }


                }

                // 固定列
                model.FundId = fundId;
                // These values come from the arguments, not the file, and are the same for every
                // row of one call.
                model.AssetId = assetId;
                model.CapitalAccountType = type;
                model.FilePath = filepath;
                model.TemplateId = templateId;

                viewlist.Add(model);
            }
            return viewlist;
        }
        #endregion

        #region 成交明细
        /// <summary>
        /// 成交明细
        /// </summary>
        /// <returns></returns>
        public static List<DealViewModel> GetDealFromTxt(int templateId, string filepath, int filerow, int columnrow, int fundId, int assetId, char type)
        {

            // Same mapping scheme as the position reader, but keys may also take the forms
            // CapitalAccountNo_0 and CapitalAccountNo_1 for an account split over two columns.
            Dictionary<string, int> dic = new Dictionary<string, int>();
            List<DealViewModel> viewlist = new List<DealViewModel>();

            // The deal params are used here; the other steps match the position reader apart from
            // the split account and the DealNo fallback.
            var templateParam = TemplateCache.Instance.GetPK(templateId).HistoryDealParamList;
            string[] strArr = File.ReadAllLines(filepath, Encoding.Default);
            string[] proArr = strArr[filerow - 1].Split('\t');

            int totalline = strArr.Count();

            #region 对应项
            for (int column = columnrow - 1; column != proArr.Count(); ++column)
            {
                foreach (ColumnTemplateParam q in templateParam)
                {
                    if (!string.IsNullOrEmpty(q.OutWordName))
                    {
                        string value = proArr[column];
                        //特殊项目（资金账户（沪，新））处理
                        if (q.WordName == "CapitalAccountNo" && q.OutWordName.Contains("_"))
                        {
                            // An underscore in the CapitalAccountNo heading means the account
                            // spans two columns. Example: heading "A_B" with header cell "B" maps
                            // key "CapitalAccountNo_1" to that column, and a cell "A" maps
                            // "CapitalAccountNo_0".
                            List<string> outWordFields =q.OutWordName.Split('_').ToList<string>();
                            Dictionary<string, int> outWordDic = new Dictionary<string, int>();
                            //构建DIC
                            for (int i = 0; i < outWordFields.Count;i++ )
                            {
                                // Dictionary.Add throws on a repeated part, for example "A_A", so
                                // the parts must be distinct.
                                outWordDic.Add(outWordFields[i], i);
                            }
                            if (outWordFields.Contains(value))
                            {
                                // Each part keeps its first matching column, as plain headings do.
                                if (dic.Keys.Contains(q.WordName + "_" +outWordDic[value])) break;
                                else dic[q.WordName + "_" + outWordDic[value]] = column;
                            }

                        }

                        // The full heading is still compared as well, so a cell holding the whole
                        // text "A_B" maps plain CapitalAccountNo.
                        if (value == q.OutWordName)
                        {
                            if (dic.Keys.Contains(q.WordName)) break;
                            else dic[q.WordName] = column;
                        }
                    }
                }
            }

            if (dic.Count == 0)
            {
                GContext.Get<ILogManager>().LogMenu_Warn(MethodBase.GetCurrentMethod(), string.Format(Manage.HistoryImport.Properties.Resources.UnReadableCSVFile_X, filepath, Manage.HistoryImport.Properties.Resources.PleaseCheckTxtTitle));
                return viewlist;
            }
            #endregion

            #region  check 必要项目
            // The flag is set when the header has no DealNo column although the template names
            // DealNo with the heading 序号 (compared after trimming). It is computed from the
            // mapping before any row is read and is acted on after all rows are built.
            bool bCheckDealNoColumn = !dic.ContainsKey("DealNo") &&
                     templateParam.Exists(q => q.WordName == "DealNo" && q.OutWordName.Trim() == "序号");
            string strMessage = string.Empty;
            // The required-column check runs on the mapping as found; the DealNo fallback adds no
            // entry to dic.
            if (!ImportBizCommon.ContainMustColumn(dic, 1, ImportBusinessType.History, ref strMessage, false))
            {
                GContext.Get<ILogManager>().LogMenu_Warn(MethodBase.GetCurrentMethod(), Manage.HistoryImport.Properties.Resources.TxtReadFail + string.Format(Manage.HistoryImport.Properties.Resources.NoMustColumn_X, strMessage));
                return viewlist;
            }
            #endregion

            #region 没有合计一行的情况
            int endrow = strArr.Count();
            bool haveSummaryRow = false;
            string[] lastTitle = strArr[totalline - 1].Split('\t');
            for (int col = columnrow - 1; col != lastTitle.Count(); ++col)
            {
                string row = lastTitle[col];
                if (DataImportConvertHelperEx.ContainSummary(row))
                    haveSummaryRow = true;
            }
            if (haveSummaryRow)
                endrow--;
            #endregion

            for (int i = filerow; i != endrow; ++i)
            {
                if (string.IsNullOrWhiteSpace(strArr[i])) continue;
                string[] tempString = strArr[i].Split('\t');
                DealViewModel model = new DealViewModel();
                // Both account parts are reset for each row, so a part read on one line never
                // carries into the next.
                string capitalAccountFirstPart = string.Empty;
                string capitalAccountSecondPart=string.Empty;
                foreach (var kv in dic)
                {
                    int colum = kv.Value;
                    if (string.IsNullOrWhiteSpace(tempString.ElementAtOrDefault(columnrow - 1)))
                    {
                        colum++;
                    }
                    string value = tempString.ElementAtOrDefault(colum);
                    if (value == null) continue;
                    switch (kv.Key)
                    {
                        case "DealNo": model.DealNo = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "StockholderId": model.StockholderId = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "DealDate": model.DealDate = value; break;
                        case "ReportCode": model.ReportCode = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "StockName": model.StockName = value; break;
                        case "EntrustDirection": model.EntrustDirection = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "DealPrice": model.DealPrice = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "DealAmount": model.DealAmount = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "EntrustOc": model.EntrustOc = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "BsDirection": model.BsDirection = ImportHelperBase.RemoveSpecialChar(value); break;  
                        // Both parts join in either key order. Part 0 also takes the else branch
                        // and sets the account to itself, part 1 only stores its value, and once
                        // both are non-empty they are joined. Example: "123" and "456" give
                        // "123_456"; with only part 0 the account is "123"; with only part 1 it
                        // stays unset.
                        case "CapitalAccountNo": case "CapitalAccountNo_0": case "CapitalAccountNo_1":
                            if (kv.Key.Contains("_0"))
                            {
                                capitalAccountFirstPart = ImportHelperBase.RemoveSpecialChar(value);
                            }
                            if (kv.Key.Contains("_1"))
                            {
                                capitalAccountSecondPart = ImportHelperBase.RemoveSpecialChar(value);
                            }
                            else
                            {
                                model.CapitalAccountNo = ImportHelperBase.RemoveSpecialChar(value);
                            }
                            if (!string.IsNullOrEmpty(capitalAccountFirstPart) && !string.IsNullOrEmpty(capitalAccountSecondPart))
                                model.CapitalAccountNo = capitalAccountFirstPart + "_" +  capitalAccountSecondPart;
                            break;
                        case "Commission": model.Commission = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "StampDuty": model.StampDuty = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "TransferFee": model.TransferFee = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "HandlingFee": model.HandlingFee = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "ManagementFee": model.ManagementFee = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "CollectingFee": model.CollectingFee = ImportHelperBase.RemoveSpecialChar(value); break;
                        // A time cell that DateTime.TryParse cannot read, such as a blank or
                        // "093015", is kept as it is.
                        case "DealTime": DateTime time; model.DealTime = DateTime.TryParse(value, out time) ? time.ToLongTimeString() : value; break;
                        case "InvestType": model.InvestType = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "SettlementFee": model.SettlementFee = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "DeliveryFee": model.DeliveryFee = ImportHelperBase.RemoveSpecialChar(value); break;
                        case "MarketName": model.MarketName = ImportHelperBase.RemoveSpecialChar(value); break;
                        default: break;
                    }


                }

                // 固定列
                model.FundId = fundId;
                model.AssetId = assetId;
                model.CapitalAccountType = type;
                model.FilePath = filepath;
                model.TemplateId = templateId;

                viewlist.Add(model);
            }

            // Each row's DealNo is filled from ManageConst.GetCurrentPrimaryKey(), called once per
            // row in list order.
            if (bCheckDealNoColumn)
            {
                viewlist.ForEach(x=>x.DealNo = ManageConst.GetCurrentPrimaryKey().ToString());
            }

            return viewlist;
        }
        #endregion

        #region 资产状况
        /// <summary>
        /// 资产状况
        /// </summary>
        /// <returns></returns>
        public static List<CapitalViewModel> GetCapitalFromTxt(int templateId, string filepath, int filerow, int columnrow, int fundId, int assetId, char type)
        {

            Dictionary<string, int> dic = new Dictionary<string, int>();
            List<CapitalViewModel> viewlist = new List<CapitalViewModel>();

            // The file is read before the template is fetched here; neither step depends on the
            // other.
            string[] strArr = File.ReadAllLines(filepath, Encoding.Default);
            string[] proArr = strArr[filerow - 1].Split('\t');

            int totalline = strArr.Count();
            var capitalParam = TemplateCache.Instance.GetPK(templateId).HistoryCapitalParamList;
            // When IsSumAndSubtraction reports true for the CurrentBalance word, the balance is
            // computed per row from other columns instead of being read from a single column.
            bool isSumAndSubtraction = DataImportConvertHelperEx.IsSumAndSubtraction(capitalParam, ManageConst.CurrentBalance);
            #region 对应项
            if (isSumAndSubtraction)
            {
                // The header is matched against the list DivideField returns rather than the raw
                // template params; the matching rules, including the split account, are otherwise
                // the same as in the else branch.
                List<ColumnTemplateParam> divList = DataImportConvertHelperEx.DivideField(capitalParam,ManageConst.CurrentBalance);
          
                for (int column = columnrow - 1; column != proArr.Count(); ++column)
                {
                    foreach (ColumnTemplateParam q in divList)
                    {
                        if (!string.IsNullOrEmpty(q.OutWordName))
                        {
                            string value = proArr[column];
                            //特殊项目（资金账户（沪，新））处理
                            if (q.WordName == "CapitalAccountNo" && q.OutWordName.Contains("_"))
                            {
                                List<string> outWordFields = q.OutWordName.Split('_').ToList<string>();
                                Dictionary<string, int> outWordDic = new Dictionary<string, int>();
                                //构建DIC
                                for (int i = 0; i < outWordFields.Count; i++)
                                {
                                    outWordDic.Add(outWordFields[i], i);
                                }
                                if (outWordFields.Contains(value))
                                {
                                    if (dic.Keys.Contains(q.WordName + "_" + outWordDic[value])) break;
                                    else dic[q.WordName + "_" + outWordDic[value]] = column;
                                }

                            }

                            if (value == q.OutWordName)
                            {
                                if (dic.Keys.Contains(q.WordName)) break;
                                else dic[q.WordName] = column;
                            }
                        }
                    }
                }
            }
            else
            {
                // Params without a heading are skipped by continue; the rest follows the same
                // rules as the deal reader's mapping.
                for (int column = columnrow - 1; column != proArr.Count(); ++column)
                    {
                        foreach (ColumnTemplateParam q in capitalParam)
                        {
                            if (string.IsNullOrEmpty(q.OutWordName)) continue;
                            string value = proArr[column];

                            //特殊项目（资金账户（沪，新））处理
                            if (q.WordName == "CapitalAccountNo" && q.OutWordName.Contains("_"))
                            {
                                List<string> outWordFields = q.OutWordName.Split('_').ToList<string>();
                                Dictionary<string, int> outWordDic = new Dictionary<string, int>();
                                //构建DIC
                                for (int i = 0; i < outWordFields.Count; i++)
                                {
                                    outWordDic.Add(outWordFields[i], i);
                                }
                                if (outWordFields.Contains(value))
                                {
                                    if (dic.Keys.Contains(q.WordName + "_" + outWordDic[value])) break;
                                    else dic[q.WordName + "_" + outWordDic[value]] = column;
                                }

                            }

                            if (value == q.OutWordName)
                            {
                                if (dic.Keys.Contains(q.WordName)) break;
                                else dic[q.WordName] = column;
                            }
                        }
                    }
                }

            if (dic.Count == 0)
            {
                GContext.Get<ILogManager>().LogMenu_Warn(MethodBase.GetCurrentMethod(), string.Format(Manage.HistoryImport.Properties.Resources.UnReadableCSVFile_X, filepath, Manage.HistoryImport.Properties.Resources.PleaseCheckTxtTitle));
                return viewlist;
            }
            #endregion

            #region  check 必要项目  
            // With an expression-based CurrentBalance there is no single source column, so a
            // placeholder index is added only to pass the required-column check, and only when
            // every column the expression names was found. The value is computed per row from
            // the expression, not read from this index.
            if (isSumAndSubtraction && !dic.ContainsKey(ManageConst.CurrentBalance) && capitalParam.Find(q => q.WordName == ManageConst.CurrentBalance).OutWordName.Split('+', '-').All(dic.ContainsKey))
                dic[ManageConst.CurrentBalance] = dic.Count + 1;
            string strMessage = string.Empty;
            // The same check as in the other readers, with this reader's own business argument; it
            // sees any placeholder added above.
            if (!ImportBizCommon.ContainMustColumn(dic, 3, ImportBusinessType.History, ref strMessage, false))
            {
                GContext.Get<ILogManager>().LogMenu_Warn(MethodBase.GetCurrentMethod(), Manage.HistoryImport.Properties.Resources.TxtReadFail + string.Format(Manage.HistoryImport.Properties.Resources.NoMustColumn_X, strMessage));
                return viewlist;
            }
            #endregion

            #region 没有合计一行的情况
            int endrow = strArr.Count();
            bool haveSummaryRow = false;
            string[] lastTitle = strArr[totalline - 1].Split('\t');
            for (int col = columnrow - 1; col != lastTitle.Count(); ++col)
            {
                string row = lastTitle[col];
                if (DataImportConvertHelperEx.ContainSummary(row))
                    haveSummaryRow = true;
            }
            if (haveSummaryRow)
                endrow--;
            #endregion

            // Rows are read between the header and endrow, skipping blank lines, as in the other
            // readers.
            for (int i = filerow; i != endrow; ++i)
            {
                if (string.IsNullOrWhiteSpace(strArr[i])) continue;
                string[] tempString = strArr[i].Split('\t');
                CapitalViewModel model = new CapitalViewModel();
                string capitalAccountFirstPart = string.Empty;
                string capitalAccountSecondPart = string.Empty;
                // isNotRMB is per row and decides at the end whether the row is kept at all.
                bool isNotRMB = false;
                foreach (var kv in dic)
                {
                    int colum = kv.Value;
                    if (string.IsNullOrWhiteSpace(tempString.ElementAtOrDefault(columnrow - 1)))
                    {
                        colum++;
                    }
                    // The expression balance's placeholder index is not a real column, so it
                    // yields "0" rather than indexing the row.
                    string value = "0";
                    // Only the expression balance skips reading from the row; every other key
                    // takes its cell or null when the row is too short.
                    if (!(isSumAndSubtraction && kv.Key == ManageConst.CurrentBalance))
                        value = tempString.ElementAtOrDefault(colum);
                    // && binds tighter than ||, so the switch runs for the expression balance key
                    // even with no cell, and for any other key only when its cell exists.
                    if (isSumAndSubtraction && kv.Key == ManageConst.CurrentBalance || value != null)
                    {
                        switch (kv.Key)
                        {
                            case CapitalViewModels.key_Date: model.BusinessDate = value; break;
                            case CapitalViewModels.key_CurrentBalance: string balance = value; 

                                // The expression is evaluated against this row's cells, and the
                                // flag is set to true whatever the result, even when every operand
                                // cell is blank and the sum is 0.
                                if (isSumAndSubtraction)
                                {
                                    //按表达式计算
                                    balance = TxtCapitalAviAndPai(capitalParam, tempString, dic);
                                    model.CurrentBalanceFlag = true;
                                }
                                else
                                    model.CurrentBalanceFlag = !string.IsNullOrWhiteSpace(value);
                                // The cleaning is applied to the read value and the computed sum
                                // alike.
                                model.CurrentBalance = ImportHelperBase.RemoveSpecialChar(balance); 
                                break;                       
                            // When no currency column is mapped, isNotRMB stays false and the row
                            // is kept with CurrencyType unset.
                            case CapitalViewModels.key_CurrencyType: 
                                // IsRMB decides whether the text counts as RMB; a matching row
                                // gets the ManageConst.RMB value rather than the file's own text.
                                if (value.IsRMB()) 
                                model.CurrencyType = ManageConst.RMB;
                                else isNotRMB = true;
                                break;
                            // Split accounts are joined as in the deal reader: part 0 alone gives
                            // the first part, and both parts give first_second.
                            case CapitalViewModels.key_CapitalAccountNo: case "CapitalAccountNo_0": case "CapitalAccountNo_1":
                                if (kv.Key.Contains("_0"))
                                {
                                    capitalAccountFirstPart = ImportHelperBase.RemoveSpecialChar(value);
                                }
                                if (kv.Key.Contains("_1"))
                                {
                                    capitalAccountSecondPart = ImportHelperBase.RemoveSpecialChar(value);
                                }
                                else
                                {
                                    model.CapitalAccountNo = ImportHelperBase.RemoveSpecialChar(value);
                                }
                                if (!string.IsNullOrEmpty(capitalAccountFirstPart) && !string.IsNullOrEmpty(capitalAccountSecondPart))
                                    model.CapitalAccountNo = capitalAccountFirstPart + "_" + capitalAccountSecondPart;
                                break;
                            case CapitalViewModels.key_AviAvi: model.AvailableBalance = ImportHelperBase.RemoveSpecialChar(value); break;
                            // Each flag records whether the cell was non-blank, separately from
                            // the cleaned value, so a blank cell can be told apart from one that
                            // cleans to empty.
                            case CapitalViewModels.key_HgAsset: model.HgAssetFlag = !string.IsNullOrWhiteSpace(value); model.HgAsset = ImportHelperBase.RemoveSpecialChar(value); break;
                            case CapitalViewModels.key_TotalUnitDividends: model.TotalUnitDividendsFlag = !string.IsNullOrWhiteSpace(value); model.TotalUnitDividends = ImportHelperBase.RemoveSpecialChar(value); break;
                            case CapitalViewModels.key_TotalValue: model.TotalValueFlag = !string.IsNullOrWhiteSpace(value); model.TotalValue = ImportHelperBase.RemoveSpecialChar(value); break;
                            case CapitalViewModels.key_NetValue: model.NetValueFlag = !string.IsNullOrWhiteSpace(value); model.NetValue = ImportHelperBase.RemoveSpecialChar(value); break;
                            case CapitalViewModels.key_UnitNav: model.UnitNavFlag = !string.IsNullOrWhiteSpace(value); model.UnitNav = ImportHelperBase.RemoveSpecialChar(value); break;
                            default: break;
                        }
                    }


                }
                // A row with a non-RMB currency is dropped whole, and its fixed columns are never
                // set.
                if (!isNotRMB)
                {
                    // 固定列
                    model.FundId = fundId;
                    model.AssetId = assetId;
                    model.CapitalAccountType = type;
                    model.FilePath = filepath;
                    model.TemplateId = templateId;

                    viewlist.Add(model);
                }
            }
            return viewlist;

        }

        /// <summary>
        /// 按模板中的加减表达式计算当前余额，模板中没有该项时返回默认值
        /// </summary>
        /// <param name="list"></param>
        /// <param name="cells"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static string TxtCapitalAviAndPai(List<ColumnTemplateParam> list, string[] cells, Dictionary<string, int> dic)
        {
            // "0" is returned when the template has no CurrentBalance param.
            string restr = "0";
            var balanceParam = list.Find(x => x.WordName == ManageConst.CurrentBalance);
            if (balanceParam != null)
            {
                string outvalue = balanceParam.OutWordName;
                // The expression is split into operand names on both operators; the operators
                // themselves are recovered from their positions below. Names are used exactly as
                // split, so spaces around an operator become part of a name, which must then equal
                // the key in dic.
                string[] operList = outvalue.Split('+', '-');
                string firstName = operList[0];
                double sum = 0;
                if (!string.IsNullOrWhiteSpace(cells[dic[firstName]]))
                {
                    sum = Convert.ToDouble(ImportHelperBase.RemoveSpecialChar(cells[dic[firstName]]));
                }

                for (int i = 1; i < operList.Length; i++)
                {
                    int operIndex = 0;
                    string opname = operList[i];
                    // operIndex is the position of the operator before operand i: the lengths of
                    // operands 0 to i-1 plus one for each operator between them. Example: "A+BB-C"
                    // gives operands A, BB and C; for i=1 operIndex is 1, which holds '+', and for
                    // i=2 it is 1+(2+1)=4, which holds '-'.
                    for (int j = 0; j < i; j++)
                    {
                        int len = operList[j].Length;
                        if (j != 0) len++;
                        operIndex += len;
                    }
                    
                    char opChar = balanceParam.OutWordName[operIndex];  // + - 
                    // Example: with A "100", BB "20" and C "5", the sum runs 100, then +20 gives
                    // 120, then -5 gives 115, returned as "115".
                    if (opChar == '+')
                    {
                        if (!string.IsNullOrWhiteSpace(cells[dic[opname]]))
                        {
                            sum += Convert.ToDouble(ImportHelperBase.RemoveSpecialChar(cells[dic[opname]]));
                        }
                    }
                    else if (opChar == '-')
                    {
                        if (!string.IsNullOrWhiteSpace(cells[dic[opname]]))
                        {
                            sum -= Convert.ToDouble(ImportHelperBase.RemoveSpecialChar(cells[dic[opname]]));
                        }
                    }
                }
                // The sum is formatted with double.ToString() under the current culture before the
                // caller cleans it with RemoveSpecialChar.
                restr = sum.ToString();


            }
            return restr;

        }

        #endregion

    }
}
