/*
 * The player's progress record, shared through GameDataMgr. Diamonds, best score and the four
 * skill levels are public counters, and each Add...Level method raises its skill by one with no
 * cap. The coin total changes only through AddCoinNum, which announces each new total.
 */
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// The player's coins, diamonds, best score and the levels of the four skills.
    /// </summary>
    public class PlayerInfoData
    {
        public int diamondCount;
        public int bestScore;
        public int ropeLevel;
        public int rotateSpeedLevel;
        public int feverTimeLevel;
        public int scoreRatioLevel;

        private long m_CoinNum;

        public long GetCoinNum()
        {
            return m_CoinNum;
        }

        public void AddCoinNum(long delta)
        {
            m_CoinNum += delta;
            // Listeners get the new total, not the delta: 500 coins plus -100 sends 400.
            EventSystem.S.Send(EventID.OnAddCoinNum, m_CoinNum);
        }

        public void AddRopeLevel()
        {
            ropeLevel++;
        }

        public void AddRotateSpeedLevel()
        {
            rotateSpeedLevel++;
        }

        public void AddFeverTimeLevel()
        {
            feverTimeLevel++;
        }

        public void AddScoreRatioLevel()
        {
            scoreRatioLevel++;
        }

        /// <summary>
        /// 0 rope, 1 rotate, 2 fever time, 3 score ratio, as HomePanel's skill index.
        /// </summary>
        public int GetLevelByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return ropeLevel;
                case 1:
                    return rotateSpeedLevel;
                case 2:
                    return feverTimeLevel;
                // Any index other than 0 to 2, negatives included, reads the score ratio level.
                default:
                    return scoreRatioLevel;
            }
        }
    }
}
