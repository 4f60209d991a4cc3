/*
 * Kinds of user account; Guest is the only one defined.
 */
namespace DaldeVel.Manager {
    public enum DaldeVelUserType {
        Guest
    }
}
