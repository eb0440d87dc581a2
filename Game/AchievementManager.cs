using UnityEngine;

/// <summary>
/// Tells the main menu whether an achievement has been completed that the player has not yet
/// seen. Completion is the progress GameSocial.ReportAchievement stores (MD5Util, by id) reaching
/// 100; achievements count as seen once the achievements scene has been shown. Lives across scene
/// loads like the other managers.
/// </summary>
public class AchievementManager : MonoBehaviour
{
	private const string c_viewedSuffix = "_viewed";

	[SerializeField]
	private string m_achievementsScene = "Achievements Scene";

	[SerializeField]
	private string[] m_achievementIds =
	{
		"ach_1000_hoops", "ach_ton_up", "ach_perfect_25", "ach_hiscore_arcade", "ach_hiscore_survival",
		"ach_five_streak", "ach_ten_streak", "ach_three_pinter", "ach_training",
		"ach_rank_arcade", "ach_rank_survival", "ach_rank_shots",
		"ach_top_arcade", "ach_top_survival", "ach_top_shots"
	};

	private static AchievementManager m_instance = null;

	public static AchievementManager @get()
	{
		return m_instance;
	}

	private void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	private void Update()
	{
		if (Application.loadedLevelName == m_achievementsScene)
		{
			foreach (string id in m_achievementIds)
			{
				if (IsComplete(id) && !IsViewed(id))
				{
					PlayerPrefs.SetInt(id + c_viewedSuffix, 1);
				}
			}
		}
	}

	public bool anyToView()
	{
		foreach (string id in m_achievementIds)
		{
			if (IsComplete(id) && !IsViewed(id))
			{
				return true;
			}
		}
		return false;
	}

	private bool IsComplete(string id)
	{
		return MD5Util.GetFloat(id, 0.0f) >= 100.0f;
	}

	private bool IsViewed(string id)
	{
		return PlayerPrefs.GetInt(id + c_viewedSuffix, 0) == 1;
	}
}
