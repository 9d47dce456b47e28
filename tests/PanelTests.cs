/*
 * Exercises the game's UI panels end to end by driving their private widgets through reflection
 * and checking both the widgets and the shared game state. Every test begins with Boot, which
 * resets the singletons and player data and expects exactly one HomePanel to be open. Tests then
 * press buttons or flip toggles and read labels, images and open panel names back. The helpers
 * Open, Field and Press double as assertions, because they throw when a panel or field is missing.
 */
using System.Linq;
using System.Reflection;
using Qarth;
using Spine.Unity;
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
        /// <summary>
        /// Skill toggle field names in skill index order (rope, rotate, fever time, score ratio).
        /// Index i here matches row i of TDSkillConfigTable and Data.GetLevelByIndex(i).
        /// </summary>
        private static readonly string[] m_SkillToggles = { "m_AddRopeToggle", "m_AddRotateToggle", "m_AddFeverTimeToggle", "m_AddScoreRatioToggle" };

        /// <summary>
        /// Read again on each access rather than cached, so the tests always see the player data
        /// object the game currently returns.
        /// </summary>
        private static PlayerInfoData Data
        {
            get { return GameDataMgr.S.GetPlayerInfoData(); }
        }

        /// <summary>
        /// Closes every panel and resets the player, the play count, the ads and the random seed,
        /// then boots the game as the boot scene would.
        /// </summary>
        private static HomePanel Boot(long coins = 0, int playCount = 0, int seed = 1)
        {
            // Copied to an array first, so closing panels during the loop cannot disturb the
            // enumeration.
            foreach (AbstractPanel panel in UIMgr.S.openPanels.ToArray())
            {
                UIMgr.S.ClosePanel(panel);
            }
            // Adds the difference so the balance lands exactly on the target, e.g. 350 held and 0
            // wanted adds -350.
            Data.AddCoinNum(coins - Data.GetCoinNum());
            // Fixed diamond count, checked by the boot test as the label "7".
            Data.diamondCount = 7;
            Data.bestScore = Data.ropeLevel = Data.rotateSpeedLevel = Data.feverTimeLevel = Data.scoreRatioLevel = 0;
            GameplayMgr.S.playCount = playCount;
            // Ads start as both ready and watched, so ad-gated paths succeed unless a test turns a
            // flag off.
            AdDisplayer.adReady = AdDisplayer.adWatched = true;
            // A seeded Unity random makes the skill offered free by ad repeatable for a given
            // seed.
            UnityEngine.Random.InitState(seed);
            new GameObject("Game").AddComponent<GameplayMgr>();
            MonoBehaviour.Play(0);
            return Open<HomePanel>();
        }

        private static T Open<T>()
        {
            // Single throws when zero or several panels of type T are open, so the lookup also
            // asserts that there is exactly one.
            return UIMgr.S.openPanels.OfType<T>().Single();
        }

        private static string[] OpenNames()
        {
            return UIMgr.S.openPanels.Select(panel => panel.GetType().Name).ToArray();
        }

        private static T Field<T>(object panel, string name)
        {
            // Reads public and private instance fields alike. A wrong name gives a null FieldInfo
            // and a NullReferenceException. A wrong T gives an InvalidCastException.
            return (T)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(panel);
        }

        private static void Press(object panel, string button)
        {
            // UnityEvent.Invoke calls the listeners directly, with no pointer event and no check
            // of the button's interactable flag.
            Field<Button>(panel, button).onClick.Invoke();
        }

        [Fact]
        public void BootOpensHomeWhoseCoinLabelFollowsCoinsWhileOpen()
        {
            HomePanel home = Boot(300);
            Assert.Equal("300", Field<Text>(home, "m_CoinText").text);
            Assert.Equal("7", Field<Text>(home, "m_DiamondText").text);

            // While Home is open the coin label follows changes. After the start button closes it,
            // a further +50 leaves the label at 350.
            Data.AddCoinNum(50);
            Assert.Equal("350", Field<Text>(home, "m_CoinText").text);
            Press(home, "m_GameStartBtn");
            Data.AddCoinNum(50);
            Assert.Equal("350", Field<Text>(home, "m_CoinText").text);
        }

        [Fact]
        public void StartButtonStartsARunInTheHud()
        {
            HomePanel home = Boot();
            // A score set before starting must be cleared by the start button, and the play count
            // rises from 0 to 1.
            LevelMgr.S.Player.PlayerData.AddPlayerScore(5);
            Press(home, "m_GameStartBtn");
            Assert.Equal(new[] { "MainGamePanel" }, OpenNames());
            Assert.Equal(1, GameplayMgr.S.playCount);
            Assert.Equal(0, LevelMgr.S.Player.PlayerData.GetPlayerScore());
            Assert.True(GameStateMgr.S.isPlaying);
        }

        [Fact]
        public void ShopReplacesHomeUntilClosed()
        {
            Press(Boot(), "m_ShopBtn");
            Assert.Equal(new[] { "ShopPanel" }, OpenNames());
            Press(Open<ShopPanel>(), "m_CloseBtn");
            // Closing the shop brings Home back together with a MaskPanel, in this order in the
            // open list.
            Assert.Equal(new[] { "HomePanel", "MaskPanel" }, OpenNames());
        }

        [Fact]
        public void SettingsOpenOverHomeAndSwitchSound()
        {
            Press(Boot(), "m_SettingBtn");
            Assert.Equal(new[] { "HomePanel", "MaskPanel", "SettingPanel" }, OpenNames());
            SettingPanel setting = Open<SettingPanel>();
            Field<Toggle>(setting, "m_SoundToggle").isOn = false;
            Assert.False(AudioMgr.S.isSoundEnable);
            Assert.True(Field<Image>(setting, "m_SoundOffImage").enabled);
            Assert.False(Field<Image>(setting, "m_SoundOnImage").enabled);

            Field<Toggle>(setting, "m_SoundToggle").isOn = true;
            Press(setting, "m_HomeBtn");
            Assert.Equal(new[] { "HomePanel", "MaskPanel" }, OpenNames());
        }

        [Fact]
        public void EachSkillToggleShowsItsOwnPopup()
        {
            HomePanel home = Boot();
            Data.ropeLevel = 1;
            Data.rotateSpeedLevel = 2;
            Data.feverTimeLevel = 3;
            Data.scoreRatioLevel = 4;
            // Each skill i is given level i+1 beforehand. For the fever toggle (i = 2) this gives
            // the label "(3)" and the cost GetCost(3, 2), so GetCost takes the level first and the
            // skill index second.
            for (int i = 0; i < 4; i++)
            {
                Field<Toggle>(home, m_SkillToggles[i]).isOn = true;
                Assert.True(Field<GameObject>(home, "m_PopObj").activeSelf);
                Assert.Equal(TDSkillConfigTable.GetData(i).skillName, Field<Text>(home, "m_SkillNameText").text);
                Assert.Equal(TDSkillConfigTable.GetData(i).skillDescription, Field<Text>(home, "m_SkillDescribeText").text);
                Assert.Equal("(" + (i + 1) + ")", Field<Text>(home, "m_LevelText").text);
                Assert.Equal(TDSkillConfigTable.GetCost(i + 1, i).ToString(), Field<Text>(home, "m_LevelUpCostText").text);

                Field<Toggle>(home, m_SkillToggles[i]).isOn = false;
                Assert.False(Field<GameObject>(home, "m_PopObj").activeSelf);
            }
        }

        [Fact]
        public void CoinUpgradeTakesTheCostAndRedrawsTheNextOne()
        {
            HomePanel home = Boot(150);
            Image[] tips = Field<Image[]>(home, "m_TipImage");
            // With 150 coins the tip at index 1 shows before the upgrade and is hidden after it.
            Assert.True(tips[1].enabled);

            Field<Toggle>(home, "m_AddRopeToggle").isOn = true;
            Press(home, "m_LevelUpBtn");
            // Upgrading from level 0 deducts GetCost(0, 0). The redrawn cost is then GetCost(1, 0)
            // for the new level.
            Assert.Equal(150 - TDSkillConfigTable.GetCost(0, 0), Data.GetCoinNum());
            Assert.Equal(1, Data.ropeLevel);
            Assert.Equal("(1)", Field<Text>(home, "m_LevelText").text);
            Assert.Equal(TDSkillConfigTable.GetCost(1, 0).ToString(), Field<Text>(home, "m_LevelUpCostText").text);
            Assert.False(tips[1].enabled);
        }

        [Fact]
        public void AdUpgradeIsOfferedOncePerSelectionWhenCoinsAreShort()
        {
            // With no coins and one run played, the ad option replaces the coin price and the
            // button stays usable.
            HomePanel home = Boot(0, 1);
            Field<Toggle>(home, "m_AddRopeToggle").isOn = true;
            Assert.True(Field<GameObject>(home, "m_AdFreeObj").activeSelf);
            Assert.False(Field<GameObject>(home, "m_CoinObj").activeSelf);
            Assert.True(Field<Button>(home, "m_LevelUpBtn").interactable);

            // A watched ad raises the level without spending coins and resets the play count from
            // 1 to 0. The button is then disabled for this selection.
            Press(home, "m_LevelUpBtn");
            Assert.Equal(1, Data.ropeLevel);
            Assert.Equal(0, Data.GetCoinNum());
            Assert.Equal(0, GameplayMgr.S.playCount);
            Assert.False(Field<Button>(home, "m_LevelUpBtn").interactable);

            AdDisplayer.adWatched = false;
            // Selecting another skill re-enables the button. Without a watched ad the level stays
            // 0 and the ad option is hidden.
            Field<Toggle>(home, "m_AddRotateToggle").isOn = true;
            Assert.True(Field<Button>(home, "m_LevelUpBtn").interactable);
            Press(home, "m_LevelUpBtn");
            Assert.Equal(0, Data.rotateSpeedLevel);
            Assert.False(Field<GameObject>(home, "m_AdFreeObj").activeSelf);
            Assert.False(Field<Button>(home, "m_LevelUpBtn").interactable);
        }

        [Fact]
        public void AfterTwoRunsExactlyOneSkillIsFreeByAd()
        {
            for (int seed = 0; seed < 20; seed++)
            {
                HomePanel home = Boot(10000, 2, seed);
                // Each candidate is toggled on, read, then toggled off. ToArray forces these side
                // effects to run exactly once per index.
                int[] picked = Enumerable.Range(0, 4).Where(i =>
                {
                    Field<Toggle>(home, m_SkillToggles[i]).isOn = true;
                    bool adFree = Field<GameObject>(home, "m_AdFreeObj").activeSelf;
                    Field<Toggle>(home, m_SkillToggles[i]).isOn = false;
                    return adFree;
                }).ToArray();
                Assert.Single(picked);

                Field<Toggle>(home, m_SkillToggles[picked[0]]).isOn = true;
                Press(home, "m_LevelUpBtn");
                Assert.Equal(1, Data.GetLevelByIndex(picked[0]));
                // The free upgrade leaves all 10000 coins and resets the play count from 2 to 0.
                Assert.Equal(10000, Data.GetCoinNum());
                Assert.Equal(0, GameplayMgr.S.playCount);
            }
        }

        [Fact]
        public void HudShowsScoreBestAndCombo()
        {
            Press(Boot(), "m_GameStartBtn");
            Data.bestScore = 20;
            MainGamePanel hud = Open<MainGamePanel>();
            // A score of 12.1 against a best of 20 shows as "13" and fills 12.1 / 20 = 0.605 of
            // the bar.
            LevelMgr.S.Player.PlayerData.AddPlayerScore(12.1f);
            MonoBehaviour.Play(0);
            Assert.Equal("13", Field<Text>(hud, "m_ScoreText").text);
            Assert.Equal("HIGH SCORE:20", Field<Text>(hud, "m_HighScore").text);
            Assert.Equal(12.1f / 20, Field<Image>(hud, "m_FillImage").fillAmount, 4);

            // A combo of 27 shows "X27", activates only the third background and fills its text
            // image to 0.7. A combo of 2 hides the combo display.
            EventSystem.S.Send(EventID.OnFlipComboNumRefreshed, 27);
            Assert.Equal("X27", Field<Text>(hud, "m_FlipComboNumText").text);
            Assert.True(Field<GameObject>(hud, "m_ComboObj").activeSelf);
            Assert.Equal(new[] { false, false, true, false }, hud.m_ComboBgList.Select(image => image.gameObject.activeSelf));
            Assert.Equal(0.7f, Field<Image>(hud, "m_ComboTextImage").fillAmount, 4);
            EventSystem.S.Send(EventID.OnFlipComboNumRefreshed, 2);
            Assert.False(Field<GameObject>(hud, "m_ComboObj").activeSelf);

            // Hero top position 5 shows the front object playing the animation name at index 2 of
            // m_Anims.
            EventSystem.S.Send(EventID.OnHeroTopPosition, 5);
            GameObject front = Field<GameObject>(hud, "m_ComboFrontObj");
            Assert.True(front.activeSelf);
            Assert.Equal(Field<string[]>(hud, "m_Anims")[2], front.GetComponent<SkeletonGraphic>().AnimationState.tracks[0]);
        }

        [Fact]
        public void HudHomeButtonEndsTheRunKeepingTheBestScore()
        {
            Press(Boot(), "m_GameStartBtn");
            LevelMgr.S.Player.PlayerData.AddPlayerScore(12.1f);
            Press(Open<MainGamePanel>(), "m_HomeBtn");
            // Ending a 12.1-point run through the HUD stores 13 as best. The following zero-score
            // run leaves it at 13.
            Assert.Equal(13, Data.bestScore);
            Assert.Equal(new[] { "HomePanel", "MaskPanel" }, OpenNames());

            Press(Open<HomePanel>(), "m_GameStartBtn");
            Press(Open<MainGamePanel>(), "m_HomeBtn");
            Assert.Equal(13, Data.bestScore);
        }

        [Fact]
        public void ReviveGoesOnWithAWatchedAdAndEndsTheRunOtherwise()
        {
            Press(Boot(), "m_GameStartBtn");
            // Dying stops play and opens a RevivePanel. A watched ad returns to the HUD alone,
            // still playing.
            GameStateMgr.S.PlayerDead();
            Assert.False(GameStateMgr.S.isPlaying);
            Press(Open<RevivePanel>(), "m_ReviveBtn");
            Assert.Equal(new[] { "MainGamePanel" }, OpenNames());
            Assert.True(GameStateMgr.S.isPlaying);

            // With the ad not watched, revive gives up and returns to Home and its mask.
            AdDisplayer.adWatched = false;
            GameStateMgr.S.PlayerDead();
            Press(Open<RevivePanel>(), "m_ReviveBtn");
            Assert.Equal(new[] { "HomePanel", "MaskPanel" }, OpenNames());

            Press(Open<HomePanel>(), "m_GameStartBtn");
            // With no ad ready, the button leaves the panel open. After Play(3) the countdown
            // reads "0" with the panel still open, and one more Play(1) ends the run at Home.
            AdDisplayer.adReady = false;
            GameStateMgr.S.PlayerDead();
            RevivePanel revive = Open<RevivePanel>();
            Press(revive, "m_ReviveBtn");
            MonoBehaviour.Play(3);
            Assert.Equal("0", Field<Text>(revive, "m_TimeText").text);
            Assert.Contains("RevivePanel", OpenNames());
            MonoBehaviour.Play(1);
            Assert.Equal(new[] { "HomePanel", "MaskPanel" }, OpenNames());
        }
    }
}
