/*
 * Persists across scenes and turns the time elapsed since PowerMgr's stored timestamp into stamina
 * points every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TimeMgr : MonoBehaviour
{
    private TimeSpan timeSpan;

    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

    }
    void Start()
    {
    
        // A missing flag reads as 0, so only the first run fills stamina and stamps the current
        // time.
        if (PlayerPrefs.GetInt("FirstValueGet") == 0)
        {
            PowerMgr.Main.mainVitality = PowerMgr.Main.mainVitalityMax;
            PowerMgr.Main.getVitalityTime = System.DateTime.Now.ToString("");
            PlayerPrefs.SetInt("FirstValueGet", 1);
            PlayerPrefs.Save();
        }
    }
    // Update is called once per frame
    void Update()
    {
        RestoreVitality();
    }

    void RestoreVitality()
    {
        // The timestamp is written with DateTime.ToString("") and parsed with Convert.ToDateTime,
        // both in the current culture.
        timeSpan = System.DateTime.Now - System.Convert.ToDateTime(PowerMgr.Main.getVitalityTime);

        if (timeSpan.TotalSeconds > PowerMgr.Main.mainVitalityRestoreSecond)
        {
            // With mainVitalityRestoreSecond 3 and 10.5 s elapsed, 3 points are added and the
            // stamp moves to now minus 1.5 s, so the leftover time carries over.
            PowerMgr.Main.AddVitalityByTime((int)timeSpan.TotalSeconds / (PowerMgr.Main.mainVitalityRestoreSecond));
            PowerMgr.Main.getVitalityTime = System.DateTime.Now.AddSeconds(-(timeSpan.TotalSeconds % PowerMgr.Main.mainVitalityRestoreSecond)).ToString("");
        }
        else
        {
            PowerMgr.Main.nextVitalityRestoreTime = timeSpan;
        }

    }
}
