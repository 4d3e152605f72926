/*
 * Once on Awake, scales the EventSystem drag threshold by screen height over 1920 and truncates to
 * int; for example, 10 at height 960 becomes 5.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdHelper : MonoBehaviour {
    private EventSystem eventSystem;
	void Awake () {
        eventSystem = GetComponent<EventSystem>();
        eventSystem.pixelDragThreshold = (int)(eventSystem.pixelDragThreshold * (Screen.height / 1920f));
	}
}
