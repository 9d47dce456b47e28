using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// The game's root object, held by the boot scene: opens the home screen.
    /// </summary>
    public class GameplayMgr : TMonoSingleton<GameplayMgr>
    {
        /// <summary>
        /// Runs played since the last free ad upgrade.
        /// </summary>
        public int playCount;

        private void Start()
        {
            UIMgr.S.OpenPanel(UIID.HomePanel);
        }
    }
}
