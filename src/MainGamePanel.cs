/*
 * Shows the in-game score, a progress bar against the best score and a tiered combo display. The
 * score and bar are refreshed every frame from player data. Combo updates arrive through events
 * registered while the panel is open. RefreshCombo splits the combo count into a visual tier and a
 * fill amount, and ShowComboEffect activates only that tier's backgrounds and particles and plays
 * a short punch animation.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class MainGamePanel : AbstractPanel
    {
        [SerializeField]
        private Button m_RestartBtn;

        [SerializeField]
        private Button m_HomeBtn;

        [SerializeField]
        private Text m_ScoreText;

        [SerializeField]
        private Text m_FlipComboNumText;

        [SerializeField]
        private Image m_ComboTextImage;

        [SerializeField]
        private GameObject m_ComboObj;

        [SerializeField]
        private GameObject m_ComboFrontObj;
        [SerializeField]
        private string[] m_Anims;
        [SerializeField]
        private Text m_HighScore;

        [SerializeField]
        private Image m_FillImage;

        /// <summary>
        /// These lists are indexed by combo tier, clamped to 0–2. The background and text color
        /// lists therefore need at least three entries.
        /// </summary>
        public List<Image> m_ComboBgList = new List<Image>();
        public List<Image> m_ComboTextCoverBgList = new List<Image>();
        public List<Color> m_ComboTextColorList = new List<Color>();
        public List<ParticleSystem> m_ParticleList = new List<ParticleSystem>();

        private int m_LastEffectIndex = -1;

        protected override void OnPanelOpen(params object[] args)
        {
            m_ScoreText.text = "Score:0";
            m_ComboFrontObj.SetActive(false);
        }

        protected override void OnUIInit()
        {
            Init();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            // Starts at tier 0 with an empty fill and the combo object hidden.
            ShowComboEffect(0, 0, false);

            // Registered on open and unregistered in OnClose, so a closed panel stops reacting to
            // gameplay events.
            EventSystem.S.Register<EventID>(EventID.OnFlipComboNumRefreshed, HandleEvent);
            EventSystem.S.Register<EventID>(EventID.OnSingleJumpFinished, HandleEvent);
            EventSystem.S.Register<EventID>(EventID.OnHeroTopPosition, HandleEvent);
        }

        protected override void OnClose()
        {
            base.OnClose();
            EventSystem.S.UnRegister<EventID>(EventID.OnFlipComboNumRefreshed, HandleEvent);
            EventSystem.S.UnRegister<EventID>(EventID.OnSingleJumpFinished, HandleEvent);
            EventSystem.S.UnRegister<EventID>(EventID.OnHeroTopPosition, HandleEvent);
        }

        private void Init()
        {
            m_HomeBtn.onClick.AddListener(() =>
            {
                Game.GameStateMgr.S.EndGame();
            });
        }

        public void HandleEvent(int eventId, params object[] param)
        {
            if (eventId == (int)EventID.OnSingleJumpFinished)
            {
                // param[0] is unboxed as float, so a boxed value of another numeric type would
                // throw. Update overwrites this text on the next frame with the rounded-up score.
                float currentScore = (float)param[0];
                m_ScoreText.text = ((int)currentScore).ToString();
            }
            else if (eventId == (int)EventID.OnFlipComboNumRefreshed)
            {
                RefreshCombo((int)param[0]);
            }
            else if(eventId == (int)EventID.OnHeroTopPosition)
            {
                int comboNum = (int)param[0];

                // Example: combo 3 or 4 plays m_Anims[1], 5 or 6 plays [2], 7 and above plays [3].
                // Index 0 is never chosen here, yet m_Anims needs four entries.
                if(comboNum > 2 && m_ComboFrontObj != null)
                {
                    m_ComboFrontObj.SetActive(true);
                    int animIndex = 0;

                    if (comboNum >= 3 && comboNum < 5) animIndex = 1;
                    else if (comboNum >= 5 && comboNum < 7) animIndex = 2;
                    else animIndex = 3;
                    m_ComboFrontObj.GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, m_Anims[animIndex], false);
                }
            }
        }

        private void Update()
        {
            float currentScore = LevelMgr.S.Player.PlayerData.GetPlayerScore();
            // Rounded up, so a score of 12.1 shows as 13.
            m_ScoreText.text = Mathf.CeilToInt(currentScore).ToString();
            int highScore = GameDataMgr.S.GetPlayerInfoData().bestScore;
            m_HighScore.text = "HIGH SCORE:" + highScore;

            // Example: score 50 against best 200 fills 0.25. With a best of 0 the division gives
            // Infinity or NaN, and Mathf.Min returns 1, so the bar shows full.
            m_FillImage.fillAmount = Mathf.Min(currentScore / highScore,1);
        }

        private void RefreshCombo(int comboNum)
        {
            m_FlipComboNumText.text = "X" + comboNum;
            if(comboNum < 3)
            {
                m_ComboObj.SetActive(false);
            }else
            {
                m_ComboObj.SetActive(true);
                int length = 10;
                // Ten combos per tier. Example: combo 23 gives tier 2 and fill 3/10 = 0.3. Combo
                // 35 gives tier 3, which ShowComboEffect clamps to 2.
                int effectIndex = comboNum / length;
                int num = comboNum - length * effectIndex;
                float fillAmount =  (float)num / length;
                ShowComboEffect(effectIndex, fillAmount, true);
            }
        }

        private void ShowComboEffect(int effectIndex, float fillAmount, bool active)
        {
            // Records the tier before clamping.
            if(m_LastEffectIndex != effectIndex && effectIndex >= 0)
            {
                m_LastEffectIndex = effectIndex;
            }
            // Clamped so tiers above 2 reuse the last tier's visuals instead of indexing past the
            // lists.
            effectIndex = Mathf.Clamp(effectIndex, 0, 2);
            for (int i = 0; i < m_ComboBgList.Count; i++)
            {
                if (i == effectIndex)
                {
                    m_ComboBgList[i].gameObject.SetActive(true);
                }
                else
                {
                    m_ComboBgList[i].gameObject.SetActive(false);
                }
            }

            for(int i=0; i< m_ComboTextCoverBgList.Count; i++)
            {
                if (i == effectIndex)
                {
                    m_ComboTextCoverBgList[i].gameObject.SetActive(true);
                }
                else
                {
                    m_ComboTextCoverBgList[i].gameObject.SetActive(false);
                }
            }

            for(int i=0; i < m_ParticleList.Count; i++)
            {
                if (i == effectIndex)
                {
                    m_ParticleList[i].gameObject.SetActive(true);
                }
                else
                {
                    m_ParticleList[i].gameObject.SetActive(false);
                }
            }

            //设置文字颜色
            m_ComboTextImage.color = m_ComboTextColorList[effectIndex];
            //设置填充量
            m_ComboTextImage.fillAmount = fillAmount;
            m_ComboObj.SetActive(active);

            // Each refresh punches the active background and the combo number: down to 0.8 scale
            // in 0.05 s, then back to 1 in 0.05 s.
            Sequence bgSequence = DOTween.Sequence();
            bgSequence.Append(m_ComboBgList[effectIndex].transform.DOScale(Vector3.one * 0.8f, 0.05f));
            bgSequence.Append(m_ComboBgList[effectIndex].transform.DOScale(Vector3.one, 0.05f));

            Sequence comboNumSequence = DOTween.Sequence();
            comboNumSequence.Append(m_FlipComboNumText.transform.DOScale(Vector3.one * 0.8f, 0.05f));
            comboNumSequence.Append(m_FlipComboNumText.transform.DOScale(Vector3.one, 0.05f));

            Log.i("Show effect index: " + effectIndex + " fill amount : " +fillAmount);
        }
    }
}
