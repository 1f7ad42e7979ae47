//------------------------------------------------------------------------------
// Strongly typed access to Properties/Resources.resx (written in the form Visual Studio generates).
//------------------------------------------------------------------------------
using System.Globalization;
using System.Resources;

namespace O.Menu.Manage.HistoryImport.Properties
{
    /// <summary>
    /// 本模块的字符串资源
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("O.Menu.Manage.HistoryImport.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Asset { get { return ResourceManager.GetString("Asset", resourceCulture); } }
        internal static string BothStockholderIdAndInvestType { get { return ResourceManager.GetString("BothStockholderIdAndInvestType", resourceCulture); } }
        internal static string CapitalDataReadFail { get { return ResourceManager.GetString("CapitalDataReadFail", resourceCulture); } }
        internal static string CapitalDigitNotSup { get { return ResourceManager.GetString("CapitalDigitNotSup", resourceCulture); } }
        internal static string CapitalHistory { get { return ResourceManager.GetString("CapitalHistory", resourceCulture); } }
        internal static string CapitalHistotyBusinessDateNotNull { get { return ResourceManager.GetString("CapitalHistotyBusinessDateNotNull", resourceCulture); } }
        internal static string CapitalImportFail { get { return ResourceManager.GetString("CapitalImportFail", resourceCulture); } }
        internal static string CapitalNotUnique { get { return ResourceManager.GetString("CapitalNotUnique", resourceCulture); } }
        internal static string CsvReadFail { get { return ResourceManager.GetString("CsvReadFail", resourceCulture); } }
        internal static string CurrentAmountNotNull { get { return ResourceManager.GetString("CurrentAmountNotNull", resourceCulture); } }
        internal static string CurrentBalance { get { return ResourceManager.GetString("CurrentBalance", resourceCulture); } }
        internal static string DealAmountNotNull { get { return ResourceManager.GetString("DealAmountNotNull", resourceCulture); } }
        internal static string DealDataReadFail { get { return ResourceManager.GetString("DealDataReadFail", resourceCulture); } }
        internal static string DealHistory { get { return ResourceManager.GetString("DealHistory", resourceCulture); } }
        internal static string DealImportFail { get { return ResourceManager.GetString("DealImportFail", resourceCulture); } }
        internal static string DealNoNot0 { get { return ResourceManager.GetString("DealNoNot0", resourceCulture); } }
        internal static string DealNoNotDecimal { get { return ResourceManager.GetString("DealNoNotDecimal", resourceCulture); } }
        internal static string DealNoNotNull { get { return ResourceManager.GetString("DealNoNotNull", resourceCulture); } }
        internal static string DealPriceNotNull { get { return ResourceManager.GetString("DealPriceNotNull", resourceCulture); } }
        internal static string DirectoryEmpty { get { return ResourceManager.GetString("DirectoryEmpty", resourceCulture); } }
        internal static string DirectoryExist { get { return ResourceManager.GetString("DirectoryExist", resourceCulture); } }
        internal static string DirectoryNotExist { get { return ResourceManager.GetString("DirectoryNotExist", resourceCulture); } }
        internal static string DonotExitImportRun { get { return ResourceManager.GetString("DonotExitImportRun", resourceCulture); } }
        internal static string EXCEL_FILEFORMAT_NOT_SUPPORT { get { return ResourceManager.GetString("EXCEL_FILEFORMAT_NOT_SUPPORT", resourceCulture); } }
        internal static string EXCEL_InvalidFile { get { return ResourceManager.GetString("EXCEL_InvalidFile", resourceCulture); } }
        internal static string EntrustDirectionMustNotNull { get { return ResourceManager.GetString("EntrustDirectionMustNotNull", resourceCulture); } }
        internal static string ExcelReadFail { get { return ResourceManager.GetString("ExcelReadFail", resourceCulture); } }
        internal static string FailValidateData { get { return ResourceManager.GetString("FailValidateData", resourceCulture); } }
        internal static string Fund { get { return ResourceManager.GetString("Fund", resourceCulture); } }
        internal static string FutureDataReadFail { get { return ResourceManager.GetString("FutureDataReadFail", resourceCulture); } }
        internal static string GetHistoryContainer { get { return ResourceManager.GetString("GetHistoryContainer", resourceCulture); } }
        internal static string GetQSProcessState { get { return ResourceManager.GetString("GetQSProcessState", resourceCulture); } }
        internal static string InitDataFail { get { return ResourceManager.GetString("InitDataFail", resourceCulture); } }
        internal static string InitFail { get { return ResourceManager.GetString("InitFail", resourceCulture); } }
        internal static string InitSuccess { get { return ResourceManager.GetString("InitSuccess", resourceCulture); } }
        internal static string InvalidFile { get { return ResourceManager.GetString("InvalidFile", resourceCulture); } }
        internal static string LoadCapitalDataFail { get { return ResourceManager.GetString("LoadCapitalDataFail", resourceCulture); } }
        internal static string LoadDealDataFail { get { return ResourceManager.GetString("LoadDealDataFail", resourceCulture); } }
        internal static string LoadPositionDataFail { get { return ResourceManager.GetString("LoadPositionDataFail", resourceCulture); } }
        internal static string LogGetFail { get { return ResourceManager.GetString("LogGetFail", resourceCulture); } }
        internal static string NoData { get { return ResourceManager.GetString("NoData", resourceCulture); } }
        internal static string NoInit { get { return ResourceManager.GetString("NoInit", resourceCulture); } }
        internal static string NoMustColumn_X { get { return ResourceManager.GetString("NoMustColumn_X", resourceCulture); } }
        internal static string NotFoundFile { get { return ResourceManager.GetString("NotFoundFile", resourceCulture); } }
        internal static string PleaseCheckCSVTitle { get { return ResourceManager.GetString("PleaseCheckCSVTitle", resourceCulture); } }
        internal static string PleaseCheckExcelTitle { get { return ResourceManager.GetString("PleaseCheckExcelTitle", resourceCulture); } }
        internal static string PleaseCheckTxtTitle { get { return ResourceManager.GetString("PleaseCheckTxtTitle", resourceCulture); } }
        internal static string PositionDataReadFail { get { return ResourceManager.GetString("PositionDataReadFail", resourceCulture); } }
        internal static string PositionHistory { get { return ResourceManager.GetString("PositionHistory", resourceCulture); } }
        internal static string PositionImportFail { get { return ResourceManager.GetString("PositionImportFail", resourceCulture); } }
        internal static string PositionNotUnique { get { return ResourceManager.GetString("PositionNotUnique", resourceCulture); } }
        internal static string PositionNotUniqueBoth { get { return ResourceManager.GetString("PositionNotUniqueBoth", resourceCulture); } }
        internal static string PositionNotUniqueInvestType { get { return ResourceManager.GetString("PositionNotUniqueInvestType", resourceCulture); } }
        internal static string QSIsBegin { get { return ResourceManager.GetString("QSIsBegin", resourceCulture); } }
        internal static string QSIsForward { get { return ResourceManager.GetString("QSIsForward", resourceCulture); } }
        internal static string ReportCodeNotNull { get { return ResourceManager.GetString("ReportCodeNotNull", resourceCulture); } }
        internal static string SelectAsset { get { return ResourceManager.GetString("SelectAsset", resourceCulture); } }
        internal static string SelectDataType { get { return ResourceManager.GetString("SelectDataType", resourceCulture); } }
        internal static string SpotDataReadFail { get { return ResourceManager.GetString("SpotDataReadFail", resourceCulture); } }
        internal static string StopImport { get { return ResourceManager.GetString("StopImport", resourceCulture); } }
        internal static string TemplateNotFound { get { return ResourceManager.GetString("TemplateNotFound", resourceCulture); } }
        internal static string TxtReadFail { get { return ResourceManager.GetString("TxtReadFail", resourceCulture); } }
        internal static string UnReadableCSVFile_X { get { return ResourceManager.GetString("UnReadableCSVFile_X", resourceCulture); } }
    }
}
