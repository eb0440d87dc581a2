/*
 * Defines the game's message identifiers as static Hash values, each made once by Hash.MakeHash
 * from its name string when the class is first initialized, so every user shares the same values.
 */
using UnityEngine;

public class Messages
{
	public static Hash HitBall = Hash.MakeHash("HitBall");
	public static Hash Finished = Hash.MakeHash("Finished");
	public static Hash Reset = Hash.MakeHash("Reset");
	public static Hash BallThrown = Hash.MakeHash("BallThrown");
	public static Hash PlayAgain = Hash.MakeHash("PlayAgain");
	public static Hash StartThrow = Hash.MakeHash("StartThrow");
	public static Hash Activate = Hash.MakeHash("Activate");
	public static Hash DeActivate = Hash.MakeHash("DeActivate");
	public static Hash BinDiffused = Hash.MakeHash("BinDiffused");
	public static Hash BinExploded = Hash.MakeHash("BinExploded");
	public static Hash GameOver = Hash.MakeHash("GameOver");
}
