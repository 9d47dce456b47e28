using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class ParticalMgr : TSingleton<ParticalMgr>
    {
        /// <summary>
        /// Shows the effect named name at position, hidden again after a second.
        /// </summary>
        public void ShowUIEffect(string name, Vector3 position)
        {
            GameObject effect = new GameObject(name);
            effect.transform.position = position;
            Timer.S.Post2Really((i) => effect.SetActive(false), 1);
        }
    }
}
