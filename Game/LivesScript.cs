using UnityEngine;

/// <summary>
/// The lives (balls) left in a round, shown by one LifeScript icon per life. Icons past the last
/// life are hidden; a lost life plays its icon's death animation, a new one its award animation.
/// Amnesty counts the shots that may still be missed without losing a life.
/// </summary>
public class LivesScript : MonoBehaviour
{
	[SerializeField]
	private LifeScript[] m_lives = null;

	private int m_numLives;

	public static LivesScript Instance { get; private set; }

	public int NumLives { get { return m_numLives; } }

	public int Amnesty { get; set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Starts a round with the given lives and no amnesty.
	/// </summary>
	public void Reset(int numLives)
	{
		m_numLives = (numLives > 0) ? numLives : 0;
		Amnesty = 0;

		for (int i = 0; i < m_lives.Length; ++i)
		{
			m_lives[i].gameObject.SetActive(i < m_numLives);
		}
	}

	public void Dec(int count)
	{
		for (int i = 0; i < count && m_numLives > 0; ++i)
		{
			m_numLives--;
			LifeScript life = GetLife(m_numLives);
			if (life != null)
			{
				life.Remove();
			}
		}
	}

	public void AwardLife()
	{
		LifeScript life = GetLife(m_numLives);
		m_numLives++;
		if (life != null)
		{
			life.Award();
		}
	}

	private LifeScript GetLife(int index)
	{
		if (index < m_lives.Length)
		{
			return m_lives[index];
		}
		return null;
	}
}
