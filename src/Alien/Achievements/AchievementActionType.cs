/*
 * Kinds of action an achievement can count: finishing a level or collecting coins.
 */
namespace Alien.Achievements
{
	public enum AchievementActionType
	{
		FinishLevel,
		CollectCoins
	}
}
