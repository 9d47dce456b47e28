/*
 * Offers a revive by rewarded ad during a short countdown. If the countdown runs out or the ad
 * fails, the game ends. Opening the panel starts staggered scale-in animations and then the timer.
 * Pressing the button cancels the timer before showing the ad, and the ad result either revives
 * the player or ends the game.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;
using DG.Tweening;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class RevivePanel : AbstractAnimPanel
    {
        [SerializeField]
        private Text m_Title;
        [SerializeField]
        private Button m_ReviveBtn;
        [SerializeField]
        private Text m_TimeText;

        [SerializeField]
        private Transform m_CountDownObj;

        private Sequence m_Anim;
        /// <summary>
        /// Length of the countdown. The timer's tick count and the displayed number both derive
        /// from it.
        /// </summary>
        private int m_CountDownTime = 3;

        private int m_TimerId = -1;

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        protected override void OnUIInit()
        {
            base.OnUIInit();
            Init();
        }

        protected override void OnPanelShowComplete()
        {
            base.OnPanelShowComplete();
            // m_Anim keeps only the last sequence assigned, here and on every tick, so the hide
            // step kills only that one.
            m_Anim = UIAnimExtern.PlayScaleAnimQuence(m_Title.transform, 0, 0.2f, 1f);
            m_Anim = UIAnimExtern.PlayScaleAnimQuence(m_CountDownObj, 0.1f, 0.2f, 1f);
            m_Anim = UIAnimExtern.PlayScaleAnimQuence(m_ReviveBtn.transform,0.2f, 0.2f, 1f);
            CountDown();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            if (m_Anim != null)
            {
                m_Anim.Kill();
                m_Anim = null;
            }

            Timer.S.Cancel(m_TimerId);
            CloseSelfPanel();
        }

        private void Init()
        {
            m_Title.transform.localScale = Vector3.zero;
            m_CountDownObj.localScale = Vector3.zero;
            m_ReviveBtn.transform.localScale = Vector3.zero;
            m_TimeText.text = m_CountDownTime.ToString();

            m_ReviveBtn.onClick.AddListener(() =>
            {
                if (AdsMgrExtend.S.AdsIsReadyByName())
                {
                    // The timer is cancelled first so the countdown cannot end the game while the
                    // ad plays.
                    Timer.S.Cancel(m_TimerId);
                    AdDisplayer.Builder()
                        .SetOnAdShowResultCallback(OnAdComplete)
                        .SetForceShow(true)
                        .SetPlacementID("Revive")
                        .Show("Revive");
                }
            });
        }

        private void CountDown()
        {           
            m_TimerId = Timer.S.Post2Really((i) => 
            {
                // With m_CountDownTime 3, the text reads 3 minus the tick index. When the index
                // reaches 4, the panel closes and the game ends.
                m_TimeText.text = (m_CountDownTime - i).ToString();
                m_Anim = UIAnimExtern.PlayScaleAnimQuence(m_CountDownObj,0, 0.15f, 1.1f, 0.95f, 1.15f, 1f);

                if(i == m_CountDownTime + 1)
                {
                    CloseSelfPanel();
                    Game.GameStateMgr.S.EndGame();
                }
            }, 1, m_CountDownTime + 1);
        }

        private void OnAdComplete(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                GameStateMgr.S.PlayerRevived();
                HideSelfWithAnim();
            }
            else
            {
                // A failed or unrewarded ad ends the game at once, with no return to the
                // countdown.
                CloseSelfPanel();
                Game.GameStateMgr.S.EndGame();
            }
        }
    }
}
