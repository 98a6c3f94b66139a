/*
 * Counts elapsed whole seconds in timeGame and writes them to a Text once a second from a
 * coroutine, as mm:ss below an hour and hh:mm:ss from then on. Enabling the component restarts the
 * count from zero, and StopTime freezes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeGamePlay : MonoBehaviour {

    public Text timeText;
    public int timeGame;
    private int h,p,s;

    void Awake()
    {
        timeGame = 0;
    }
    public void OnEnable()
    {
        timeGame = 0;
        StopAllCoroutines();
        StartCoroutine(UpdateTime());
    }

    public void StopTime()
    {
        StopAllCoroutines();
    }

    IEnumerator UpdateTime()
    {
        while (enabled)
        {
            h = timeGame / 60 / 60;
            // Minutes within the hour: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown
            // as 01:02:05.
            p = timeGame % 3600 / 60;
            s = timeGame % 60;
            if (h<1)
            {
                timeText.text = ChangeTime(p) + ":" + ChangeTime(s);
            }
            else
            {
                timeText.text = ChangeTime(h) + ":" + ChangeTime(p) + ":" + ChangeTime(s);
            }
            yield return new WaitForSeconds(1f);
            timeGame++;
        }
    }

    string ChangeTime(int i)
    {
        if (i<10)
        {
            return "0" + i.ToString();
        }
        return i.ToString();
    }
}
