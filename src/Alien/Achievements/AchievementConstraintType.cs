/*
 * Names the kinds of condition an achievement constraint can test.
 */
namespace Alien.Achievements
{
	public enum AchievementConstraintType
	{
		Stars,
		BeatWorld,
		Levels3Stars,
		Magneto
	}
}
