/*
 * Kinds of player action that a mission matches against incoming events in IsHandling.
 */
namespace BH02.Mission
{
	public enum MissionActionType
	{
		Jump,
		UsePowerup,
		Upgrade,
		FinishLevel
	}
}
