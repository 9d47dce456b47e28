namespace SydaTia.Game
{
    /// <summary>
    /// Each id is the name of its panel class.
    /// </summary>
    public enum UIID
    {
        HomePanel,
        MainGamePanel,
        RevivePanel,
        SettingPanel,
        ShopPanel,
    }
}
