/// <summary>
/// Fixed amounts of the in-game currency.
/// </summary>
public static class Currency
{
	// Gold credited once per score screen for sharing the score.
	public const int ShareBonus = 500;
}
