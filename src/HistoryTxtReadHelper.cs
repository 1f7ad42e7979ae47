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
            
            Dictionary<string, int> dic = new Dictionary<string, int>();
            List<PositionViewModel> viewlist = new List<PositionViewModel>();

            var templateParam = TemplateCache.Instance.GetPK(templateId).HistoryPositionParamList;
            // Encoding.Default is the system ANSI code page, so files must be saved in that
            // encoding for header names to match.
            string[] strArr = File.ReadAllLines(filepath, Encoding.Default);
            // filerow is the 1-based line number of the header row.
            string[] proArr = strArr[filerow - 1].Split('\t');

            int totalline = strArr.Count();

            #region 对应项
            // The header scan starts at the template's 1-based first column, columnrow; columns
            // before it are never matched.
            for (int column = columnrow - 1; column != proArr.Count(); ++column)
            {
                foreach (ColumnTemplateParam q in templateParam)
                {
                    if (!string.IsNullOrEmpty(q.OutWordName))
                    {
                        string value = proArr[column];
                        if (value == q.OutWordName)
                        {
                            // A field keeps the first header column it matched; later duplicates
                            // stop the template scan for that column.
                            if (dic.Keys.Contains(q.WordName)) break;
                            else dic[q.WordName] = column;
                        }
                    }
                }
            }

            // An empty mapping means no header matched the template. The file is logged as
            // unreadable and an empty list is returned.
            if (dic.Count == 0)
            {
                GContext.Get<ILogManager>().LogMenu_Warn(MethodBase.GetCurrentMethod(), string.Format(Manage.HistoryImport.Properties.Resources.UnReadableCSVFile_X, filepath, Manage.HistoryImport.Properties.Resources.PleaseCheckTxtTitle));
                return viewlist;
            }
            #endregion

            #region  check 必要项目  
            string strMessage = string.Empty;
            // The number passed here selects the required-column set: 2 for positions, 1 for
            // deals, 3 for capital.
            if (!ImportBizCommon.ContainMustColumn(dic, 2, ImportBusinessType.History, ref strMessage, false))
            {
                GContext.Get<ILogManager>().LogMenu_Warn(MethodBase.GetCurrentMethod(), Manage.HistoryImport.Properties.Resources.TxtReadFail + string.Format(Manage.HistoryImport.Properties.Resources.NoMustColumn_X, strMessage));
                return viewlist;
            }
            #endregion

            #region 没有合计一行的情况
            int endrow = strArr.Count();
            bool haveSummaryRow = false;
            // Only the last line is checked for a totals marker; if one is found it is excluded
            // from the data rows.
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

            // Data starts on the line right after the header, since filerow is 1-based and i is
            // 0-based. The loop runs up to endrow, which excludes any totals line.
            for (int i = filerow; i != endrow; ++i)
            {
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
                    switch (kv.Key)
                    {
                        case "BusinessDate": model.BusinessDate = value; break;
                        case "ReportCode": string data = value; model.RepordCode = ImportHelperBase.RemoveSpecialChar(data); break;
                        case "StockName": model.StockName = value;  break;
                        case "MortgageAmount": string data1 = value; model.MortgageAmount = ImportHelperBase.RemoveSpecialChar(data1); break;
                        case "InvestType": string data2 = value; model.InvestType = ImportHelperBase.RemoveSpecialChar(data2); break;
                        case "MarketName": string data3 = value; model.MarketName = ImportHelperBase.RemoveSpecialChar(data3); break;
                        case "AvailableAmount": string data4 = value; model.AvailableAmount = ImportHelperBase.RemoveSpecialChar(data4); break;
                        case "StockholderId": string data5 = value; model.StockholderId = ImportHelperBase.RemoveSpecialChar(data5); break;
                        case "PositionType": string data6 = value; model.PositionType = ImportHelperBase.RemoveSpecialChar(data6); break;  
                        case "CurrentAmount": string data7 = value; model.CurrentAmount = ImportHelperBase.RemoveSpecialChar(data7); break;
                        case "CostPrice": string data8 = value; model.CostPrice = ImportHelperBase.RemoveSpecialChar(data8); break;
                        case "CurrentCost": string data9 = value; model.CurrentCost = ImportHelperBase.RemoveSpecialChar(data9); break;
                        case "AccumulateProfit": string data10 = value; model.AccumulateProfit = ImportHelperBase.RemoveSpecialChar(data10); break;
                        case "CapitalAccountNo": string data11 = value; model.CapitalAccountNo = ImportHelperBase.RemoveSpecialChar(data11); break;
                        case "FullPriceCost": string data12 = value; model.FullPriceCost = ImportHelperBase.RemoveSpecialChar(data12); break;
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

            Dictionary<string, int> dic = new Dictionary<string, int>();
            List<DealViewModel> viewlist = new List<DealViewModel>();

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
                            List<string> outWordFields =q.OutWordName.Split('_').ToList<string>();
                            Dictionary<string, int> outWordDic = new Dictionary<string, int>();
                            //构建DIC
                            for (int i = 0; i < outWordFields.Count;i++ )
                            {
                                // Dictionary.Add throws if the '_'-separated list repeats a name.
                                outWordDic.Add(outWordFields[i], i);
                            }
                            if (outWordFields.Contains(value))
                            {
                                // The break leaves the template loop for this header once a key is
                                // already mapped, so the first matching column wins.
                                if (dic.Keys.Contains(q.WordName + "_" +outWordDic[value])) break;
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
            // Checked before rows are read. If the template maps DealNo to a "序号" header that the
            // file lacks, every deal later gets a generated key in place of a number.
            bool bCheckDealNoColumn = !dic.ContainsKey("DealNo") &&
                     templateParam.Exists(q => q.WordName == "DealNo" && q.OutWordName.Trim() == "序号");
            string strMessage = string.Empty;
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
                string direction = string.Empty;
                string capitalAcc=string.Empty;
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
                        case "DealNo": string data = value; model.DealNo = ImportHelperBase.RemoveSpecialChar(data); break;
                        case "StockholderId": string data1 = value; model.StockholderId = ImportHelperBase.RemoveSpecialChar(data1); break;
                        case "DealDate": model.DealDate = value; break;
                        case "ReportCode": string data2 = value; model.ReportCode = ImportHelperBase.RemoveSpecialChar(data2); break;
                        case "StockName": model.StockName = value; break;
                        case "EntrustDirection": string data3 = value; model.EntrustDirection = ImportHelperBase.RemoveSpecialChar(data3); break;
                        case "DealPrice": string data4 = value; model.DealPrice = ImportHelperBase.RemoveSpecialChar(data4); break;
                        case "DealAmount": string data5 = value; model.DealAmount = ImportHelperBase.RemoveSpecialChar(data5); break;
                        case "EntrustOc": string data6 = value; model.EntrustOc = ImportHelperBase.RemoveSpecialChar(data6); break;
                        case "BsDirection": string data7 = value; model.BsDirection = ImportHelperBase.RemoveSpecialChar(data7); break;  
                        case "CapitalAccountNo": case "CapitalAccountNo_0": case "CapitalAccountNo_1":
                            if (kv.Key.Contains("_0"))
                            {
                                string data8 = value;
                                direction = ImportHelperBase.RemoveSpecialChar(data8);
                            }
                            if (kv.Key.Contains("_1"))
                            {
                                string data13 = value;
                                capitalAcc = ImportHelperBase.RemoveSpecialChar(data13);
                            }
                            else
                            {
                                string data14 = value;
                                model.CapitalAccountNo = ImportHelperBase.RemoveSpecialChar(data14);
                            }
                            // The account becomes "first_second" only when both parts are
                            // non-empty.
                            if (!string.IsNullOrEmpty(direction) && !string.IsNullOrEmpty(capitalAcc))
                                model.CapitalAccountNo = direction + "_" +  capitalAcc;
                            break;
                        case "Commission": string data9 = value; model.Commission = ImportHelperBase.RemoveSpecialChar(data9); break;
                        case "StampDuty": string data10 = value; model.StampDuty = ImportHelperBase.RemoveSpecialChar(data10); break;
                        case "TransferFee": string data11 = value; model.TransferFee = ImportHelperBase.RemoveSpecialChar(data11); break;
                        case "HandlingFee": string data12 = value; model.HandlingFee = ImportHelperBase.RemoveSpecialChar(data12); break;
                        case "ManagementFee": string data15 = value; model.ManagementFee = ImportHelperBase.RemoveSpecialChar(data15); break;
                        case "CollectingFee": string data16 = value; model.CollectingFee = ImportHelperBase.RemoveSpecialChar(data16); break;
                        // A time cell that DateTime.TryParse cannot read, such as a blank or
                        // "093015", is kept as it is.
                        case "DealTime": DateTime time17; string data17 = DateTime.TryParse(value, out time17) ? time17.ToLongTimeString() : value; model.DealTime = data17; break;
                        case "InvestType": string data18 = value; model.InvestType = ImportHelperBase.RemoveSpecialChar(data18); break;
                        case "SettlementFee": string data19 = value; model.SettlementFee = ImportHelperBase.RemoveSpecialChar(data19); break;
                        case "DeliveryFee": string data20 = value; model.DeliveryFee = ImportHelperBase.RemoveSpecialChar(data20); break;
                        case "MarketName": string data21 = value; model.MarketName = ImportHelperBase.RemoveSpecialChar(data21); break;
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

            if (bCheckDealNoColumn)
            {
                // The key from GetCurrentPrimaryKey is applied to every row after parsing.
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

            string[] strArr = File.ReadAllLines(filepath, Encoding.Default);
            string[] proArr = strArr[filerow - 1].Split('\t');

            int totalline = strArr.Count();
            var capitalParam = TemplateCache.Instance.GetPK(templateId).HistoryCapitalParamList;
            // When the template gives CurrentBalance as a '+'/'-' expression of other columns,
            // header matching uses the split-out field list instead of the raw template.
            bool isSumAndSubtraction = DataImportConvertHelperEx.IsSumAndSubtraction(capitalParam, "CurrentBalance");
            #region 对应项
            if (isSumAndSubtraction)
            {
                // Each operand of the expression becomes its own template entry, so its header can
                // be mapped to a column index for TxtCapitalAviAndPai.
                List<ColumnTemplateParam> divList = DataImportConvertHelperEx.DivideField(capitalParam,"CurrentBalance");
          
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
            if (isSumAndSubtraction && !dic.ContainsKey("CurrentBalance") && capitalParam.Find(q => q.WordName == "CurrentBalance").OutWordName.Split('+', '-').All(dic.ContainsKey))
                dic["CurrentBalance"] = dic.Count + 1;
            string strMessage = string.Empty;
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

            for (int i = filerow; i != endrow; ++i)
            {
                if (string.IsNullOrWhiteSpace(strArr[i])) continue;
                string[] tempString = strArr[i].Split('\t');
                CapitalViewModel model = new CapitalViewModel();
                string direction = string.Empty;
                string capitalAcc = string.Empty;
                bool aviAndPaiNotSame = false;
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
                    if (!(isSumAndSubtraction && kv.Key == "CurrentBalance"))
                        value = tempString.ElementAtOrDefault(colum);
                    // && binds tighter than ||, so this reads (expression balance) or (value is
                    // not null). The computed balance is always processed even when the cell was
                    // skipped.
                    if (isSumAndSubtraction && kv.Key == "CurrentBalance" || value != null)
                    {
                        switch (kv.Key)
                        {
                            case CapitalViewModels.key_Date: model.BusinessDate = value; break;
                            case CapitalViewModels.key_CurrentBalance: string data = value; 

                                if (isSumAndSubtraction)
                                {
                                    //按表达式计算
                                    data = TxtCapitalAviAndPai(capitalParam, tempString, dic);
                                    // The expression result is always flagged as present, even
                                    // when every operand cell was empty and the sum is 0.
                                    model.CurrentBalanceFlag = true;
                                }
                                else
                                    model.CurrentBalanceFlag = !string.IsNullOrWhiteSpace(value);
                                model.CurrentBalance = ImportHelperBase.RemoveSpecialChar(data); 
                                break;                       
                            case CapitalViewModels.key_CurrencyType: 
                                // A row whose currency is not RMB sets a flag that keeps the whole
                                // row out of the result.
                                if (value.IsRMB()) 
                                model.CurrencyType = ManageConst.RMB;
                                else aviAndPaiNotSame = true;
                                break;
                            case CapitalViewModels.key_CapitalAccountNo: case "CapitalAccountNo_0": case "CapitalAccountNo_1":
                                if (kv.Key.Contains("_0"))
                                {
                                    string data1 = value;
                                    direction = ImportHelperBase.RemoveSpecialChar(data1);
                                }
                                if (kv.Key.Contains("_1"))
                                {
                                    string data8 = value;
                                    capitalAcc = ImportHelperBase.RemoveSpecialChar(data8);
                                }
                                else
                                {
                                    string data9 = value;
                                    model.CapitalAccountNo = ImportHelperBase.RemoveSpecialChar(data9);
                                }
                                if (!string.IsNullOrEmpty(direction) && !string.IsNullOrEmpty(capitalAcc))
                                    model.CapitalAccountNo = direction + "_" + capitalAcc;
                                break;
                            case CapitalViewModels.key_AviAvi: string data2 = value; model.AvailableBalance = ImportHelperBase.RemoveSpecialChar(data2); break;
                            case CapitalViewModels.key_HgAsset: string data3 = value; model.HgAssetFlag = !string.IsNullOrWhiteSpace(value); model.HgAsset = ImportHelperBase.RemoveSpecialChar(data3); break;
                            case CapitalViewModels.key_TotalUnitDividends: string data4 = value; model.TotalUnitDividendsFlag = !string.IsNullOrWhiteSpace(value); model.TotalUnitDividends = ImportHelperBase.RemoveSpecialChar(data4); break;
                            case CapitalViewModels.key_TotalValue: string data5 = value; model.TotalValueFlag = !string.IsNullOrWhiteSpace(value); model.TotalValue = ImportHelperBase.RemoveSpecialChar(data5); break;
                            case CapitalViewModels.key_NetValue: string data6 = value; model.NetValueFlag = !string.IsNullOrWhiteSpace(value); model.NetValue = ImportHelperBase.RemoveSpecialChar(data6); break;
                            case CapitalViewModels.key_UnitNav: string data7 = value; model.UnitNavFlag = !string.IsNullOrWhiteSpace(value); model.UnitNav = ImportHelperBase.RemoveSpecialChar(data7); break;
                            default: break;
                        }
                    }


                }
                // Rows in a non-RMB currency are dropped here, after all their columns have been
                // read.
                if (!aviAndPaiNotSame)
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
        /// <param name="thevalue"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static string TxtCapitalAviAndPai(List<ColumnTemplateParam> list, string[] thevalue, Dictionary<string, int> dic)
        {
            // "0" is returned when the template has no CurrentBalance entry.
            string restr = "0";
            var pro = list.Find(x => x.WordName == "CurrentBalance");
            if (pro != null)
            {
                string outvalue = pro.OutWordName;
                // Splitting on both '+' and '-' leaves only the column names; which operator joins
                // them is read back from the original text by position below. A name that itself
                // holds '+' or '-' would be split apart.
                string[] operList = outvalue.Split('+', '-');
                string firstName = operList[0];
                double sum = 0;
                if (!string.IsNullOrWhiteSpace(thevalue[dic[firstName]]))
                {
                    sum = Convert.ToDouble(ImportHelperBase.RemoveSpecialChar(thevalue[dic[firstName]]));
                }

                double curd = sum;
                // Operators sit between names, so an operator's index is the sum of the preceding
                // name lengths plus one per earlier operator. For "A+B-C", i=1 gives len(A)=1 and
                // i=2 gives 1+(1+1)=3, the '+' and '-'.
                for (int i = 1; i < operList.Length; i++)
                {
                    int operIndex = 0;
                    string opname = operList[i];
                    for (int j = 0; j < i; j++)
                    {
                        int len = operList[j].Length;
                        if (j != 0) len++;
                        operIndex += len;
                    }
                    
                    // Any character other than '+' or '-' at the computed index adds nothing to
                    // the running total.
                    char opChar = pro.OutWordName[operIndex];  // + - 
                    if (opChar == '+')
                    {
                        if (!string.IsNullOrWhiteSpace(thevalue[dic[opname]]))
                        {
                            curd = curd + Convert.ToDouble(ImportHelperBase.RemoveSpecialChar(thevalue[dic[opname]]));
                        }
                    }
                    else if (opChar == '-')
                    {
                        if (!string.IsNullOrWhiteSpace(thevalue[dic[opname]]))
                        {
                            curd = curd - Convert.ToDouble(ImportHelperBase.RemoveSpecialChar(thevalue[dic[opname]]));
                        }
                    }
                }
                restr = curd.ToString();


            }
            return restr;

        }

        #endregion

    }
}
