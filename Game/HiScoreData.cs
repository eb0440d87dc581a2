/*
 * Holds one score record (a name, four scores and a data value) and exchanges scores with an HTTP
 * hiscore service through form posts. postScore sends a record without waiting. getScoresWWW
 * builds a paged query for the caller to wait on. getRanking is a coroutine that waits for its
 * reply and passes the parsed scores and a rank to a callback. parseScores turns the service's &
 * separated key=value replies into records and static totals, and Load and Save keep one record in
 * PlayerPrefs under keys prefixed by an id.
 */
using System;
using System.Collections;
using UnityEngine;

public class HiScoreData
{
    /// <summary>
    /// Set by parseScores from the latest reply and shared by all callers.
    /// </summary>
    public static int totalScores;

    public static int firstScore;

    public HiScoreData()
    {
    }

    public HiScoreData(string _name, int score)
    {
        name = _name;
        score0 = score;
    }

    private static string server_url = "http://hiscores.example/HiScores.aspx";

    /// <summary>
    /// Starts at -1 and keeps its last value when a reply has no profile_index. getRanking reports
    /// this value as the rank.
    /// </summary>
    public static int profileScore = -1;

    public string name = "Player";

    public int score0 = 100000;

    public int score1;

    public int score2;

    public int score3;

    public int data;

    public void postScore(string gameId, string levelId)
    {
        WWWForm form = new WWWForm();
        string deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        // Records whose name is empty or equals the placeholder text, compared case-insensitively,
        // are not sent.
        if (name == string.Empty || name.Equals("enter name", StringComparison.CurrentCultureIgnoreCase))
        {
            return;
        }
        form.AddField("cmd", "post");
        form.AddField("game", gameId);
        form.AddField("level", levelId);
        form.AddField("name", name);
        form.AddField("device", deviceUniqueIdentifier);
        form.AddField("score0", score0);
        form.AddField("score1", score1);
        form.AddField("score2", score2);
        form.AddField("score3", score3);
        form.AddField("data", data);
        // Only the name and score0 feed the hash. For name A and score 500, the input is A500
        // followed by the constant suffix.
        string hashSource = name + score0.ToString() + "SCORE_HASH_SALT";
        form.AddField("hash", MD5Util.encrypt(hashSource));
        // Constructing the WWW starts the request, and the method returns without waiting for it.
        WWW www = new WWW(server_url, form);
    }

    public static IEnumerator getRanking(string game, string level, int count, bool todays, RankingScoreHandler callback)
    {
        WWWForm form = new WWWForm();
        HiScoreData[] scores = null;
        int rank = -1;
        form.AddField("cmd", "ranking");
        form.AddField("game", game);
        form.AddField("level", level);
        form.AddField("count", count.ToString());
        form.AddField("todays", todays ? "true" : "false");
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);
        WWW www = new WWW(server_url, form.data);
        if (www != null)
        {
            // Suspends the coroutine until the reply arrives, so this must run under
            // StartCoroutine. On a request error, scores stays null and the callback still runs.
            yield return www;
            scores = parseScores(www);
            rank = profileScore;
        }
        if (callback != null)
        {
            callback(scores, rank);
        }
    }

    public static WWW getScoresWWW(string game, string level, int from_index, int count, string profile, string device, bool todays)
    {
        WWWForm form = new WWWForm();
        // A from of 10 with count 5 asks for 10 to 15. A negative from sends to as -1.
        int to_index = (from_index >= 0) ? (from_index + count) : (-1);
        form.AddField("cmd", "get");
        form.AddField("game", game);
        form.AddField("level", level);
        form.AddField("from", from_index.ToString());
        form.AddField("to", to_index.ToString());
        form.AddField("todays", todays ? "true" : "false");
        if (profile != null)
        {
            form.AddField("profile", profile);
        }
        if (device != null)
        {
            form.AddField("device", device);
        }
        return new WWW(server_url, form.data);
    }

    public static HiScoreData[] parseScores(WWW www)
    {
        if (www.error == null)
        {
            return parseScores(www.text);
        }
        return null;
    }

    public static HiScoreData[] parseScores(string text)
    {
        // A reply must give scores=N before any name, and at most N names, because each name fills
        // the next array slot. Every key also needs a non-empty value, because empty parts are
        // dropped from each pair.
        string[] entries = text.Split(new char[1]
        {
            '&'
        }, StringSplitOptions.RemoveEmptyEntries);
        HiScoreData[] scores = null;
        HiScoreData current = null;
        int index = 0;
        foreach (string entry in entries)
        {
            string[] pair = entry.Split(new char[1]
            {
                '='
            }, StringSplitOptions.RemoveEmptyEntries);
            // Keys are tested independently and unknown ones are ignored. Score and data keys
            // apply to the most recent name, and their values must be integers for
            // Convert.ToInt32.
            if (pair[0] == "total")
            {
                totalScores = Convert.ToInt32(pair[1]);
            }
            if (pair[0] == "first")
            {
                firstScore = Convert.ToInt32(pair[1]);
            }
            if (pair[0] == "profile_index")
            {
                profileScore = Convert.ToInt32(pair[1]);
            }
            if (pair[0] == "scores")
            {
                int scoreCount = Convert.ToInt32(pair[1]);
                scores = new HiScoreData[scoreCount];
            }
            if (pair[0] == "name")
            {
                current = new HiScoreData();
                current.name = pair[1];
                scores[index++] = current;
            }
            if (pair[0] == "score0" && current != null)
            {
                current.score0 = Convert.ToInt32(pair[1]);
            }
            if (pair[0] == "score1" && current != null)
            {
                current.score1 = Convert.ToInt32(pair[1]);
            }
            if (pair[0] == "score2" && current != null)
            {
                current.score2 = Convert.ToInt32(pair[1]);
            }
            else if (pair[0] == "score3" && current != null)
            {
                current.score3 = Convert.ToInt32(pair[1]);
            }
            if (pair[0] == "data" && current != null)
            {
                current.data = Convert.ToInt32(pair[1]);
            }
        }
        return scores;
    }

    public virtual void Load(string id)
    {
        // A missing key keeps the field's current value. With id best, the first score's key is
        // best_score0.
        name = PlayerPrefs.GetString(id + "_name", name);
        score0 = PlayerPrefs.GetInt(id + "_score0", score0);
        score1 = PlayerPrefs.GetInt(id + "_score1", score1);
        score2 = PlayerPrefs.GetInt(id + "_score2", score2);
        score3 = PlayerPrefs.GetInt(id + "_score3", score3);
        data = PlayerPrefs.GetInt(id + "_data", data);
    }

    public virtual void Save(string id)
    {
        PlayerPrefs.SetString(id + "_name", name);
        PlayerPrefs.SetInt(id + "_score0", score0);
        PlayerPrefs.SetInt(id + "_score1", score1);
        PlayerPrefs.SetInt(id + "_score2", score2);
        PlayerPrefs.SetInt(id + "_score3", score3);
        PlayerPrefs.SetInt(id + "_data", data);
    }

    public delegate void RankingScoreHandler(HiScoreData[] scores, int rank);
}
