/*
 * Decides whether the current local day is later than the last stored one, for sign-in, ad
 * watching, sharing and login. Each check loads its stored date string and counter from
 * PlayerPrefs once, on the first call while its field is null. After that it compares only in
 * memory, so a new date must be written to the field itself to be seen.
 */
using UnityEngine;

public class DateInfo {

    private static DateInfo instance;

    public static DateInfo Instance
    {
        get {
            if (instance == null) {
                instance = new DateInfo();
            }
            return instance;
        }
    }

    public bool CheckDateTime()
    {
        // With no stored key the date is year 1, so the first check on a fresh install returns
        // true.
        if(dateTime == null)
        {
            // ToString and TryParse both use the current culture; a string written under another
            // culture that does not parse counts as year 1, like a missing key.
            dateTime = PlayerPrefs.HasKey("DateTime") ? PlayerPrefs.GetString("DateTime") : new System.DateTime(1, 1, 1).ToString();
            signedCount = PlayerPrefs.HasKey("SignedCount") ? PlayerPrefs.GetInt("SignedCount") : 0;
        }

        System.DateTime dtoday = System.DateTime.Now;
        System.DateTime t1;
        System.DateTime.TryParse(dateTime, out t1);
        // Year, month and day are compared separately. A stored day 31 of month 3 against today's
        // day 1 of month 4 passes on the month, and the same calendar day gives false.
        if (dtoday.Year - t1.Year > 0 || dtoday.Month - t1.Month > 0 || dtoday.Day - t1.Day > 0)
        {
            return true;
        }

        return false;
    }
    public bool CheckLookAdDateTime()
    {
        if (lookAdDate == null)
        {
            lookAdDate = PlayerPrefs.HasKey("LookAdDate") ? PlayerPrefs.GetString("LookAdDate") : new System.DateTime(1, 1, 1).ToString();
            // Besides the date, the first call seeds ReliveData's counter from PlayerPrefs,
            // defaulting to 0.
            ReliveData.lookAdCount = PlayerPrefs.HasKey("LookAdCount") ? PlayerPrefs.GetInt("LookAdCount") : 0;
        }

        System.DateTime dtoday = System.DateTime.Now;
        System.DateTime t1;
        System.DateTime.TryParse(lookAdDate, out t1);
        if (dtoday.Year - t1.Year > 0 || dtoday.Month - t1.Month > 0 || dtoday.Day - t1.Day > 0)
        {
            return true;
        }
        return false;
    }


    public bool CheckShareGameDateTime()
    {
        if (shareGameDate == null)
        {
            shareGameDate = PlayerPrefs.HasKey("ShareGameDate") ? PlayerPrefs.GetString("ShareGameDate") : new System.DateTime(1, 1, 1).ToString();
            ReliveData.shareCount = PlayerPrefs.HasKey("ShareCount") ? PlayerPrefs.GetInt("ShareCount") : 0;
        }

        System.DateTime dtoday = System.DateTime.Now;
        System.DateTime t1;
        System.DateTime.TryParse(shareGameDate, out t1);
        if (dtoday.Year - t1.Year > 0 || dtoday.Month - t1.Month > 0 || dtoday.Day - t1.Day > 0)
        {
            return true;
        }

        return false;
    }

    public bool CheckLoginGameDateTime()
    {
        if (loginGameDate == null)
        {
            loginGameDate = PlayerPrefs.HasKey("LoginGameDate") ? PlayerPrefs.GetString("LoginGameDate") : new System.DateTime(1, 1, 1).ToString();
            ReliveData.isLoginDaily = PlayerPrefs.HasKey("Login") ? PlayerPrefs.GetInt("Login") : 0;
        }

            System.DateTime dtoday = System.DateTime.Now;
        System.DateTime t1;
        System.DateTime.TryParse(loginGameDate, out t1);
        if (dtoday.Year - t1.Year > 0 || dtoday.Month - t1.Month > 0 || dtoday.Day - t1.Day > 0)
        {
            return true;
        }

        return false;
    }

    //签到信息
    public string dateTime;
    public int signedCount;


    public string lookAdDate;
    public string shareGameDate;
    public string loginGameDate;
}
