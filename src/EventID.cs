/*
 * Event keys for EventSystem, which stores handlers under each key's int value.
 */
namespace SydaTia.Game
{
    public enum EventID
    {
        OnAddCoinNum,
        OnFlipComboNumRefreshed,
        OnSingleJumpFinished,
        OnHeroTopPosition,
    }
}
