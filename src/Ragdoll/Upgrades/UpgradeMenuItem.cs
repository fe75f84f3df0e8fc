/*
 * Groups one upgrade menu entry's title image, event trigger, two title sprites and group rect;
 * SetActiveSprite shows either the active or the inactive sprite on the title.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;

namespace Ragdoll.Upgrades
{
    [System.Serializable]
    public struct UpgradeMenuItem
    {
        public Image titleImage;
        public EventTrigger titleButton;
        public Sprite activeSprite;
        public Sprite inactiveSprite;

        public RectTransform groupRect;
        /// <summary>
        /// The struct is copied by value, but titleImage is a reference, so calling this on a copy
        /// still changes the shared Image.
        /// </summary>
        internal void SetActiveSprite(bool b)
        {
            if (b)
                titleImage.sprite = activeSprite;
            else
                titleImage.sprite = inactiveSprite;
        }
    }
}
