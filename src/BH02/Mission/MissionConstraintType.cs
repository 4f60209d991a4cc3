/*
 * Names the kinds of condition that a mission constraint can test.
 */
namespace BH02.Mission
{
	public enum MissionConstraintType
	{
		Height,
		Distance,
		LessDistance,
		Duration,
		Powerup,
		DistanceInterval,
		Region,
		Head,
		OutDistance,
		LessDistanceWithDuration,
		Friends,
		Upgradable,
		PotionCombination,
		World
	}
}
