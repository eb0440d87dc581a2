/// <summary>
/// What a ball needs from the game mode that threw it: scoring and the game's own messages.
/// BaseGameScript implements it.
/// </summary>
public interface IGameScript
{
	void SendMessage(Hash message);

	void updateScore(bool bScore, BasketBall_Script ball);
}
