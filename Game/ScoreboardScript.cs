using UnityEngine;

/// <summary>
/// The HUD scoreboard: score, clock and shots of the running game, refreshed every frame. The
/// 25-shot and Marathon modes score hoops and show shots against their
/// target; the others show the points and the hoops scored.
/// </summary>
public class ScoreboardScript : MonoBehaviour
{
	[SerializeField]
	private TextMesh m_score = null;

	[SerializeField]
	private TextMesh m_time = null;

	[SerializeField]
	private TextMesh m_shots = null;

	public Game_Script GameScript { get; set; }

	private void Update()
	{
		if (GameScript == null)
		{
			return;
		}

		bool shotTarget = Settings.GameType == Settings.GameTypes.Traditional || Settings.GameType == Settings.GameTypes.Marathon;

		int score = shotTarget ? GameScript.getHoopsScored() : GameScript.getTotalScore();
		m_score.text = score.ToString("#,##0");

		// Arcade counts down and the other modes count up; below zero shows 0:00.
		int seconds = (int)Mathf.Max(0.0f, GameScript.getGameTime());
		m_time.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);

		if (shotTarget)
		{
			m_shots.text = string.Format("{0}/{1}", GameScript.getShotsTaken(), GameScript.getTargetShots());
		}
		else
		{
			m_shots.text = string.Format("{0}/{1}", GameScript.getHoopsScored(), GameScript.getShotsTaken());
		}
	}
}
