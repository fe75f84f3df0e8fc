/*
 * Public hooks that broadcast the slideMiddle and slideStart messages or deactivate the panel
 * object.
 */
using UnityEngine;

public class SlidePanelMiddle : MonoBehaviour {
    public void Middle() {
        Messenger.Broadcast("slideMiddle");
    }

    public void End() {
        gameObject.SetActive(false);
    }

    public void EndMessage() {
    }

    public void ResetTimeScale() {
        Messenger.Broadcast("slideStart");
    }
}
