using UnityEngine;
using UnityEngine.UI;
using SydaTia.Game;

namespace Qarth
{
    public partial class UIMgr
    {
        /// <summary>
        /// Shows count in text, and bounces image when the count changed.
        /// </summary>
        public void RefreshTextAndImage(Transform image, Text text, int count)
        {
            if (text.text != count.ToString())
            {
                text.text = count.ToString();
                UIAnimExtern.PlayScaleAnimQuence(image, 0, 0.1f, 1.2f, 1f);
            }
        }
    }
}
