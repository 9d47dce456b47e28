/*
 * Lets the player switch music and sound on or off. Each toggle swaps its on/off images and writes
 * its flag to the audio manager. The back button hides the panel with animation, and the panel
 * closes itself when the hide finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    public class SettingPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Toggle m_MusicToggle;
        [SerializeField]
        private Toggle m_SoundToggle;

        [SerializeField]
        private Image m_SoundOnImage;
        [SerializeField]
        private Image m_SoundOffImage;

        [SerializeField]
        private Image m_MusicOnImage;
        [SerializeField]
        private Image m_MusicOffImage;

        [SerializeField]
        private Button m_HomeBtn;

        protected override void OnPanelOpen(params object[] args)
        {

        }

        protected override void OnUIInit()
        {
            base.OnUIInit();
            Init();
        }

        private void Init()
        {
            m_HomeBtn.onClick.AddListener(() =>
            {
                this.HideSelfWithAnim();
            });

            m_MusicToggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                m_MusicOffImage.enabled = !isOn;
                m_MusicOnImage.enabled = isOn;

                AudioMgr.S.isMusicEnable = isOn;
            });

            m_SoundToggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                m_SoundOffImage.enabled = !isOn;
                m_SoundOnImage.enabled = isOn;

                AudioMgr.S.isSoundEnable = isOn;
            });

            // Listeners are added first, so setting isOn from the stored flags also updates the
            // images. A Toggle fires onValueChanged only when its value changes, so if the flag
            // matches the toggle's current state, the images keep their inspector setup.
            m_MusicToggle.isOn = AudioMgr.S.isMusicEnable;
            m_SoundToggle.isOn = AudioMgr.S.isSoundEnable;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
