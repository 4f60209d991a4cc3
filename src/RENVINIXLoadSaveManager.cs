/*
 * Reads the owned counts of the bomb and potion consumables, which are saved as upgrade levels
 * under their persist ids.
 */
using DaldeVel.Manager;

public static class RENVINIXLoadSaveManager {

    public static int GetConsumableBombAmount() {
        return DaldeVelLoadSaveManager.Singleton.GetCurrentUpgradeLevel("powerup.consumable.bomb");
    }

    public static int GetConsumablePotionAmount() {
        return DaldeVelLoadSaveManager.Singleton.GetCurrentUpgradeLevel("powerup.consumable.potion");
    }
}
