/*
 * Turns pointer down and up calls into polled held and just-pressed flags. DownState marks the
 * button as held. The next Update raises the just-pressed flag for one frame, and frameDelay stops
 * it from rising again until UpState resets all three flags.
 */
using UnityEngine;

namespace ButtonCon
{
    public class ButtonController : MonoBehaviour
    {
        bool getButton;
        bool getButtonDown;
        bool frameDelay;

        public void DownState()
        {
            getButton = true;
        }

        public void UpState()
        {
            getButton = false;
            getButtonDown = false;
            frameDelay = false;
        }

        /// <summary>
        /// For example, after DownState the first Update sets getButtonDown and the second clears
        /// it, while getButton stays true.
        /// </summary>
        void Update()
        {
            if (getButton && !frameDelay)
            {
                getButtonDown = true;
                frameDelay = true;
            }
            else if (frameDelay && getButtonDown)
            {
                getButtonDown = false;
            }
        }

        public bool GetButton()
        {
            return getButton;
        }

        public bool GetButtonDown()
        {
            return getButtonDown;
        }
    }
}
