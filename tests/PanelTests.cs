using System.Linq;
using System.Reflection;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's singletons are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SydaTia.Game.Tests
{
    public class PanelTests
    {
        private static PlayerInfoData Data
        {
            get { return GameDataMgr.S.GetPlayerInfoData(); }
        }

        /// <summary>
        /// Closes every panel, resets the player, then boots the game as the boot scene would.
        /// </summary>
        private static HomePanel Boot(long coins = 0)
        {
            foreach (AbstractPanel panel in UIMgr.S.openPanels.ToArray())
            {
                UIMgr.S.ClosePanel(panel);
            }
            Data.AddCoinNum(coins - Data.GetCoinNum());
            Data.diamondCount = 7;
            Data.bestScore = Data.ropeLevel = Data.rotateSpeedLevel = Data.feverTimeLevel = Data.scoreRatioLevel = 0;
            new GameObject("Game").AddComponent<GameplayMgr>();
            MonoBehaviour.Play(0);
            return Open<HomePanel>();
        }

        private static T Open<T>()
        {
            return UIMgr.S.openPanels.OfType<T>().Single();
        }

        private static T Field<T>(object panel, string name)
        {
            return (T)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(panel);
        }

        [Fact]
        public void BootOpensHomeWithCoinsAndDiamonds()
        {
            HomePanel home = Boot(300);
            Assert.Equal("300", Field<Text>(home, "m_CoinText").text);
            Assert.Equal("7", Field<Text>(home, "m_DiamondText").text);
        }
    }
}
