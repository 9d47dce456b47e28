/*
 * Runs the home screen, where the player can start a game, open the shop or settings, and upgrade
 * one of four skills through a shared popup. Each skill toggle stores a skill index and opens the
 * popup. UpdateData then reads that skill's level and cost and picks the matching upgrade routine,
 * and UpdatePopUI shows the result. An upgrade is paid either with coins or, for a skill drawn
 * after enough plays, by watching a rewarded ad. UpdateLevelUpTip marks every skill that can
 * currently be upgraded, and it reruns after coin changes, upgrades and ad results.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Qarth;
using DG.Tweening;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class HomePanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_GameStartBtn;
        [SerializeField]
        private Button m_SettingBtn;
        [SerializeField]
        private Text m_CoinText;
        [SerializeField]
        private Text m_DiamondText;
        [SerializeField]
        private Button m_ShopBtn;

        [SerializeField]
        private Toggle m_AddRopeToggle;
        [SerializeField]
        private Toggle m_AddFeverTimeToggle;
        [SerializeField]
        private Toggle m_AddScoreRatioToggle;
        [SerializeField]
        private Toggle m_AddRotateToggle;
        [SerializeField]
        private Image[] m_TipImage;

        [SerializeField]
        private Text m_SkillNameText;
        [SerializeField]
        private Text m_SkillDescribeText;
        [SerializeField]
        private Text m_LevelText;
        [SerializeField]
        private Button m_LevelUpBtn;
        [SerializeField]
        private Text m_LevelUpCostText;
        [SerializeField]
        private GameObject m_PopObj;

        [SerializeField]
        private Transform m_Title;
        [SerializeField]
        private GameObject m_AdFreeObj;
        [SerializeField]
        private GameObject m_CoinObj;
        [SerializeField]
        private GameObject m_TopCoinImage;

        /// <summary>
        /// The upgrade routine for the skill in the popup. UpdateData sets it, and the level-up
        /// button calls it after coins are deducted or after a rewarded ad succeeds.
        /// </summary>
        private Action m_ClickAction;

        private int m_Level;
        private int m_Cost;
        /// <summary>
        /// Skill indexes as the toggles set them: 0 rope, 1 rotate, 2 fever time, 3 score ratio.
        /// m_LastIndex lets ShowPop tell whether the same skill is being reopened. Both start at
        /// -1, so the first ShowPop always builds a new buy state.
        /// </summary>
        private int m_index = -1;
        private int m_LastIndex = -1;

        private bool m_IsAdFree;

        /// <summary>
        /// Skill drawn by CheckAdFreeByPlayCount that can be upgraded by watching an ad; -1 means
        /// none is drawn.
        /// </summary>
        private int m_AdFreeIndex = -1;

        /// <summary>
        /// Null until the first ShowPop, which is why UpdateLevelUpTip checks it before reading.
        /// </summary>
        private SkillBuyState m_CurrentState;

        /// <summary>
        /// Runs in OnPanelHideComplete just before the panel closes. This lets the shop button open
        /// the shop only after the hide animation ends.
        /// </summary>
        private Action m_CloseAction;

        protected override void OnOpen()
        {
            base.OnOpen();
            this.RegisterEvent<EventID>(EventID.OnAddCoinNum, HandleEvent);

            HidePop();

            // Setting isOn to false fires a toggle's listener only if it was on. That listener
            // lowers the toggle and hides the popup, so each visit starts with no skill selected.
            m_AddRotateToggle.isOn = false;
            m_AddFeverTimeToggle.isOn = false;
            m_AddRopeToggle.isOn = false;
            m_AddScoreRatioToggle.isOn = false;
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            // The ad-free skill is drawn before UpdateLevelUpTip so its tip is lit on open.
            CheckAdFreeByPlayCount();
            UpdateLevelUpTip();
            UIMgr.S.RefreshTextAndImage(m_TopCoinImage.transform, m_CoinText, (int)GameDataMgr.S.GetPlayerInfoData().GetCoinNum());
        }

        protected override void OnUIInit()
        {
            base.OnUIInit();
            Init();
        }

        private void HandleEvent(int key, params object[] param)
        {
            // A coin change can make a skill affordable or unaffordable, so the tips are
            // recomputed along with the coin display.
            if (key == (int)EventID.OnAddCoinNum)
            {
                UIMgr.S.RefreshTextAndImage(m_TopCoinImage.transform, m_CoinText, (int)GameDataMgr.S.GetPlayerInfoData().GetCoinNum());
                UpdateLevelUpTip();
            }
        }

        private void Init()
        {
            // Starts at zero scale so OnPanelShowComplete can grow these buttons to full size.
            m_GameStartBtn.transform.localScale = Vector3.zero;
            m_ShopBtn.transform.localScale = Vector3.zero;

            m_GameStartBtn.onClick.AddListener(() =>
            {
                AudioMgr.S.PlaySound("Sound_ButtonClick");
                Game.GameStateMgr.S.StartGame();
                // Cleared so a shop-opening action left from an earlier click does not run when
                // this hide completes.
                m_CloseAction = null;
                this.HideSelfWithAnim();
            });

            // All four skill toggles follow one pattern. Turning on records the skill index, opens
            // the popup and raises the toggle to local y -16. Turning off lowers it to -44 and
            // hides the popup.
            m_AddRopeToggle.onValueChanged.AddListener(delegate(bool isOn)
            {
                AudioMgr.S.PlaySound("Sound_ButtonClick");
                if (isOn)
                {
                    m_index = 0;
                    ShowPop();

                    m_AddRopeToggle.transform.DOLocalMoveY(-16, 0.3f);
                }
                else
                {
                    m_AddRopeToggle.transform.DOLocalMoveY(-44, 0.3f);
                    HidePop();
                }
            });

            m_AddRotateToggle.onValueChanged.AddListener(delegate(bool isOn)
            {
                AudioMgr.S.PlaySound("Sound_ButtonClick");
                if (isOn)
                {
                    m_index = 1;
                    ShowPop();

                    m_AddRotateToggle.transform.DOLocalMoveY(-16, 0.3f);
                }
                else
                {
                    m_AddRotateToggle.transform.DOLocalMoveY(-44, 0.3f);

                    HidePop();
                }
            });

            m_AddFeverTimeToggle.onValueChanged.AddListener(delegate(bool isOn)
            {
                AudioMgr.S.PlaySound("Sound_ButtonClick");
                if (isOn)
                {
                    m_index = 2;
                    ShowPop();

                    m_AddFeverTimeToggle.transform.DOLocalMoveY(-16, 0.3f);
                }
                else
                {
                    m_AddFeverTimeToggle.transform.DOLocalMoveY(-44, 0.3f);

                    HidePop();
                }
            });

            m_AddScoreRatioToggle.onValueChanged.AddListener(delegate(bool isOn)
            {
                AudioMgr.S.PlaySound("Sound_ButtonClick");
                if (isOn)
                {
                    m_index = 3;
                    ShowPop();

                    m_AddScoreRatioToggle.transform.DOLocalMoveY(-16, 0.3f);
                }
                else
                {
                    m_AddScoreRatioToggle.transform.DOLocalMoveY(-44, 0.3f);
                    HidePop();
                }
            });

            m_ShopBtn.onClick.AddListener(() =>
            {
                AudioMgr.S.PlaySound("Sound_ButtonClick");

                // The shop is opened by OnPanelHideComplete after the hide animation, not here.
                m_CloseAction = () =>
                {
                    UIMgr.S.OpenPanel(UIID.ShopPanel);
                };
                HideSelfWithAnim();
            });

            m_SettingBtn.onClick.AddListener(() =>
            {
                AudioMgr.S.PlaySound("Sound_ButtonClick");
                UIMgr.S.OpenPanel(UIID.SettingPanel);
            });

            m_CoinText.text = GameDataMgr.S.GetPlayerInfoData().GetCoinNum().ToString();
        }
        private void Update()
        {
            // Reread every frame, so diamond changes show up without any event.
            m_DiamondText.text = GameDataMgr.S.GetPlayerInfoData().diamondCount.ToString();
        }

        protected override void OnPanelShowComplete()
        {
            base.OnPanelShowComplete();
            m_Title.DOLocalMoveY(333, 0.5f).SetEase(Ease.OutBack);
            m_GameStartBtn.transform.DOScale(Vector3.one, 0.5f);
            m_ShopBtn.transform.DOScale(Vector3.one, 0.5f);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();

            if (m_CloseAction != null)
            {
                m_CloseAction();
            }

            CloseSelfPanel();
        }

        /// <summary>
        /// 当前金币是否足够升级需要的金币
        /// </summary>
        private bool IsMoneyEnough(int needMoney)
        {
            return GameDataMgr.S.GetPlayerInfoData().GetCoinNum() >= needMoney;
        }

        private void OnRopeBtnClick()
        {
            AudioMgr.S.PlaySound("Sound_LevelUp");
            ParticalMgr.S.ShowUIEffect("Effect_Upgrade" , m_AddRopeToggle.transform.position);
            GameDataMgr.S.GetPlayerInfoData().AddRopeLevel();
        }

        private void OnScoreBtnClick()
        {
            AudioMgr.S.PlaySound("Sound_LevelUp");
            ParticalMgr.S.ShowUIEffect("Effect_Upgrade", m_AddScoreRatioToggle.transform.position);
            GameDataMgr.S.GetPlayerInfoData().AddScoreRatioLevel();
        }

        private void OnFeverBtnClick()
        {
            AudioMgr.S.PlaySound("Sound_LevelUp");
            ParticalMgr.S.ShowUIEffect("Effect_Upgrade" , m_AddFeverTimeToggle.transform.position);
            GameDataMgr.S.GetPlayerInfoData().AddFeverTimeLevel();
        }

        private void OnRotateBtnClick()
        {
            AudioMgr.S.PlaySound("Sound_LevelUp");
            ParticalMgr.S.ShowUIEffect("Effect_Upgrade" , m_AddRotateToggle.transform.position);
            GameDataMgr.S.GetPlayerInfoData().AddRotateSpeedLevel();
        }

        /// <summary>
        /// Recomputes the level, cost, upgrade routine, buy state and ad-free flag for m_index, and
        /// records m_index as the last shown skill. Example: if the draw picked 2 and the fever
        /// time popup is open, m_IsAdFree is true whatever the coin count.
        /// </summary>
        private void UpdateData()
        {
            m_Level = 0;
            m_Cost = 0;
            m_LastIndex = m_index;

            switch (m_index)
            {
                case 0:
                    m_Level = GameDataMgr.S.GetPlayerInfoData().ropeLevel;
                    m_ClickAction = OnRopeBtnClick;
                    break;
                case 1:
                    m_Level = GameDataMgr.S.GetPlayerInfoData().rotateSpeedLevel;
                    m_ClickAction = OnRotateBtnClick;
                    break;
                case 2:
                    m_Level = GameDataMgr.S.GetPlayerInfoData().feverTimeLevel;
                    m_ClickAction = OnFeverBtnClick;
                    break;
                case 3:
                    m_Level = GameDataMgr.S.GetPlayerInfoData().scoreRatioLevel;
                    m_ClickAction = OnScoreBtnClick;
                    break;
            }
            // Cost comes from the config table for the skill's current level and index, so it
            // rises as the level rises.
            m_Cost = TDSkillConfigTable.GetCost(m_Level, m_index);

            if (IsMoneyEnough(m_Cost))
            {
                m_CurrentState.State = SkillBuyState.BuyState.MoneyEnough;
            }
            else
            {
                m_CurrentState.State = SkillBuyState.BuyState.NotEnough;
            }

            m_IsAdFree = m_CurrentState.canAdBuy || m_AdFreeIndex == m_index;
        }

        private void UpdatePopUI()
        {
            m_SkillNameText.text = TDSkillConfigTable.GetData(m_index).skillName;
            m_SkillDescribeText.text = TDSkillConfigTable.GetData(m_index).skillDescription;
            m_LevelUpCostText.text = m_Cost.ToString();
            m_LevelText.text = "(" + m_Level + ")";
            // Example: with a cost of 150, 100 coins and no ad-free offer, the button is disabled.
            // With the offer, it stays enabled and the ad path is taken.
            m_LevelUpBtn.interactable = (m_IsAdFree || IsMoneyEnough(m_Cost));

            // Exactly one cost indicator is visible: coins when paying, the ad marker when free.
            m_CoinObj.SetActive(!m_IsAdFree);
            m_AdFreeObj.SetActive(m_IsAdFree);
        }

        /// <summary>
        /// Uses up the free upgrade. It resets playCount to 0, so CheckAdFreeByPlayCount draws
        /// nothing until playCount reaches 2 again, and it clears both the drawn index and the
        /// state's own ad flag.
        /// </summary>
        private void ResetAdState()
        {
            GameplayMgr.S.playCount = 0;
            m_IsAdFree = false;
            m_CurrentState.ResetAdBuy();
            m_AdFreeIndex = -1;
        }

        private void ShowPop()
        {
            m_PopObj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            m_PopObj.SetActive(true);

            m_PopObj.transform.DOScale(Vector3.one, 0.3f);
            
            // Reopening the same skill keeps its buy state and its ad eligibility; switching
            // skills replaces it.
            if (m_LastIndex != m_index)
            {
                m_CurrentState = new SkillBuyState(m_index);
            }

            UpdateData();
            UpdatePopUI();

            // ShowPop runs every time a toggle turns on. Without clearing, listeners would pile up
            // and one click would upgrade and charge several times.
            m_LevelUpBtn.onClick.RemoveAllListeners();
            m_LevelUpBtn.onClick.AddListener(() =>
            {
                if (m_IsAdFree)
                {
                    if (AdsMgrExtend.S.CheckAdsIsReady())
                    {
                        // Ad state is reset before the ad is shown, so the free upgrade is spent
                        // whether or not the ad succeeds.
                        ResetAdState();

                        AdDisplayer.Builder()
                            .SetOnAdShowResultCallback(OnAdComplete)
                            .SetForceShow(true)
                            .SetPlacementID("SkillLevelUp")
                            .Show("LevelUp");
                    }
                }
                else
                {
                    if (IsMoneyEnough(m_Cost))
                    {
                        if (m_ClickAction != null)
                        {
                            // Coins are deducted before the upgrade. The refresh that follows
                            // shows the next level's cost and affordability.
                            GameDataMgr.S.GetPlayerInfoData().AddCoinNum(-m_Cost);
                            m_ClickAction();

                            UpdateData();
                            UpdatePopUI();
                            UpdateLevelUpTip();
                        }
                    }
                    else
                    {
                        Qarth.FloatMessage.S.ShowMsg("Coins are not enough!");
                    }
                }
            });

            UpdateLevelUpTip();
        }

        private void HidePop()
        {
            m_PopObj.SetActive(false);
        }

        /// <summary>
        /// 升级的广告回调
        /// </summary>
        private void OnAdComplete(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            // Upgrades only when the ad was both shown and rewarded. Either way the popup and tips
            // are refreshed; the failure path clears ad state first so no free offer stays lit.
            if (isRewardSuccess && isShowSuccess)
            {
                if(m_ClickAction != null)
                {
                    m_ClickAction();
                }

                UpdateData();
                UpdatePopUI();
                UpdateLevelUpTip();
            }
            else
            {
                ResetAdState();
                UpdateData();
                UpdatePopUI();
                UpdateLevelUpTip();
            }
        }

        /// <summary>
        /// 检测广告免费次数
        /// 每两局，技能升级中有一个可以看广告升级一次
        /// </summary>
        private void CheckAdFreeByPlayCount()
        {
            // The int overload of Random.Range excludes its maximum, so this yields 0 to 3, one of
            // the four skills. While playCount stays at 2 or more and the offer is unused, each
            // open draws again, so the free skill can change between visits.
            if (GameplayMgr.S.playCount >= 2)
            {
                m_AdFreeIndex = UnityEngine.Random.Range(0, 4);
            }
        }
        
        private void UpdateLevelUpTip()
        {
            // A skill's tip is lit if its next level is affordable, if it is the drawn ad-free
            // skill, or if the current buy state allows an ad buy for it. m_TipImage needs at
            // least four entries.
            for (int i = 0; i < 4; i++)
            {
                int level = GameDataMgr.S.GetPlayerInfoData().GetLevelByIndex(i);
                bool isAdFree = false;
                int index = -1;
                if (m_CurrentState != null)
                {
                    isAdFree = m_CurrentState.canAdBuy;
                    index = m_CurrentState.index;
                }
                if (IsMoneyEnough(TDSkillConfigTable.GetCost(level, i)) || m_AdFreeIndex == i || (isAdFree  && index == i))
                {
                    SetLevelTip(i, true);
                }
                else
                {
                    SetLevelTip(i, false);
                }
            }
        }

        private void SetLevelTip(int i, bool enable)
        {
            m_TipImage[i].enabled = enable;
        }
    }
}
