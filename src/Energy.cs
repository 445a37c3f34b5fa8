/*
 * Keeps an energy count between 0 and maxEnergy in PlayerPrefs and refills it from time spent
 * away. Start adds the ticks elapsed since the last recorded launch to a stored time bank, turns
 * whole restore periods into energy, and keeps the remainder for the next launch. After Start,
 * changes go through ChangeEnergy, which clamps, saves and refreshes the label. The first instance
 * survives scene loads and is reached through Instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Energy : MonoBehaviour
{
    public Text label;

    public int restoreInMinutes = 30;
    public int maxEnergy = 30;
    private int _count;

    public static Energy Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad (this);
        }
        else
        {
            // Only this component is removed, not its GameObject, so Instance keeps pointing at
            // the first copy.
            Destroy(this);
        }
    }

    public int startEnergy
    {
        get { return PlayerPrefs.GetInt("energy", maxEnergy); }
    }

    public int count
    {
        get { return _count; }
        private set
        {
            // Clamping means 29 + 5 stores 30 and 0 - 1 stores 0, and the clamped value is written
            // at once.
            _count = Mathf.Clamp (value,0,maxEnergy);
            PlayerPrefs.SetInt("energy",_count);
            PlayerPrefs.Save();
        }
    }

    static long TimeStock
    {
        get { return long.Parse(PlayerPrefs.GetString("timeStock", "0")); }
        set
        {
            PlayerPrefs.SetString("timeStock", value.ToString());
            
        }
    }

    static long LastTimeLaunched
    {
        get { return long.Parse(PlayerPrefs.GetString("lastTimeLaunch", "0")); }
        set
        {
            PlayerPrefs.SetString("lastTimeLaunch", value.ToString());
            PlayerPrefs.Save();
        }
    }

    static long NowTimeLaunched
    {
        get { return DateTime.Now.Ticks; }
    }


    void Start()
    {
        _count = startEnergy;
        var dif = NowTimeLaunched - LastTimeLaunched;
        TimeStock += dif;
        // This setter calls PlayerPrefs.Save, which also persists the TimeStock value just
        // written; TimeStock's own setter does not save.
        LastTimeLaunched = DateTime.Now.Ticks;

        var stock = new TimeSpan(TimeStock);
        if (restoreInMinutes > 0)
        {
            // The cast applies to TotalMinutes before the integer division, so 95 banked minutes
            // with a 30-minute period restore 3 energy.
            int restored = (int)stock.TotalMinutes/restoreInMinutes;
            if (restored > 0)
            {
                ChangeEnergy(restored);
                var restorePeriod = new TimeSpan(restoreInMinutes/60, restoreInMinutes%60, 0);
                // Only the part of the bank below one period is kept, so 5 minutes carry over in
                // the 95-minute case; a 90-minute setting becomes a period of 1 h 30 min.
                TimeStock %= restorePeriod.Ticks;
            }

        }
        
        label.text = count + " / " + maxEnergy;
    }

    void Update()
    {
        // GetKey is true on every frame the key is held, so energy changes by one per frame.
        if (Input.GetKey(KeyCode.W))
        {
            ChangeEnergy(1);
        }
        if (Input.GetKey(KeyCode.S))
        {
            ChangeEnergy(-1);
        }
    }

    public void ChangeEnergy(int amount)
    {
        count+=amount;
        label.text = count + " / " + maxEnergy;
    }

}
