/// <summary>
/// Power-ups a ball can carry. The values index Game_Script.m_ballPowerEffects and are read as
/// plain numbers by the tutorial rules, so they run from 0 without gaps and None stays first.
/// </summary>
public enum PowerUpType
{
	None = 0,
	Fire,
	Magic,
	Simplify,
	TimeExtend,
	ExtraLife,
	Slamdunk,
	Amnesty
}
