/*
 * Holds a player's id, name, score and online flag. It also derives a first name, a Facebook
 * profile picture address from the id, and world and level from the score through
 * ConvertScoreToWorldLevel, which returns the world at index 0 and the level at index 1.
 */
using System;
using System.Linq;

public class DaldeVelAvatar {
    private string id;
    private string name;

    private string imagePath;
    private int score;
    private bool isOnline;

    public DaldeVelAvatar() {
        
    }

    #region Properties
    public string Id {
        get { return id; } 
        set { id = value; }
    }
    public string Name {
        get { return name; } 
        set { name = value; }
    }
    /// <summary>
    /// "Ann Lee" gives "Ann". A name without a space is returned whole, and null stays null.
    /// </summary>
    public string FirstName {
        get {
            if (name != null && Name.Contains(" ")) {
                return name.Split(' ')[0];
            } else {
                return name;
            }
        }
    }
    public string ImagePath {
        get {
            // Without an id there is no picture address, so this returns an empty string.
            if (string.IsNullOrEmpty(id)) {
                return string.Empty;
            }
            return string.Format("https://graph.facebook.com/{0}/picture", Id); 
        } 
    }
    public int Score {
        get { return score; }
        set { score = value; }
    }
    public int Level {
        get {
            int[] worldLevel = DaldeVelSagaSocialFacade.ConvertScoreToWorldLevel(score);
            return worldLevel[1];
        }
    }
    public int World {
        get {
            int[] worldLevel = DaldeVelSagaSocialFacade.ConvertScoreToWorldLevel(score);
            return worldLevel[0];
        }
    }
    public bool IsOnline {
        get { return isOnline; }
        set { isOnline = value; }
    }
    #endregion
}
