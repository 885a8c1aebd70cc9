/*
 * A timed free-coin reward with seven tiers. Tier n waits ListTimeCounter[n] seconds and pays
 * ListFreeCoint[n] coins. The tier and the seconds already counted are kept in PlayerPrefs, so a
 * restart resumes the countdown. GetFreeCoin pays only after the countdown has reached zero; it
 * then advances the tier, wrapping 7 back to 1, and restarts the count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FreeCointOfflineController : MonoBehaviour
{
    /// <summary>
    /// Both tables share the keys 1 to 7. For example, tier 3 waits 1800 s and pays 400 coins.
    /// </summary>
    Dictionary<int, int> ListFreeCoint = new Dictionary<int, int>(){
        {1,100},
        {2,200},
        {3,400},
        {4,700},
        {5,1000},
        {6,1400},
        {7,2000},
    };

    Dictionary<int, int> ListTimeCounter = new Dictionary<int, int>(){
        {1,300},
        {2,600},
        {3,1800},
        {4,3600},
        {5,7200},
        {6,10800},
        {7,18000}
    };

    [SerializeField]
    Text lblTime;

    [SerializeField]
    PlayOffline playOffline;

    int timedivision;

    bool isCounting = false;

    int _counterTime = 0;

    int _timeOnline = 0;

    void Start()
    {
        if (PlayerPrefs.HasKey("TimeOnlineDivision"))
        {
            timedivision = PlayerPrefs.GetInt("TimeOnlineDivision");
        }
        else
        {
            timedivision = 1;
            PlayerPrefs.SetInt("TimeOnlineDivision", timedivision);
        }
        if (PlayerPrefs.HasKey("TimeOnline"))
        {
            _timeOnline = PlayerPrefs.GetInt("TimeOnline");
        }
        else
        {
            _timeOnline = 0;
            PlayerPrefs.SetInt("TimeOnline", _timeOnline);
        }
        // Resumes with the wait left in the tier. For example, tier 2 with 150 s saved gives 450
        // s. A saved time beyond the wait gives a non-positive value, so the label goes straight
        // to red 00:00.
        CounterToGameStart(ListTimeCounter[timedivision] - _timeOnline);

    }
    public void CounterToGameStart(int time)
    {
        this._counterTime = time;
        this.lblTime.text = MPHelper.formatTime(_counterTime);
        // While a countdown is running, only the counter value and label are replaced; the running
        // coroutine continues with the new value.
        if (isCounting)
        {
            return;
        }
        StartCoroutine(counterTime());
    }

    IEnumerator counterTime()
    {
        isCounting = true;
        while (_counterTime > 0)
        {
            yield return new WaitForSeconds(1);
            _counterTime--;
            _timeOnline++;
            // Elapsed time is saved every second, so at most about one second is lost on exit.
            PlayerPrefs.SetInt("TimeOnline", _timeOnline);
            if (_counterTime >= 0)
            {
                lblTime.text = MPHelper.formatTime(_counterTime);
            }

        }
        lblTime.color = Color.red;
        this.lblTime.text = "00:00";
        isCounting = false;
    }

    void OnDisable()
    {
        // Deactivating the object stops its coroutines. Clearing the flag lets the next
        // CounterToGameStart start a new countdown.
        isCounting = false;
    }
    public void GetFreeCoin()
    {
        if (_counterTime > 0)
        {
            return;
        }
        int freecoint = ListFreeCoint[timedivision];
        // Tiers cycle 1 to 7 and then back to 1.
        timedivision++;
        if (timedivision > 7)
        {
            timedivision = 1;
        }

        PlayerPrefs.SetInt("TimeOnlineDivision", timedivision);
        CounterToGameStart(ListTimeCounter[timedivision]);
        lblTime.color = Color.white;

        _timeOnline = 0;
        PlayerPrefs.SetInt("TimeOnline", _timeOnline);
        playOffline.GetFreecointimeOnline(freecoint);

    }
}
