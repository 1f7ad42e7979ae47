/*
 * Reads a CSV file into a DataTable and turns its data rows into position, deal or capital view
 * models, with one public method for each kind. Each method first maps the template's internal
 * field names to column indexes by matching the template titles against the header row at index
 * filerow - 1, starting from column columnrow - 1. When nothing matches or a required column is
 * missing, it logs a warning and returns an empty list. It then leaves out a trailing summary row,
 * converts each mapped cell with the shared cleaning helpers, and stamps every model with the
 * fund, asset, account type, file path and template id passed in. The deal and capital readers
 * also accept an account number split over two columns, the deal reader can number rows itself for
 * open-fund templates, and the capital reader can build the balance from a +/- formula through
 * CapitalAviAndPai and skips rows whose currency IsRMB rejects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using O.Common.GlobalContext;
using O.Menu.Manage.Common;
using O.Menu.Manage.HistoryImport.Properties;
using O.Common.Public;

namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    /// Holds no state of its own; each call works only from its arguments, the file and the cached
    /// template for templateId.
    /// </summary>
    public class HistoryCsvReadHelper
    {
        /// <summary>
        /// Returns one PositionViewModel per data row, using the template's
        /// HistoryPositionParamList. filerow is the 1-based row of the header inside the table, so
        /// data starts at index filerow; columnrow is the 1-based first column searched for titles.
        /// An empty result means either a logged rejection or a file with no data rows.
        /// </summary>
        public static List<PositionViewModel> GetPositionFromCSV(int templateId, string filepath, int filerow, int columnrow, int fundId, int assetId, char type)
        {
            List<PositionViewModel> list = new List<PositionViewModel>();

            // The whole file is loaded at once, and every cell is then read by row and column
            // index, header row included.
            DataTable dt = FormHelper.InportDataTableFormCsv(filepath);

            Dictionary<string, int> dic = new Dictionary<string, int>();
            // Each ColumnTemplateParam pairs an internal WordName, used as the switch key below,
            // with an OutWordName compared against the header text.
            List<ColumnTemplateParam> paramlist = TemplateCache.Instance.GetPK(templateId).HistoryPositionParamList;

            // For each header cell, every param whose OutWordName equals the cell text gets this
            // column, unless the matching param's WordName already has one; that break ends the
            // search for this cell. So a repeated title keeps its leftmost column: headers
            // "Code","Name","Code" leave the code field at column 0. Params with an empty
            // OutWordName are skipped.
            for (var i = columnrow - 1; i != dt.Columns.Count; i++)
            {
                foreach (ColumnTemplateParam x in paramlist)
                {
                    if (!string.IsNullOrEmpty(x.OutWordName))
                    {
                        string rowtitle = dt.Rows[filerow - 1][i].ToString();
                        if (rowtitle == x.OutWordName)
                        {
                            if (dic.Keys.Contains(x.WordName))
                            {
                                break;
                            }
                            else
                            {
                                dic[x.WordName] = i;
                            }
                        }
                    }
                }
            }

            // No header matched any template title, so no field could be filled; returning here
            // keeps the row loop from running with an empty mapping.
            if (dic.Count == 0)
            {

                GContext.Get<ILogManager>().LogMenu_Warn("TemplateFormatORColumnTooLess", string.Format("CSV文件{0}读取失败{1}", filepath, Resources.PleaseCheckCSVTitle));
                return list;
            }

            string message = "";
            // ContainMustColumn checks the found fields against a required set picked by its
            // second argument (2 here; the deal reader passes 1 and the capital reader 3) and
            // fills message, which goes into the NoMustColumn_X warning text.
            if (!ImportBizCommon.ContainMustColumn(dic, 2, ImportBusinessType.HistoryDeal, ref message))
            {
                GContext.Get<ILogManager>().LogMenu_Warn("MissingMustDataColumn", string.Concat(Resources.CsvReadFail,
                    String.Format(Resources.NoMustColumn_X, message)));

                return list;
            }

            int max = dt.Rows.Count;
            bool containSummary = false;

            //检查并去掉汇总行
            for (int i = columnrow - 1; i != dt.Columns.Count; i++)
            {
                // Only the last table row is tested, from the first title column onward. If any of
                // its cells counts as a summary for ContainSummary, max drops by one so the row
                // loop stops before it. At most one row is dropped, and a summary row anywhere
                // else is read as data.
                string str = dt.Rows[dt.Rows.Count - 1][i].ToString();
                if (DataImportConvertHelperEx.ContainSummary(str))
                {
                    containSummary = true;
                }
            }
            if (containSummary)
            {
                max--;
            }

            // Example: filerow 3 and a 10-row table whose last row is a summary give max 9, so
            // rows 3 to 8 become six models.
            for (int i = filerow; i != max; i++)
            {
                PositionViewModel vm = new PositionViewModel();

                // Only fields whose titles were found are set; the rest keep the model's defaults.
                // Amounts and prices pass through ConverTODecimal and then RemoveSpecialChar,
                // codes and names only through RemoveSpecialChar, and BusinessDate and StockName
                // are stored exactly as read.
                foreach (var item in dic)
                {
                    switch (item.Key)
                    {
                        case "BusinessDate":
                            string businessdate = dt.Rows[i][item.Value].ToString();

                            vm.BusinessDate = businessdate;
                            break;
                        case "ReportCode":
                            string reportcode = dt.Rows[i][item.Value].ToString();

                            vm.RepordCode = ImportHelperBase.RemoveSpecialChar(reportcode);
                            break;
                        case "StockName":
                            string stockname = dt.Rows[i][item.Value].ToString();

                            vm.StockName = stockname;
                            break;
                        case "MortgageAmount":
                            string mortgageamount = dt.Rows[i][item.Value].ToString();
                            mortgageamount = ConvertHelper.ConverTODecimal(mortgageamount);
                            vm.MortgageAmount = ImportHelperBase.RemoveSpecialChar(mortgageamount);
                            break;
                        case "InvestType":
                            string investtype = dt.Rows[i][item.Value].ToString();

                            vm.InvestType = ImportHelperBase.RemoveSpecialChar(investtype);

                            break;
                        case "MarketName":
                            string marketname = dt.Rows[i][item.Value].ToString();

                            vm.MarketName = ImportHelperBase.RemoveSpecialChar(marketname);
                            break;
                        case "AvailableAmount":
                            string availableamount = dt.Rows[i][item.Value].ToString();
                            availableamount = ConvertHelper.ConverTODecimal(availableamount);
                            vm.AvailableAmount = ImportHelperBase.RemoveSpecialChar(availableamount);
                            break;
                        case "StockholderId":
                            string stockholderid = dt.Rows[i][item.Value].ToString();

                            vm.StockholderId = ImportHelperBase.RemoveSpecialChar(stockholderid);
                            break;
                        case "PositionType":
                            string positiontype = dt.Rows[i][item.Value].ToString();

                            vm.PositionType = ImportHelperBase.RemoveSpecialChar(positiontype);
                            break;
                        case "CurrentAmount":
                            string currentamount = dt.Rows[i][item.Value].ToString();
                            currentamount = ConvertHelper.ConverTODecimal(currentamount);
                            vm.CurrentAmount = ImportHelperBase.RemoveSpecialChar(currentamount);
                            break;
                        case "CostPrice":
                            string costprice = dt.Rows[i][item.Value].ToString();
                            costprice = ConvertHelper.ConverTODecimal(costprice);
                            vm.CostPrice = ImportHelperBase.RemoveSpecialChar(costprice);
                            break;
                        case "CurrentCost":
                            string currentcost = dt.Rows[i][item.Value].ToString();
                            currentcost = ConvertHelper.ConverTODecimal(currentcost);
                            vm.CurrentCost = ImportHelperBase.RemoveSpecialChar(currentcost);
                            break;
                        case "AccumulateProfit":
                            string accumulateprofit = dt.Rows[i][item.Value].ToString();
                            accumulateprofit = ConvertHelper.ConverTODecimal(accumulateprofit);
                            vm.AccumulateProfit = ImportHelperBase.RemoveSpecialChar(accumulateprofit);
                            break;
                        case "CapitalAccountNo":
                            string capitalaccountno = dt.Rows[i][item.Value].ToString();

                            vm.CapitalAccountNo = ImportHelperBase.RemoveSpecialChar(capitalaccountno);
                            break;
                        case "FullPriceCost":
                            // Unlike CostPrice and CurrentCost, FullPriceCost does not go through
                            // ConverTODecimal.
                            string fullpricecost = dt.Rows[i][item.Value].ToString();

                            vm.FullPriceCost = ImportHelperBase.RemoveSpecialChar(fullpricecost);
                            break;
                    }


                }
                // These values come from the caller, not the file, so every model from one call
                // carries the same fund, asset, account type, path and template.
                vm.FundId = fundId;
                vm.AssetId = assetId;
                vm.CapitalAccountType = type;
                vm.FilePath = filepath;
                vm.TemplateId = templateId;
                list.Add(vm);
            }
            return list;
        }

        /// <summary>
        /// Follows the same steps as GetPositionFromCSV over HistoryDealParamList. It also maps an
        /// account number spread over two columns, and for open-fund templates it fills DealNo
        /// itself after all rows are built.
        /// </summary>
        public static List<DealViewModel> GetDealFromCSV(int templateId, string filepath, int filerow, int columnrow, int fundId, int assetId, char type)
        {
            List<DealViewModel> list = new List<DealViewModel>();

            DataTable dt = FormHelper.InportDataTableFormCsv(filepath);

            Dictionary<string, int> dic = new Dictionary<string, int>();
            List<ColumnTemplateParam> paramlist = TemplateCache.Instance.GetPK(templateId).HistoryDealParamList;

            for (var i = columnrow - 1; i != dt.Columns.Count; i++)
            {
                foreach (ColumnTemplateParam x in paramlist)
                {
                    if (!string.IsNullOrEmpty(x.OutWordName))
                    {
                        string rowtitle = dt.Rows[filerow - 1][i].ToString();
                        // A CapitalAccountNo title that contains '_' names several header cells
                        // whose values form one account number. Each part maps by its position in
                        // the title: for "Fund_Acct", a header "Fund" becomes key
                        // CapitalAccountNo_0 and "Acct" becomes CapitalAccountNo_1. A title that
                        // repeats a part makes partIndex.Add throw ArgumentException.
                        if ((x.WordName == "CapitalAccountNo") && (x.OutWordName.Contains("_")))
                        {
                            List<string> titleParts = x.OutWordName.Split('_').ToList();
                            Dictionary<string, int> partIndex = new Dictionary<string, int>();
                            for (int j = 0; j < titleParts.Count; j++)
                            {
                                partIndex.Add(titleParts[j], j);
                            }
                            if (titleParts.Contains(rowtitle))
                            {
                                // A part that already has a column ends the search for this cell,
                                // so a repeated part title keeps its leftmost column, as plain
                                // titles do.
                                if (dic.Keys.Contains(x.WordName + "_" + partIndex[rowtitle]))
                                {
                                    break;
                                }
                                else
                                {
                                    dic[x.WordName + "_" + partIndex[rowtitle]] = i;
                                }
                            }

                        }

                        // The plain match still runs after the part check, so a header that is
                        // literally the whole title, such as "Fund_Acct", maps to CapitalAccountNo
                        // itself.
                        if (rowtitle == x.OutWordName)
                        {
                            if (dic.Keys.Contains(x.WordName))
                            {
                                break;
                            }
                            else
                            {
                                dic[x.WordName] = i;
                            }
                        }
                    }
                }
            }

            if (dic.Count == 0)
            {

                GContext.Get<ILogManager>().LogMenu_Warn("TemplateFormatORColumnTooLess", string.Format("CSV文件{0}读取失败{1}", filepath, Resources.PleaseCheckCSVTitle));
                return list;
            }

            #region 开放式基金=>不检查第一个必填列
            // Open-fund mode holds when the file has no deal-number column and the template's
            // DealNo title, trimmed, equals ManageConst.OpenFund. The flag relaxes the
            // required-column check and later makes this method generate every DealNo.
            bool isOpenFundType = !dic.ContainsKey("DealNo") && paramlist.Exists(x => x.WordName == "DealNo" && x.OutWordName.Trim() == ManageConst.OpenFund);
            string message = string.Empty;
            if (!ImportBizCommon.ContainMustColumn(dic, 1, ImportBusinessType.HistoryDeal, ref message, isOpenFundType))
            {
                GContext.Get<ILogManager>().LogMenu_Warn("MissingMustDataColumn", string.Concat(Resources.CsvReadFail,
                    String.Format(Resources.NoMustColumn_X, message)));

                return list;
            }
            #endregion

            int max = dt.Rows.Count;
            bool containSummary = false;

            //检查并去掉汇总行
            for (int i = columnrow - 1; i != dt.Columns.Count; i++)
            {
                // This is the same single last-row summary test as in the position reader; the
                // break stops at the first summary cell, which leaves the result unchanged.
                string str = dt.Rows[dt.Rows.Count - 1][i].ToString();
                if (DataImportConvertHelperEx.ContainSummary(str))
                {
                    containSummary = true;
                    break;
                }
            }
            if (containSummary)
            {
                max--;
            }

            for (int i = filerow; i != max; i++)
            {
                DealViewModel vm = new DealViewModel();
                // Both account parts are reset for each row, so a part from the previous row can
                // never join with this one.
                string capitalaccountfirstpart = string.Empty;
                string capitalaccountsecondpart = string.Empty;
                foreach (var item in dic)
                {
                    switch (item.Key)
                    {
                        case "DealNo":
                            string dealno = dt.Rows[i][item.Value].ToString();
                            // DealNo goes through ConverTODecimal like the amount fields.
                            dealno = ConvertHelper.ConverTODecimal(dealno);
                            vm.DealNo = ImportHelperBase.RemoveSpecialChar(dealno);
                            break;
                        case "StockholderId":
                            string stockholderid = dt.Rows[i][item.Value].ToString();
                            vm.StockholderId = ImportHelperBase.RemoveSpecialChar(stockholderid);
                            break;
                        case "DealDate":
                            string dealdate = dt.Rows[i][item.Value].ToString();
                            vm.DealDate = dealdate;
                            break;
                        case "ReportCode":
                            string reportcode = dt.Rows[i][item.Value].ToString();
                            vm.ReportCode = ImportHelperBase.RemoveSpecialChar(reportcode);
                            break;
                        case "StockName":
                            string stockname = dt.Rows[i][item.Value].ToString();
                            vm.StockName = stockname;
                            break;
                        case "EntrustDirection":
                            string entrustdirection = dt.Rows[i][item.Value].ToString();

                            vm.EntrustDirection = ImportHelperBase.RemoveSpecialChar(entrustdirection);
                            break;
                        case "DealPrice":
                            string dealprice = dt.Rows[i][item.Value].ToString();
                            dealprice = ConvertHelper.ConverTODecimal(dealprice);
                            vm.DealPrice = ImportHelperBase.RemoveSpecialChar(dealprice);
                            break;
                        case "DealAmount":
                            string dealamount = dt.Rows[i][item.Value].ToString();
                            dealamount = ConvertHelper.ConverTODecimal(dealamount);
                            vm.DealAmount = ImportHelperBase.RemoveSpecialChar(dealamount);
                            break;
                        case "EntrustOc":
                            string entrustoc = dt.Rows[i][item.Value].ToString();

                            vm.EntrustOc = ImportHelperBase.RemoveSpecialChar(entrustoc);
                            break;
                        case "BsDirection":
                            string bsdirection = dt.Rows[i][item.Value].ToString();

                            vm.BsDirection = ImportHelperBase.RemoveSpecialChar(bsdirection);
                            break;
                        // An _0 key also fails the _1 test, so it first writes its part alone to
                        // CapitalAccountNo; an _1 key only stores the second part. Once both parts
                        // of this row are non-empty, whichever key comes second joins them, so
                        // "123" and "456" give "123_456" in either order. If the second part is
                        // blank, the first part alone stays.
                        case "CapitalAccountNo": case "CapitalAccountNo_0": case "CapitalAccountNo_1":
                            if (item.Key.Contains("_0"))
                            {
                                string firstpartaccountno = dt.Rows[i][item.Value].ToString();
                                capitalaccountfirstpart = ImportHelperBase.RemoveSpecialChar(firstpartaccountno);
                            }
                            if (item.Key.Contains("_1"))
                            {
                                string secondpartaccountno = dt.Rows[i][item.Value].ToString();
                                capitalaccountsecondpart = ImportHelperBase.RemoveSpecialChar(secondpartaccountno);
                            }
                            else
                            {
                                string capitalaccountno = dt.Rows[i][item.Value].ToString();

                                vm.CapitalAccountNo = ImportHelperBase.RemoveSpecialChar(capitalaccountno);
                            }
                            if (string.IsNullOrEmpty(capitalaccountfirstpart) || string.IsNullOrEmpty(capitalaccountsecondpart))
                            { break; }
                            else
                            {
                                vm.CapitalAccountNo = capitalaccountfirstpart + "_" + capitalaccountsecondpart;
                                break;
                            }
                        // Fee fields are cleaned with RemoveSpecialChar but, unlike prices and
                        // amounts, do not go through ConverTODecimal.
                        case "Commission":
                            string commission = dt.Rows[i][item.Value].ToString();

                            vm.Commission = ImportHelperBase.RemoveSpecialChar(commission);
                            break;
                        case "StampDuty":
                            string stampduty = dt.Rows[i][item.Value].ToString();

                            vm.StampDuty = ImportHelperBase.RemoveSpecialChar(stampduty);
                            break;
                        case "TransferFee":
                            string transferfee = dt.Rows[i][item.Value].ToString();

                            vm.TransferFee = ImportHelperBase.RemoveSpecialChar(transferfee);
                            break;
                        case "HandlingFee":
                            string handlingfee = dt.Rows[i][item.Value].ToString();

                            vm.HandlingFee = ImportHelperBase.RemoveSpecialChar(handlingfee);
                            break;
                        case "ManagementFee":
                            string managementfee = dt.Rows[i][item.Value].ToString();

                            vm.ManagementFee = ImportHelperBase.RemoveSpecialChar(managementfee);
                            break;
                        case "CollectingFee":
                            string collectingfee = dt.Rows[i][item.Value].ToString();

                            vm.CollectingFee = ImportHelperBase.RemoveSpecialChar(collectingfee);
                            break;
                        case "DealTime":
                            string dealtime = dt.Rows[i][item.Value].ToString();
                            // A time DateTime.TryParse reads is formatted by ToLongTimeString in the
                            // current culture. A blank or unreadable one, such as "093015", is kept.
                            DateTime temptime;
                            if (DateTime.TryParse(dealtime, out temptime))
                                dealtime = temptime.ToLongTimeString();
                            vm.DealTime = dealtime;
                            break;
                        case "InvestType":
                            string investtype = dt.Rows[i][item.Value].ToString();

                            vm.InvestType = ImportHelperBase.RemoveSpecialChar(investtype);
                            break;
                        case "SettlementFee":
                            string settlementfee = dt.Rows[i][item.Value].ToString();

                            vm.SettlementFee = ImportHelperBase.RemoveSpecialChar(settlementfee);
                            break;
                        case "DeliveryFee":
                            string deliveryfee = dt.Rows[i][item.Value].ToString();

                            vm.DeliveryFee = ImportHelperBase.RemoveSpecialChar(deliveryfee);
                            break;
                        case "MarketName":
                            string marketname = dt.Rows[i][item.Value].ToString();

                            vm.MarketName = ImportHelperBase.RemoveSpecialChar(marketname);
                            break;

                        default:
                            break;
                    }
                }

                // Every deal row is stamped with the caller's ids before the open-fund numbering
                // below runs.
                vm.FundId = fundId;
                vm.AssetId = assetId;
                vm.CapitalAccountType = type;
                vm.FilePath = filepath;
                vm.TemplateId = templateId;
                list.Add(vm);
            }

            #region 生成deal序号
            // Runs after the row loop so that the whole list is numbered: GetCurrentPrimaryKey is
            // called once per model in list order, and its value is stored as text, overwriting
            // any DealNo read above.
            if (isOpenFundType)
            {
                list.ForEach(x => x.DealNo = ManageConst.GetCurrentPrimaryKey().ToString());
            }
            #endregion

            return list;
        }

        /// <summary>
        /// Follows the same steps over HistoryCapitalParamList. The balance may be a +/- formula
        /// over other columns, the account number may be split, and rows with a currency that IsRMB
        /// rejects are left out, so the list can be shorter than the data rows.
        /// </summary>
        public static List<CapitalViewModel> GetCapitalFromCSV(int templateId, string filepath, int filerow, int columnrow, int fundId, int assetId, char type)
        {
            List<CapitalViewModel> list = new List<CapitalViewModel>();

            DataTable dt = FormHelper.InportDataTableFormCsv(filepath);

            Dictionary<string, int> dic = new Dictionary<string, int>();
            List<ColumnTemplateParam> paramlist = TemplateCache.Instance.GetPK(templateId).HistoryCapitalParamList;

            #region 兼容余额和pai-avi
            // IsSumAndSubtraction decides from the template whether the CurrentBalance title is a
            // formula. If so, headers are matched against the list DivideField returns instead of
            // paramlist, while paramlist is still used afterwards to read the formula itself.
            bool isSumAndSubtraction = DataImportConvertHelperEx.IsSumAndSubtraction(paramlist, ManageConst.CurrentBalance);
            if (isSumAndSubtraction)
            {
                var sumParamList = DataImportConvertHelperEx.DivideField(paramlist, ManageConst.CurrentBalance);
                // The matching rules are the same as in GetDealFromCSV, split account titles
                // included.
                for (var i = columnrow - 1; i != dt.Columns.Count; i++)
                {
                    foreach (ColumnTemplateParam x in sumParamList)
                    {
                        if (!string.IsNullOrEmpty(x.OutWordName))
                        {
                            string rowtitle = dt.Rows[filerow - 1][i].ToString();
                            if ((x.WordName == "CapitalAccountNo") && (x.OutWordName.Contains("_")))
                            {
                                List<string> titleParts = x.OutWordName.Split('_').ToList();
                                Dictionary<string, int> partIndex = new Dictionary<string, int>();
                                for (int j = 0; j < titleParts.Count; j++)
                                {
                                    partIndex.Add(titleParts[j], j);
                                }
                                if (titleParts.Contains(rowtitle))
                                {
                                    if (dic.Keys.Contains(x.WordName + "_" + partIndex[rowtitle]))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        dic[x.WordName + "_" + partIndex[rowtitle]] = i;
                                    }
                                }

                            }

                            if (rowtitle == x.OutWordName)
                            {
                                if (dic.Keys.Contains(x.WordName))
                                {
                                    break;
                                }
                                else
                                {
                                    dic[x.WordName] = i;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Without a formula the template list is matched directly; the continue skips
                // titles that are not in the file, as the IsNullOrEmpty guard does in the other
                // loops.
                for (var i = columnrow - 1; i != dt.Columns.Count; i++)
                {
                    foreach (ColumnTemplateParam x in paramlist)
                    {
                        if (string.IsNullOrEmpty(x.OutWordName)) continue;
                        string rowtitle = dt.Rows[filerow - 1][i].ToString();
                        if ((x.WordName == "CapitalAccountNo") && (x.OutWordName.Contains("_")))
                        {
                            List<string> titleParts = x.OutWordName.Split('_').ToList();
                            Dictionary<string, int> partIndex = new Dictionary<string, int>();
                            for (int j = 0; j < titleParts.Count; j++)
                            {
                                partIndex.Add(titleParts[j], j);
                            }
                            if (titleParts.Contains(rowtitle))
                            {
                                if (dic.Keys.Contains(x.WordName + "_" + partIndex[rowtitle]))
                                {
                                    break;
                                }
                                else
                                {
                                    dic[x.WordName + "_" + partIndex[rowtitle]] = i;
                                }
                            }

                        }

                        if (rowtitle == x.OutWordName)
                        {
                            if (dic.Keys.Contains(x.WordName))
                            {
                                break;
                            }
                            else
                            {
                                dic[x.WordName] = i;
                            }
                        }
                    }
                }
            }
            #endregion


            // An empty mapping ends the read here, before the synthetic balance entry below can be
            // added.
            if (dic.Count == 0)
            {

                GContext.Get<ILogManager>().LogMenu_Warn("TemplateFormatORColumnTooLess", string.Format("CSV文件{0}读取失败{1}", filepath, Resources.PleaseCheckCSVTitle));
                return list;
            }

            //兼容不定时出现的自创列
            if (isSumAndSubtraction && !dic.ContainsKey(ManageConst.CurrentBalance) && paramlist.Find(x => x.WordName == ManageConst.CurrentBalance).OutWordName.Split('+', '-').All(dic.ContainsKey))
            {
                // The balance has no real column of its own here. The entry only makes the
                // CurrentBalance case run for each row and lets the required-column check see a
                // balance, once every column the formula names was found. The stored number is
                // not a real column index.
                dic[ManageConst.CurrentBalance] = dic.Count + 1;//余额列排在后面
            }

            string message = "";
            // The synthetic CurrentBalance entry counts as present here, so a formula balance
            // meets the balance requirement without a balance column.
            if (!ImportBizCommon.ContainMustColumn(dic, 3, ImportBusinessType.HistoryDeal, ref message))
            {
                GContext.Get<ILogManager>().LogMenu_Warn("MissingMustDataColumn", string.Concat(Resources.CsvReadFail,
                    String.Format(Resources.NoMustColumn_X, message)));

                return list;
            }

            int max = dt.Rows.Count;
            bool containSummary = false;

            //检查并去掉汇总行
            for (int i = columnrow - 1; i != dt.Columns.Count; i++)
            {
                // Only the last row is tested, and at most one row is removed, as in the other
                // readers.
                string str = dt.Rows[dt.Rows.Count - 1][i].ToString();
                if (DataImportConvertHelperEx.ContainSummary(str))
                {
                    containSummary = true;
                }
            }
            if (containSummary)
            {
                max--;
            }

            for (int i = filerow; i != max; i++)
            {
                // The account parts and the currency mark are reset for each row, so nothing
                // carries over between rows.
                CapitalViewModel vm = new CapitalViewModel();
                string capitalaccountfirstpart = string.Empty;
                string capitalaccountsecondpart = string.Empty;
                //过滤外币行
                bool isNotRMB = false;

                foreach (var item in dic)
                {
                    // && binds tighter than ||. The formula balance entry always enters without
                    // its cell being read, and because || short-circuits, its made-up column index
                    // is never used on the row. Every other field enters when the row's cell is
                    // not null.
                    if (isSumAndSubtraction && item.Key == ManageConst.CurrentBalance || dt.Rows[i][item.Value] != null)
                    {
                        switch (item.Key)
                        {
                            case "BusinessDate":
                                string businessdate = dt.Rows[i][item.Value].ToString();

                                vm.BusinessDate = businessdate;
                                break;
                            case "CurrentBalance":
                                // With a formula the cell is never read: CapitalAviAndPai returns
                                // the computed sum as text and the flag is always set. Otherwise
                                // the flag tells whether the cell held any non-blank text. Both
                                // values then go through ConverTODecimal and RemoveSpecialChar.
                                string currentbalance = isSumAndSubtraction ? string.Empty : dt.Rows[i][item.Value].ToString();
                                if (isSumAndSubtraction)
                                {
                                    currentbalance = CapitalAviAndPai(paramlist, dt, i, dic);
                                    vm.CurrentBalanceFlag = true;
                                }
                                else
                                {
                                    vm.CurrentBalanceFlag = !string.IsNullOrWhiteSpace(currentbalance);
                                }
                                currentbalance = ConvertHelper.ConverTODecimal(currentbalance);
                                vm.CurrentBalance = ImportHelperBase.RemoveSpecialChar(currentbalance);
                                break;
                            case "CurrencyType":
                                string currencytype = dt.Rows[i][item.Value].ToString();
                                // A currency that IsRMB rejects only marks the row here; the row
                                // is dropped after all its fields are read. A file without a
                                // currency column keeps every row.
                                if (ImportBizCommon.IsRMB(currencytype))
                                {
                                    vm.CurrencyType = ManageConst.RMB;
                                }
                                else
                                { isNotRMB = true; }
                                break;
                            // The split handling is the same as in the deal reader: "123" and
                            // "456" from the _0 and _1 columns give "123_456", and a blank second
                            // part leaves the first part alone.
                            case "CapitalAccountNo": case "CapitalAccountNo_0": case "CapitalAccountNo_1":
                                //兼容单独账户和分开账户
                                if (item.Key.Contains("_0"))
                                {
                                    string firstpartaccountno = dt.Rows[i][item.Value].ToString();
                                    capitalaccountfirstpart = ImportHelperBase.RemoveSpecialChar(firstpartaccountno);
                                }
                                if (item.Key.Contains("_1"))
                                {
                                    string secondpartaccountno = dt.Rows[i][item.Value].ToString();
                                    capitalaccountsecondpart = ImportHelperBase.RemoveSpecialChar(secondpartaccountno);
                                }
                                else
                                {
                                    string capitalaccountno = dt.Rows[i][item.Value].ToString();

                                    vm.CapitalAccountNo = ImportHelperBase.RemoveSpecialChar(capitalaccountno);
                                }
                                if (string.IsNullOrEmpty(capitalaccountfirstpart) || string.IsNullOrEmpty(capitalaccountsecondpart)) { break; }
                                else { vm.CapitalAccountNo = capitalaccountfirstpart + "_" + capitalaccountsecondpart; }
                                break;
                            case "AvailableBalance":
                                string availablebalance = dt.Rows[i][item.Value].ToString();
                                availablebalance = ConvertHelper.ConverTODecimal(availablebalance);
                                vm.AvailableBalance = ImportHelperBase.RemoveSpecialChar(availablebalance);
                                break;
                            case "HgAsset":
                                string hgasset = dt.Rows[i][item.Value].ToString();
                                // HgAsset, TotalUnitDividends, TotalValue, NetValue and UnitNav
                                // each record in a flag whether their cell held non-blank text,
                                // and are cleaned without ConverTODecimal.
                                vm.HgAssetFlag = !string.IsNullOrWhiteSpace(hgasset);
                                vm.HgAsset = ImportHelperBase.RemoveSpecialChar(hgasset);
                                break;
                            case "TotalUnitDividends":
                                string totalunitdividends = dt.Rows[i][item.Value].ToString();
                                vm.TotalUnitDividendsFlag = !string.IsNullOrWhiteSpace(totalunitdividends);
                                vm.TotalUnitDividends = ImportHelperBase.RemoveSpecialChar(totalunitdividends);
                                break;
                            case "TotalValue":
                                string totalvalue = dt.Rows[i][item.Value].ToString();
                                vm.TotalValueFlag = !string.IsNullOrWhiteSpace(totalvalue);
                                vm.TotalValue = ImportHelperBase.RemoveSpecialChar(totalvalue);
                                break;
                            case "NetValue":
                                string netvalue = dt.Rows[i][item.Value].ToString();
                                vm.NetValueFlag = !string.IsNullOrWhiteSpace(netvalue);
                                vm.NetValue = ImportHelperBase.RemoveSpecialChar(netvalue);
                                break;
                            case "UnitNav":
                                string unitnav = dt.Rows[i][item.Value].ToString();
                                vm.UnitNavFlag = !string.IsNullOrWhiteSpace(unitnav);
                                vm.UnitNav = ImportHelperBase.RemoveSpecialChar(unitnav);
                                break;
                            default:
                                break;
                        }

                    }
                }
                // Rows marked as non-RMB are skipped before the stamping, so they never reach the
                // list.
                if (isNotRMB)
                { continue; }
                vm.FundId = fundId;
                vm.AssetId = assetId;
                vm.CapitalAccountType = type;
                vm.FilePath = filepath;
                vm.TemplateId = templateId;
                list.Add(vm);
            }
            return list;
        }

        /// <summary>
        /// 余额PaiSAndAvi
        /// </summary>
        /// <param name="list"></param>
        /// <param name="dt"></param>
        /// <param name="row"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        private static string CapitalAviAndPai(List<ColumnTemplateParam> list, DataTable dt, int row, Dictionary<string, int> dic)
        {
            // Returns "0" when the template has no CurrentBalance param; otherwise it evaluates
            // the formula title for one row, left to right, with dic giving each operand's column.
            string str = "0";
            var balanceParam = list.Find(x => x.WordName == ManageConst.CurrentBalance);
            if (balanceParam != null)
            {
                var sumStr = balanceParam.OutWordName;
                // Splitting drops the operators, so the loop below recovers each one from its
                // place in the original title.
                var sumArr = sumStr.Split(new char[] { '+', '-' });
                //第一个数字
                var firstcolumn = sumArr[0];
                double sum = 0;
                // A blank first cell counts as 0. Every operand has been matched to a header, or
                // the file was turned down before the rows were read.
                if (!string.IsNullOrWhiteSpace(dt.Rows[row][dic[firstcolumn]].ToString()))
                    sum = Convert.ToDouble(ImportHelperBase.RemoveSpecialChar(dt.Rows[row][dic[firstcolumn]].ToString()));

                // The operator before operand i comes right after operands 0 to i-1 and the i-1
                // operators between them. For "A+BB-C", i=1 gives pos 1, which is '+', and i=2
                // gives pos 1+2+1 = 4, which is '-'. The result is A + BB - C.
                for (int i = 1; i < sumArr.Length; i++)
                {
                    //查找运算符位置
                    int pos = 0;
                    //列数
                    var actualColumn = sumArr[i];
                    //当前一共多少非运算符
                    for (int j = 0; j < i; j++)
                    {
                        //前面列名的长度
                        var length = sumArr[j].Length;
                        //非第一次分割，说明之前有一个运算符，长度+1
                        if (j != 0) length += 1;
                        //将所有经过分割的非运算符长度加一起，就可以准确定位第idx次运算符的位置
                        pos += length;
                    }
                    if (balanceParam.OutWordName[pos] == '+')
                    {
                        if (!string.IsNullOrWhiteSpace(dt.Rows[row][dic[actualColumn]].ToString()))
                            sum += Convert.ToDouble(ImportHelperBase.RemoveSpecialChar(dt.Rows[row][dic[actualColumn]].ToString()));
                    }
                    else if (balanceParam.OutWordName[pos] == '-')
                    {
                        if (!string.IsNullOrWhiteSpace(dt.Rows[row][dic[actualColumn]].ToString()))
                            sum -= Convert.ToDouble(ImportHelperBase.RemoveSpecialChar(dt.Rows[row][dic[actualColumn]].ToString()));
                    }
                }
                // The double is turned back into text with the current culture, and the caller
                // then applies ConverTODecimal; for example, 100 + 20.5 - 0.5 gives "120".
                str = sum.ToString();
            }
            return str;
        }
    }
}
