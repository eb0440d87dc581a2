/*
 * Shows two consecutive entries from a list of stats in two StatValue slots. OnSpinComplete
 * advances both by one and wraps at the end of the text id list.
 */
using System;
using UnityEngine;

public class StatsSpinner : MonoBehaviour
{
	[SerializeField]
	private StatValue m_stat0;

	[SerializeField]
	private StatValue m_stat1;

	[SerializeField]
	private string[] m_textIds;

	private int m_index0;

	private int m_index1 = 1;

	private int Index
	{
		get
		{
			return this.m_index0;
		}
		set
		{
			// Example: with 4 ids and Index set to 4, slot 0 shows entry 0 and slot 1 shows entry
			// 1. Index 3 shows 3 and then 0.
			this.m_index0 = value % this.m_textIds.Length;
			this.m_index1 = (this.m_index0 + 1) % this.m_textIds.Length;
			this.UpdateStat(this.m_stat0, this.m_index0);
			this.UpdateStat(this.m_stat1, this.m_index1);
		}
	}

	private void Start()
	{
		this.Index = 0;
	}

	public void OnSpinComplete()
	{
		this.Index++;
	}

	private void UpdateStat(StatValue stat, int index)
	{
		// Only indices 0 to 3 load a value. Any other index just relabels the slot and keeps its
		// previous number and units.
		switch (index)
		{
		case 0:
			stat.Units = string.Empty;
			stat.Value = Settings.GamesPlayed;
			break;
		case 1:
			stat.Units = string.Empty;
			stat.Value = Settings.TotalShots;
			break;
		case 2:
			stat.Units = string.Empty;
			stat.Value = Settings.TotalHoops;
			break;
		case 3:
			stat.Units = "%";
			stat.Value = Settings.TotalShotSuccess;
			break;
		}
		stat.Label = this.m_textIds[index];
	}
}
