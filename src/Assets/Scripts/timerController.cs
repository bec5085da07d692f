/*
 * Runs inspector-set UnityEvents after a delay in seconds from their start. Start sizes
 * lastEventTime to match events and starts timer 0. Update checks each started, unfrozen timer.
 * For a frozen timer it moves the start time forward every frame, so frozen time doesn't count.
 * The object survives scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class timerController : MonoBehaviour
{
    [Serializable]
    public struct timerEvent {
        public int delay;
        public bool repeat;
        public bool freeze;
        public bool started;
        public bool completed;
        public UnityEvent function;
    }

    public timerEvent[] events;
    private float[] lastEventTime;

    void Start () {
        DontDestroyOnLoad(gameObject);
        Array.Resize(ref lastEventTime, events.Length);
        eventStart(0);
    }

    public void eventStart(int timerID) {
        Debug.Log(string.Format("Timer[{0}]: Start(). Delay: {1}", timerID, events[timerID].delay));
        if (timerID >= lastEventTime.Length)
            return;
        events[timerID].started = true;
        lastEventTime[timerID] = Time.time;
    }
    public void eventFreeze(int timerID, bool freeze) {
        Debug.Log(string.Format("Timer[{0}]: {1}.", timerID, freeze ? "Freezed": "Unfreezed"));
        events[timerID].freeze = freeze;
    }
    /// <summary>
    /// Clearing started stops a one-shot timer; a repeating one restarts from now.
    /// </summary>
    public void eventReset(int timerID) {
        Debug.Log(string.Format("Timer[{0}]: Reset().", timerID));
        events[timerID].started = false;
        events[timerID].completed = false;
        if (events[timerID].repeat) {
            eventStart(timerID);
        }
    }

	void Update () {
        for (int i = 0; i < events.Length; i++) {
            if (events[i].started && !events[i].freeze) {
                if (events[i].completed && events[i].repeat) {
                    eventReset(i);
                }

                // Fires once delay has passed since lastEventTime: delay 3 started at 10s fires on
                // the first frame at or after 13s, then eventReset stops or restarts it.
                if(!events[i].completed && !events[i].repeat || events[i].repeat) {
                    if (Time.time - lastEventTime[i] >= events[i].delay) {
                        events[i].function.Invoke();
                        eventReset(i);
                    }
                }

                
            } else if (events[i].started) {
                lastEventTime[i] += Time.deltaTime;
            }
        }
	}
}
