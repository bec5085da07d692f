/*
 * Reads the current time from a web server's HTTP date header and uses it to decide which of three
 * daily events are active. It flags active events on gameController and stamps the time into
 * PlayerPrefs. Each index in timeEventsList pairs with the PlayerPrefs keys ending in that index
 * and with one gameController flag. With no date header the coroutine stops and nothing changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class timeController : MonoBehaviour
{
    [Serializable]
    public struct timeEvents {
        public DateTime minTime;
        public DateTime maxTime;
        public bool isDaily;
        public bool isCompleted;

        public timeEvents(DateTime minTime, DateTime maxTime, bool isDaily, bool isCompleted) {
            this.minTime = minTime;
            this.maxTime = maxTime;
            this.isDaily = isDaily;
            this.isCompleted = isCompleted;
        }
    }

    gameController GC;
    /// <summary>
    /// Each default window covers the whole day, hours 0 to 23; only the hours of minTime and
    /// maxTime are read.
    /// </summary>
    public timeEvents[] timeEventsList = new timeEvents[] {
        new timeEvents(new DateTime(1980, 1, 1, 0, 0, 0), new DateTime(1980, 1, 1, 23, 59, 59), true, true),
        new timeEvents(new DateTime(1980, 1, 1, 0, 0, 0), new DateTime(1980, 1, 1, 23, 59, 59), true, true),
        new timeEvents(new DateTime(1980, 1, 1, 0, 0, 0), new DateTime(1980, 1, 1, 23, 59, 59), true, true),
    };

    /// <summary>
    /// Holds DateTime's default until GetInternetTime parses the server date.
    /// </summary>
    DateTime currentTime = new DateTime();

    void Start () {
        GC = FindObjectOfType<gameController>();
        StartCoroutine("GetInternetTime");
    }
    /// <summary>
    /// With isClosed 1 and a stored stamp on the same calendar date as currentTime, the event stays
    /// off for that day. Otherwise the event is active if the current hour lies in the window, both
    /// ends included: with 8..17, hours 8 through 17 pass.
    /// </summary>
    public bool isEventTime(timeEvents timeEvent, string lastTimeStamp, int isClosed) {
        if(isClosed == 1 && lastTimeStamp.Length > 0) {
            DateTime lastLogin = DateTime.Parse(lastTimeStamp);
            if(lastLogin.Day == currentTime.Day && lastLogin.Month == currentTime.Month && lastLogin.Year == currentTime.Year) {
                return false;
            }
        }
        if (currentTime.Hour >= timeEvent.minTime.Hour && currentTime.Hour <= timeEvent.maxTime.Hour) {
            return true;
        }
        return false;
    }

    public IEnumerator GetInternetTime() {
        UnityWebRequest request = UnityWebRequest.Get("http://www.microsoft.com");
        yield return request.Send();
        var netTime = request.GetResponseHeader("date");
        request.Dispose();
        if (netTime == null) yield break;
        string[] lastTimeStamp = new string[3];
        int[] loginDays = new int[3];
        int[] isClosed = new int[3];

        lastTimeStamp[0] = PlayerPrefs.GetString("lastTimeStamp_0", string.Empty);
        lastTimeStamp[1] = PlayerPrefs.GetString("lastTimeStamp_1", string.Empty);
        lastTimeStamp[2] = PlayerPrefs.GetString("lastTimeStamp_2", string.Empty);

        loginDays[0] = PlayerPrefs.GetInt("loginDays_0", 1);
        loginDays[1] = PlayerPrefs.GetInt("loginDays_1", 1);
        loginDays[2] = PlayerPrefs.GetInt("loginDays_2", 1);

        isClosed[0] = PlayerPrefs.GetInt("isClosed_0", 0);
        isClosed[1] = PlayerPrefs.GetInt("isClosed_1", 0);
        isClosed[2] = PlayerPrefs.GetInt("isClosed_2", 0);

        // Everything below uses this server time, not the device clock.
        currentTime = DateTime.Parse(netTime);
        for(int i = 0; i < timeEventsList.Length; i++) {
            if(isEventTime(timeEventsList[i], lastTimeStamp[i], isClosed[i])) {
                if (GC != null) {
                    if(i == 0) {
                        GC.isDailyRewardShowed = true;
                    } else if(i == 1) {
                        GC.isDailyCureEventCompleted = true;
                    } else if(i == 2) {
                        GC.isDailyPonyEventCompleted = true;
                    }
                }
                
                // Stores the raw header text, which isEventTime later parses to compare dates;
                // loginDays is written back unchanged.
                lastTimeStamp[i] = netTime;
                PlayerPrefs.SetString(string.Format("lastTimeStamp_{0}", i), lastTimeStamp[i]);
                PlayerPrefs.SetInt(string.Format("loginDays_{0}", i), loginDays[i]);
                PlayerPrefs.Save();
            }
        }
    }
}
