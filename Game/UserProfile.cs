/*
 * Keeps five profile slots in static storage and persists them in PlayerPrefs under keys built
 * from "profile" and the slot id. initialise builds and loads the slots only once, and Save writes
 * all three fields, then flushes.
 */
using UnityEngine;

public class UserProfile
{
    public static UserProfile[] profiles;
    public static UserProfile current;
    public static bool bInitialised = false;

    public int id;
    public string name = "free slot";
    public bool bAvailable = true;

    public UserProfile(int index)
    {
        id = index;
    }

    public static void initialise()
    {
        if (!bInitialised)
        {
            profiles = new UserProfile[5];
            for (int i = 0; i < profiles.Length; ++i)
            {
                UserProfile user = new UserProfile( i );
                profiles[i] = user;
                user.Load();
            }
            bInitialised = true;
        }
    }

    public void Load()
    {
        string key = "profile" + id.ToString();
        // A stored id replaces the slot index, and later keys are built from that stored id.
        id = PlayerPrefs.GetInt( key + "_id", id );
        name = PlayerPrefs.GetString( key + "_name", name );
        // Any nonzero stored value means available. A missing key keeps the current value.
        bAvailable = PlayerPrefs.GetInt( key + "_available", (bAvailable) ? 1 : 0 ) == 0 ? false : true;
    }

    public void Save()
    {
        string key = "profile" + id.ToString();
        PlayerPrefs.SetInt( key + "_id", id );
        PlayerPrefs.SetString( key + "_name", name );
        PlayerPrefs.SetInt( key + "_available", (bAvailable) ? 1 : 0);

        PlayerPrefs.Save();
    }
}
