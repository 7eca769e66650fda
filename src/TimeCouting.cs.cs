/*
 * Each frame shows the stamina count from PowerMgr, plus either a countdown to the next point or a
 * "full" label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TimeCouting : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.Find("powerNumText").GetComponent<Text>().text = PowerMgr.Main.mainVitality.ToString();
        if (PowerMgr.Main.mainVitality < PowerMgr.Main.mainVitalityMax)
        {
            transform.Find("powerTimeText").gameObject.SetActive(true);
            // Shows ten minutes minus the elapsed time, so 3:20 elapsed displays "06:40"; the ten
            // minutes is fixed here, apart from mainVitalityRestoreSecond.
            transform.Find("powerTimeText").GetComponent<Text>().text = string.Format("{0:mm\\:ss}", new TimeSpan(0, 10, 0).Subtract(PowerMgr.Main.nextVitalityRestoreTime));
            transform.Find("powerMaxText").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("powerTimeText").gameObject.SetActive(false);
            transform.Find("powerMaxText").gameObject.SetActive(true);
            transform.Find("powerMaxText").GetComponent<Text>().text = "已满";
        }
    }
}
