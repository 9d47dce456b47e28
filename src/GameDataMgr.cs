/*
 * A singleton owning one PlayerInfoData, so every caller shares the same player record.
 */
using Qarth;

namespace SydaTia.Game
{
    public class GameDataMgr : TSingleton<GameDataMgr>
    {
        private readonly PlayerInfoData m_PlayerInfoData = new PlayerInfoData();

        public PlayerInfoData GetPlayerInfoData()
        {
            return m_PlayerInfoData;
        }
    }
}
