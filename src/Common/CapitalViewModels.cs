namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 资金字段名：与模板中（CSV/TXT 用）英文 WordName 相同
    /// </summary>
    public static class CapitalViewModels
    {
        public const string key_Date = "BusinessDate";
        public const string key_CurrentBalance = ManageConst.CurrentBalance;
        public const string key_CurrencyType = "CurrencyType";
        public const string key_CapitalAccountNo = "CapitalAccountNo";
        public const string key_AviAvi = "AvailableBalance";
        public const string key_HgAsset = "HgAsset";
        public const string key_TotalUnitDividends = "TotalUnitDividends";
        public const string key_TotalValue = "TotalValue";
        public const string key_NetValue = "NetValue";
        public const string key_UnitNav = "UnitNav";
    }
}
