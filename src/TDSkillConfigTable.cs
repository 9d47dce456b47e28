namespace SydaTia.Game
{
    public class TDSkillConfig
    {
        public string skillName;
        public string skillDescription;
        public int baseCost;
        public int levelCost;
    }

    /// <summary>
    /// The four skills, in HomePanel's order: 0 rope, 1 rotate, 2 fever time, 3 score ratio.
    /// </summary>
    public static class TDSkillConfigTable
    {
        private static readonly TDSkillConfig[] m_Data =
        {
            new TDSkillConfig { skillName = "Rope", skillDescription = "A longer rope to catch the next ledge.", baseCost = 100, levelCost = 100 },
            new TDSkillConfig { skillName = "Rotate", skillDescription = "The rope swings faster.", baseCost = 120, levelCost = 80 },
            new TDSkillConfig { skillName = "Fever Time", skillDescription = "Fever lasts longer.", baseCost = 150, levelCost = 100 },
            new TDSkillConfig { skillName = "Score Ratio", skillDescription = "Every jump scores more.", baseCost = 200, levelCost = 150 },
        };

        public static TDSkillConfig GetData(int index)
        {
            return m_Data[index];
        }

        /// <summary>
        /// Coins needed to raise the skill from the given level to the next.
        /// </summary>
        public static int GetCost(int level, int index)
        {
            return m_Data[index].baseCost + m_Data[index].levelCost * level;
        }
    }
}
