/*
 * Holds one game's counters and derives a hit percentage and a reported score, whose formula
 * depends on Settings.GameType.
 */
using UnityEngine;

public class GameStatistics {
	public bool LastShotScored { get; set; }
	
	public int ArcadeScore;
	
	public float TimeTaken;
	public int ShotsTaken;
	public int HoopsScored;
	public int Misses;
	public int LostBalls;
	public string Name = "Sam";
	public int[] DistanceScored = new int[5];
	public int Slamdunks;
	public int PerfectHoops;
	public int Rebounds;
	
	public Settings.SkillLevels SkillLevel;
	
	
	public int Percentage {
		get {
			if (ShotsTaken == 0) {
				return 0;
			}
			// Multiplying as float before dividing keeps the fraction, so 3 hoops from 7 shots
			// gives 42.86, truncated to 42.
			return (int) (HoopsScored * 100f / ShotsTaken);
		}
	}
	
	
	/// <summary>
	/// Leaves Name, SkillLevel and LastShotScored unchanged.
	/// </summary>
	public void Reset () {
		ArcadeScore = 0;
		ShotsTaken = 0;
		Misses = 0;
		LostBalls = 0;
		HoopsScored = 0;
		TimeTaken = 0;
		DistanceScored = new int[5];
		Slamdunks = 0;
		PerfectHoops = 0;
		Rebounds = 0;
	}

	public int ReportToScore {
		get {
			if (Settings.GameType == Settings.GameTypes.Traditional) {
				return HoopsScored;
			} else {
				return ArcadeScore;
			}
		}
	}
	
	public int AzureScore {
		get {
			if (Settings.GameType == Settings.GameTypes.Traditional) {
				int milliTimer = (int) (TimeTaken * 1000f);
				// Hoops go in the bits above the low 24 and remaining time goes below them, so
				// more hoops rank first, then less time; 2 hoops in 1.5 s gives (2<<24)+16775715.
				return (HoopsScored << 24) + (0xFFFFFF - milliTimer);
			} else {
				return ArcadeScore;
			}
		}
	}
}
