/*
 * Holds the stamina count in a lazily created singleton, mirrored into PlayerPrefs along with the
 * time of the last restore. Setting mainVitality stores and saves it at once. TimeMgr adds points
 * through AddVitalityByTime, which caps the count at mainVitalityMax.
 */
using UnityEngine;
using System;

public class PowerMgr
{
    private static PowerMgr main;
    public static PowerMgr Main { get { if (main == null) { main = new PowerMgr(); } return main; } }

    //主体力值
    private int main_vitality = 3;
    public int mainVitalityMax = 3;
    public int mainVitalityRestoreSecond = 3;
    public int mainVitality
    {
        get
        {
            // The value 3 doubles as "not loaded", so whenever the cached count is 3 the getter
            // re-reads "mainVitality" (default 3).
            if (main_vitality == 3)
            {//从本地取
                main_vitality = PlayerPrefs.GetInt("mainVitality", 3);            
            }
            return main_vitality;
        }
        set
        {
            main_vitality = value;
            PlayerPrefs.SetInt("mainVitality", main_vitality);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Time elapsed since the last restore; TimeMgr sets it while no point is due, and TimeCouting
    /// reads it.
    /// </summary>
    public TimeSpan nextVitalityRestoreTime;
    //获取体力时间
    private string get_vitality_time = "";
    public string getVitalityTime
    {
        get
        {
            // The empty string marks "not loaded", so the stored value is read on first access.
            if (get_vitality_time == "")
            {
                get_vitality_time = PlayerPrefs.GetString("GetVitalityTime");
            }
            return get_vitality_time;
        }
        set
        {
            get_vitality_time = value;
            // Unlike the mainVitality setter, this one does not call PlayerPrefs.Save.
            PlayerPrefs.SetString("GetVitalityTime", get_vitality_time);
        }
    }
    public void AddVitalityByTime(int number)
    {
        // Capped: with a max of 3, a count of 2 plus 5 becomes 3, not 7.
        if (mainVitality + number > mainVitalityMax)
        {
            mainVitality = mainVitalityMax;
        }
        else
        {
            mainVitality += number;
        }
    }
}
