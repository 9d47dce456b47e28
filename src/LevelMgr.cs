using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Holds the current run's player; the hero's gameplay adds its score here.
    /// </summary>
    public class LevelMgr : TSingleton<LevelMgr>
    {
        public Player Player = new Player();
    }

    public class Player
    {
        public readonly PlayerData PlayerData = new PlayerData();
    }

    public class PlayerData
    {
        private float m_Score;

        public float GetPlayerScore()
        {
            return m_Score;
        }

        public void AddPlayerScore(float score)
        {
            m_Score += score;
        }
    }
}
