namespace SydaTia.Game
{
    /// <summary>
    /// Whether the selected skill is affordable, and whether its one ad buy is still open.
    /// </summary>
    public class SkillBuyState
    {
        public enum BuyState
        {
            MoneyEnough,
            NotEnough,
        }

        public int index;
        public BuyState State;

        private bool m_AdBuySpent;

        public SkillBuyState(int index)
        {
            this.index = index;
        }

        /// <summary>
        /// True while coins are not enough and the ad buy has not been spent.
        /// </summary>
        public bool canAdBuy
        {
            get { return State == BuyState.NotEnough && !m_AdBuySpent; }
        }

        public void ResetAdBuy()
        {
            m_AdBuySpent = true;
        }
    }
}
