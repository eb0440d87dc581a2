/*
 * Fills a fixed set of HiScoreItemScript rows from one page of leaderboard data. Names,
 * highlighting and score decoding depend on whether the data is an Azure leaderboard or comes from
 * the social platform. All rows are first reset to placeholders. Then up to m_scoreItems.Length
 * scores, starting at offset, are written in order, and the bottom row may show the local player's
 * own rank and score instead.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class HiScoreTable : MonoBehaviour 
{
	public HiScoreItemScript tableTitle;
	public HiScoreItemScript[] m_scoreItems;
	
	public Material titleMaterial;
	public Material itemMaterial;
	public Material highlightMaterial;
	
	public PlaneMesh tableIcon;
	public GameObject progressIcon;
	
	/// <summary>
	/// Title, item and highlight materials, in that order, filled in Awake.
	/// </summary>
	private Material[] materials;
	
	void Awake()
	{
		materials = new Material[3];
		materials[0] = titleMaterial;
		materials[1] = itemMaterial;
		materials[2] = highlightMaterial;
		
		clearTable();

	}
	
	public HiScoreTableData TableData { get; set; }
	
	void Start()
	{
		Reset();
	}
	
	public void Reset()
	{
		clearTable();	
	}
	
	private void clearTable()
	{
		// Placeholder rows are numbered from 1 upward, so an empty table still shows positions.
		int rank = 1;
		
		foreach(HiScoreItemScript item in m_scoreItems)
		{
			item.Rank = rank;
			item.Name = ".......";
			item.Score = 0;
			rank++;
		}
	}

	public void setScores(HiScoreTableData data, int offset)
	{		
		Settings.GameTypes gameType = Settings.GameType;
		// Non-null only for an Azure.Leaderboard; it selects the naming and score-decoding
		// branches below.
		Azure.Leaderboard azLeaderboard = data.Leaderboard as Azure.Leaderboard;
		
		if(tableTitle != null)
		{
			tableTitle.setMaterial(titleMaterial);
		}
		
		clearTable();
		
		int itemIndex = 0;
		IUserProfile user = null;
		
		if(data.Leaderboard != null && data.Leaderboard.scores != null)
		{
			int rowCount = m_scoreItems.Length;
			IScore[] scores = data.Leaderboard.scores;
			
			// Stops at whichever runs out first, the rows or the scores after offset. For example,
			// 10 rows, offset 95 and 100 scores fill rows 0 to 4 and leave the rest as
			// placeholders.
			for(int i = 0; i < rowCount && i + offset < scores.Length; i++)
			{
			    IScore score = scores[i + offset];
				HiScoreItemScript item = m_scoreItems[itemIndex];
				
				long numScore = 0;
				string userID;
				// When the last score on the page ranks better than the local player (a smaller
				// rank number), the bottom row shows the local player's rank and score instead.
				if(i == (rowCount-1) && (data.LocalRank > score.rank))
				{
					// local score could fit in the bottom slot in this list
					item.Rank = data.LocalRank;
					
					if(azLeaderboard != null)
					{
						userID = AzurePlatform.Instance.localUser.id;
					}
					else
					{
						userID = GameSocial.Instance.User.id;
					}
					numScore = data.LocalScore;
				}
				else
				{
					item.Rank = score.rank;
					numScore = score.value;
					userID = score.userID;
				}
				
				if(azLeaderboard != null)
				{
					// we are using Azure
					Azure.Score azscore = score as Azure.Score;
					
					// Azure rows are matched to the local user by id; other rows use the name
					// stored on the Azure score.
					if(userID == AzurePlatform.Instance.localUser.id)
					{
						item.setMaterial(highlightMaterial);
						item.Name = AzurePlatform.Instance.localUser.userName;
					}
					else
					{
						item.setMaterial(itemMaterial);
						item.Name = azscore.name;
					}
				}
				else
				{
					// We must be using the social platform
					if(GameSocial.Instance != null && GameSocial.Instance.Users.TryGetValue(userID, out user))
					{
						item.Name = user.userName;
					}
					else
					{
						item.Name = "-";
					}
					
					// A row is highlighted when its id matches the signed-in user. Failing that,
					// it is highlighted when a looked-up user exists and the shown name equals
					// GameSocial.UserName.
					if(GameSocial.Instance.User != null && userID == GameSocial.Instance.User.id)
					{
						item.setMaterial(highlightMaterial);
					}
					else if(user != null && GameSocial.Instance.UserName == item.Name)
					{
						item.setMaterial(highlightMaterial);
					}
					else
					{			
						item.setMaterial(itemMaterial);
					}
				}
				
				// Traditional scores show a count out of Settings.shotsTraditional, padded to two
				// digits. Azure values hold the count in bits 24 to 31, social values in the
				// lowest 8 bits. For example, a social value of 7 with 20 shots shows 7/20.
				if(gameType == Settings.GameTypes.Traditional)
				{
					if(azLeaderboard != null)
					{
						item.ScoreFormatted = string.Format("{0}/{1:00}", (numScore >> 24) & 0xFF, Settings.shotsTraditional);
					}
					else
					{
						item.ScoreFormatted = string.Format("{0}/{1:00}", (numScore & 0xFF), Settings.shotsTraditional);
					}
				}
				else if(gameType == Settings.GameTypes.BinChallenge)
				{
					item.ScoreFormatted = numScore.ToString();
				}
				else if(gameType == Settings.GameTypes.Arcade || gameType == Settings.GameTypes.Survival)
				{
					// Adds group separators, e.g. 1234567 shows as 1,234,567. A game type not
					// listed here keeps the placeholder 0.
					item.ScoreFormatted = numScore.ToString("#,0");
				}

				itemIndex++;
				
				if(itemIndex >= m_scoreItems.Length)
				{
					break;
				}
			}
		}
	}
}
