/*
 * A panel whose close button plays the click sound and starts the hide; when the hide completes,
 * the panel closes itself and opens the home panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Shop panel: its close button brings the home screen back.
    /// </summary>
    public class ShopPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_CloseBtn;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_CloseBtn.onClick.AddListener(() =>
            {
                AudioMgr.S.PlaySound("Sound_ButtonClick");
                HideSelfWithAnim();
            });
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
            UIMgr.S.OpenPanel(UIID.HomePanel);
        }
    }
}
