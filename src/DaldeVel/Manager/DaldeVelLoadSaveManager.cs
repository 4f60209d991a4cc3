/*
 * Keeps the game's saved state in Unity PlayerPrefs as strings, plus an in-memory dictionary for
 * per-session values such as the current world and level. Persistent reads and writes go through
 * ProfilizeKey, which by default prefixes the key with the active profile name, so each profile in
 * the comma-joined profile list gets its own gold, stars, unlocks and the like. The lazily built
 * Singleton first settles the active profile and then fills missing keys from the "default"
 * constants table. The progress helpers combine stored stars and unlock flags with the level
 * layout from the "levels" constants to unlock levels and worlds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace DaldeVel.Manager
{
    public class DaldeVelLoadSaveManager
    {
        /// <summary>
        /// Set once by the Singleton getter and never reset in this class.
        /// </summary>
        private static DaldeVelLoadSaveManager singleton;

        /// <summary>
        /// Exposed through CurrentData and consulted by DeleteElement; nothing in this class
        /// assigns it, so it holds whatever a caller sets.
        /// </summary>
        private Hashtable currentData;

        /// <summary>
        /// Per-session values such as the current world, current level and store hand-off data.
        /// They are never written to PlayerPrefs and are gone when the instance is.
        /// </summary>
        private Dictionary<String, System.Object> tempData;

        /// <summary>
        /// Assigned by ProfileSystemInit when the stored active user is still listed; key prefixing
        /// reads the stored name through ProfileGetCurrentActiveUser, not this field.
        /// </summary>
        private string profileCurrentUserName;

        public DaldeVelLoadSaveManager()
        {
            this.tempData = new Dictionary<String, System.Object>();

            this.ProfileSystemInit();
        }

        #region Properties

        public static DaldeVelLoadSaveManager Singleton
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new DaldeVelLoadSaveManager();
                    // Defaults are merged once, when the shared instance is built. The constructor
                    // has already settled the active profile, so the defaults land under that
                    // profile's prefix.
                    singleton.LoadDefault();
                }

                return singleton;
            }
        }

        public Hashtable CurrentData
        {
            get
            {
                return this.currentData;
            }

            set
            {
                this.currentData = value;
            }
        }

        #endregion

        /// <summary>
        /// Runs only when the garbage collector reclaims an instance; the static singleton field
        /// keeps the shared instance reachable, so for it this does not run while the program runs.
        /// </summary>
        ~DaldeVelLoadSaveManager()
        {
            tempData.Clear();
            tempData = null;
        }

        /// <summary>
        /// Copies each entry of the "default" constants table into profile-prefixed storage as its
        /// ToString text, but only for keys the active profile lacks, so saved values survive and
        /// only gaps are filled. Example: with default gold 100 and active profile p1 without
        /// p1.gold, p1.gold becomes "100"; if it already holds "40", it stays "40".
        /// </summary>
        public void LoadDefault()
        {
            if (!DaldeVelConstantsManager.Singleton.Contains("default"))
            {
                return;
            }

            Hashtable tdata = DaldeVelConstantsManager.Singleton.GetElement<Hashtable>("default");
            
            foreach (string key in tdata.Keys)
            {
                if (!this.Contains(key, true))
                {
                    this.SetElement(key, tdata[key].ToString(), true);
                }
            }
        }

        #region Profile Manager

        /// <summary>
        /// Init profile system.
        /// </summary>
        private void ProfileSystemInit()
        {
            // Create my profile.
            if (ProfileGetAllUserNames().Length == 0)
            {
                SetElement<string>("profile.activeUserProfiles", null, false);
            }

            // Check the active user
            string activeUserName = null;
            // The active-user key is read unprefixed. A name no longer in the list is ignored by
            // the IndexOf check below.
            if (Contains("profile.activeUser", false))
            {
                activeUserName = GetElement<string>("profile.activeUser", false);
            }

            // If no active user, set first user as active user
            string[] allUsers = ProfileGetAllUserNames();
            // A stored user that is still listed is kept; otherwise the first listed user becomes
            // active. With no users listed, the active user stays unset, so prefixed keys start
            // with a bare ".".
            if (activeUserName != null && Array.IndexOf(allUsers, activeUserName) != -1)
            {
                // current user is  exist
                profileCurrentUserName = activeUserName;
            }
            else if (allUsers.Length > 0 && allUsers[0] != null)
            {
                // User name not found. So set the current user name to first user from all users
                ProfileSetCurrentUserName(allUsers[0]);
            }
        }

        /// <summary>
        /// Splits the comma-joined profile list into names. A missing key is treated as an empty
        /// string, which splits into one empty entry, so the result is then an empty array.
        /// </summary>
        public string[] ProfileGetAllUserNames()
        {
            string[] allUsers = null;
            
            // Save all users in register
            string tdata = string.Empty;
            if (this.Contains("profile.activeUserProfiles", false))
            {
                tdata = GetElement<string>("profile.activeUserProfiles", false);
            }

            // Add user name in array.
            allUsers = tdata.Split(',');
            //Remove all '' elements
            List<string> users = new List<string>(allUsers);
            // List.Remove drops only the first empty entry: "" gives [] and "a,b" gives [a, b].
            users.Remove(string.Empty);

            // Return all users.
            return users.ToArray();
        }

        /// <summary>
        /// Set the current user name.
        /// </summary>
        /// <param name="userName">User name.</param>
        public void ProfileSetCurrentUserName(string userName)
        {
            // Writes straight to PlayerPrefs without ProfilizeKey, so every profile shares this
            // key. The name is not checked against the list here, but ProfileGetCurrentActiveUser
            // ignores names that are not in it.
            string keyToUse = "profile.activeUser";
            PlayerPrefs.SetString(keyToUse, userName);
        }        

        /// <summary>
        /// Create a user
        /// </summary>
        /// <param name="userName">User name.</param>
        public void ProfileCreateUser(string userName)
        {
            // Names are trimmed and stripped of commas because the list is stored comma-joined,
            // and a comma would split one name into two on the next read. Example: " p1," becomes
            // "p1".
            userName = userName.Trim();
            // Remove comma from user name.
            userName = userName.Replace(",", string.Empty);

            string[] alreadyExistingUserNames = ProfileGetAllUserNames();
            // A duplicate name changes nothing: the list is kept as it is and the active user
            // stays the same. A new name is stored and also becomes active, so later prefixed keys
            // go under it.
            if (Array.IndexOf(alreadyExistingUserNames, userName) == -1)
            {
                // User name is not already present.
                // --> Add this user.
                string[] lUpdatedListOfAllUsers = new string[alreadyExistingUserNames.Length + 1];
                // The old names are copied into an array one slot longer, and after the
                // reassignment the last index is the free slot for the new name. Example: [a, b]
                // becomes [a, b, c] and is stored as "a,b,c".
                Array.Copy(alreadyExistingUserNames, lUpdatedListOfAllUsers, alreadyExistingUserNames.Length);
                // Copy all users.
                alreadyExistingUserNames = lUpdatedListOfAllUsers;
                
                // Add user
                lUpdatedListOfAllUsers[alreadyExistingUserNames.Length - 1] = userName;

                // Update profiles
                SetElement<string>("profile.activeUserProfiles", string.Join(",", alreadyExistingUserNames), false);

                // Set the current user name
                ProfileSetCurrentUserName(userName);
            }
        }

        /// <summary>
        /// Get the current active user name.
        /// </summary>
        public string ProfileGetCurrentActiveUser()
        {
            string keyToUse = "profile.activeUser";
            // Returns null when the key was never written or names a user no longer listed, for
            // example after ProfileDeleteUser; ProfilizeKey then builds keys such as ".gold".
            if (PlayerPrefs.HasKey(keyToUse))
            {
                // Active user has been set before.
                // Get name and check if user name actually exist.
                string userName = PlayerPrefs.GetString(keyToUse);
                string[] alreadyExistingUserNames = ProfileGetAllUserNames();
                if (Array.IndexOf(alreadyExistingUserNames, userName) != -1)
                {
                    return userName;
                }
            }
            return null;
        }

        /// <summary>
        /// Delete a user.
        /// </summary>
        /// <param name="userName">User name.</param>
        public void ProfileDeleteUser(string userName)
        {
            string tdata = string.Empty;
            if (this.Contains("profile.activeUserProfiles", false))
            {
                tdata = GetElement<string>("profile.activeUserProfiles", false);
            }

            // Only the first matching name is removed. The active-user key and that user's
            // prefixed data stay in PlayerPrefs, and if that user was active,
            // ProfileGetCurrentActiveUser now returns null.
            List<string> users = new List<string>(tdata.Split(','));
            users.Remove(userName);
            SetElement<string>("profile.activeUserProfiles", string.Join(",", users.ToArray()), false);
        }

        /// <summary>
        /// Profilize a key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string ProfilizeKey(string key, bool useProfilePrefix)
        {
            string keyToUse = key;

            // With the prefix, user p1 and key gold give "p1.gold"; with no valid active user the
            // null name concatenates as empty, giving ".gold". Without the prefix the key is
            // unchanged, which keeps profile bookkeeping and the ads flag shared across profiles.
            if (useProfilePrefix == true)
            {
                keyToUse = ProfileGetCurrentActiveUser() + "." + key;
            }

            return keyToUse;
        }

        #endregion

        #region Temp Data

        /// <summary>
        /// Checks if exists a key in game.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns></returns>
        public bool ContainsTemp(string key)
        {
            return this.tempData.ContainsKey(key);
        }

        /// <summary>
        /// Removes the temporary key.
        /// </summary>
        /// <param name="key">Key.</param>
        public void RemoveTempKey(string key)
        {
            tempData.Remove(key);
        }

        /// <summary>
        /// Gets the temporary element.
        /// </summary>
        /// <returns>The temporary element.</returns>
        /// <param name="key">Key.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public T GetTempElement<T>(string key)
        {
            // Indexes the dictionary directly, so a missing key throws KeyNotFoundException and
            // callers check ContainsTemp first. The stored value is passed through
            // Convert.ChangeType to T; an int stored by SetCurrentWorld comes back as int.
            return (T)Convert.ChangeType(tempData[key], typeof(T));
        }

        /// <summary>
        /// Sets the temporary element.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="element">Element.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void SetTempElement<T>(string key, T element)
        {
            // Overwrites any earlier value for the key.
            tempData[key] = element;
        }
        #endregion

        #region Persistent Data

        /// <summary>
        /// Reset this all application.
        /// </summary>
        public void Reset()
        {
            // Deletes every PlayerPrefs key, including the profile list, the active user and the
            // unprefixed ads flag. With no active user left, LoadDefault then writes the defaults
            // under "."-prefixed keys.
            PlayerPrefs.DeleteAll();
            this.LoadDefault();
        }

        /// <summary>
        /// Clear data from application.
        /// </summary>
        public void ClearData()
        {
        }

        /// <summary>
        /// Checks if exist data saved in game.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="useProfilePrefix">If set to <c>true</c> use profile prefix.</param>
        /// <returns></returns>
        public bool Contains(string key, bool useProfilePrefix = true)
        {
            // Profilize Key.
            key = ProfilizeKey(key, useProfilePrefix);

            return PlayerPrefs.HasKey(key);
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <returns>The element.</returns>
        /// <param name="key">Key.</param>
        /// <param name="useProfilePrefix">If set to <c>true</c> use profile prefix.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public T GetElement<T>(string key, bool useProfilePrefix = true)
        {
            // Profilize Key.
            key = ProfilizeKey(key, useProfilePrefix);

            // Everything is stored as text and converted to T here. A missing key reads as "",
            // which Convert.ChangeType cannot turn into int, long or bool, so the typed getters
            // below check Contains first. Example: "True" reads back as true and "250" as 250.
            return (T)Convert.ChangeType(PlayerPrefs.GetString(key, ""), typeof(T));
        }

        /// <summary>
        /// Deletes the element.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="useProfilePrefix">If set to <c>true</c> use profile prefix.</param>
        public void DeleteElement(string key, bool useProfilePrefix = true)
        {
            // Profilize Key.
            key = ProfilizeKey(key, useProfilePrefix);

            // The PlayerPrefs key is deleted only when CurrentData reports containing the
            // profilized key; otherwise the call does nothing.
            if (CurrentData.ContainsElement(key))
                PlayerPrefs.DeleteKey(key);
        }

        /// <summary>
        /// Sets the element.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="element">Element.</param>
        /// <param name="useProfilePrefix">If set to <c>true</c> use profile prefix.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void SetElement<T>(string key, T element, bool useProfilePrefix = true)
        {
            // Profilize Key.
            key = ProfilizeKey(key, useProfilePrefix);

            // Values are stored as their string form: true becomes "True", 250 becomes "250" and a
            // tick count becomes its digits, which GetElement converts back.
            PlayerPrefs.SetString(key, (String)Convert.ChangeType(element, typeof(String)));
        }

        #endregion

        #region Commum Data Methods

        public int GetGold()
        {
			if (this.Contains("gold"))
			{
	            return this.GetElement<int>("gold");
			}

            // Reading a missing gold value also writes 0, so the key exists from then on; GetBucks
            // does the same with "buck".
            this.SetElement("gold", 0);

            return 0;
        }

        public void SetGold(int gold)
        {
            this.SetElement("gold", gold);
        }

        public int GetBucks()
        {
            if (Contains("buck"))
            {
                return GetElement<int>("buck");
            }
            SetElement("buck", 0);
            return 0;
        }

        public void SetBucks(int buck)
        {
            SetElement("buck", buck);
        }

        public bool GetMusic()
        {
			if (Contains("music"))
			{
            	return this.GetElement<bool>("music");
			}

            // Music and sound default to on: a missing key is written as true and true is
            // returned.
            this.SetElement("music", true);

            return true;
        }

        public void SetMusic(bool music)
        {
            this.SetElement("music", music);
        }

        public bool GetSound()
        {
			if (Contains("sound"))
			{
            	return this.GetElement<bool>("sound");
			}

            this.SetElement("sound", true);

            return true;
        }

        public void SetSound(bool music)
        {
            this.SetElement("sound", music);
        }

        public void SetCurrentWorld(int world)
        {
            // Kept only in temp data, so the current world and level fall back to 0 in a new
            // session. GetNextLevel, GetNextWorld, FinishLevel and GetCurrentAnalyticsLevel all
            // read these values.
            SetTempElement("currentWorld", world);
        }

        public int GetCurrentWorld()
        {
            if (this.ContainsTemp("currentWorld"))
            {
                return this.GetTempElement<int>("currentWorld");
            }

            return 0;
        }

        public int GetTotalLevelsWorld(int world)
        {
            // Counts the entries at worlds.<n>.levels in the "levels" constants.
            ArrayList levels = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels", string.Format("worlds.{0}.levels", world));
            return levels.Count;
        }

        public int GetTotalStarsWorld(int world)
        {
            // Allows 3 stars per level: a world with 12 levels gives 36.
            return GetTotalLevelsWorld(world) * 3;
        }

        public int GetTotalAcquiredStarsGame()
        {
            int count = 0;
            // Sums saved stars over every world in the level constants. This total is compared
            // with each world's starsToUnlock.
            ArrayList worlds = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels", "worlds");
            for (int i = 0; i < worlds.Count; i++)
            {
                count += GetTotalAcquiredStarsWorld(i);
            }
            return count;
        }

        public int GetTotalAcquiredStarsWorld(int worldIndex)
        {
            int count = 0;

            // Levels with no star entry count as 0 through GetStarsLevel.
            Hashtable world = DaldeVelConstantsManager.Singleton.GetElement<Hashtable>("levels", string.Format("worlds.{0}", worldIndex));
            int levelsCount = world.GetElement<ArrayList>("levels").Count;
            for (int i = 0; i < levelsCount; i++)
            {
                count += GetStarsLevel(worldIndex, i);
            }

            return count;
        }

        /// <summary>
        /// Not a pure query, because it may write unlock flags. A stored worldUnlocked flag re-runs
        /// UnlockWorld, and reaching starsToUnlock unlocks level 0. The result is level 0's flag:
        /// with starsToUnlock 10 and 12 stars earned overall, level 0 is unlocked and true is
        /// returned.
        /// </summary>
        public bool IsWorldUnlocked(int WorldIndex)
        {
            string unlockWorldKey = string.Format("worlds.{0}.worldUnlocked", WorldIndex);

            if (Contains(unlockWorldKey) && GetElement<bool>(unlockWorldKey))
            {
                UnlockWorld(WorldIndex);
            }

            Hashtable world = DaldeVelConstantsManager.Singleton.GetElement<Hashtable>("levels", string.Format("worlds.{0}", WorldIndex));
            int starsToUnlock = world.GetElement<int>("starsToUnlock");

            // Verifica se o total de estrelas é maior que o necessário para desbloquear o mundo
            if (GetTotalAcquiredStarsGame() >= starsToUnlock)
            {
                UnlockLevel(WorldIndex, 0, true);
            }

            return IsLevelUnlocked(WorldIndex, 0);
        }

        public void UnlockWorld(int WorldIndex, bool unlockAllLevels = false)
        {
            string unlockWorldKey = string.Format("worlds.{0}.worldUnlocked", WorldIndex);
            SetElement(unlockWorldKey, true);

            Hashtable world = DaldeVelConstantsManager.Singleton.GetElement<Hashtable>("levels", string.Format("worlds.{0}", WorldIndex));
            int levelCount = world.GetElement<ArrayList>("levels").Count;

            // endLoop is 1 unless all levels are requested, so by default only level 0 is
            // unlocked; with 8 levels and unlockAllLevels true, levels 0 to 7 are.
            for (int i = 0, endLoop = unlockAllLevels ? levelCount : 1; i < endLoop; i++)
            {
                UnlockLevel(WorldIndex, i, true);
            }
        }

        public void FinishLevel(int worldIndex, int levelIndex, int stars)
        {
            // Stars only go up, so replaying with fewer keeps the best result. They are saved
            // before the total below is computed, so the new stars count toward world thresholds.
            if (Singleton.GetStarsLevel(worldIndex, levelIndex) < stars)
            {
                Singleton.SetCurrentStarsLevel(worldIndex, levelIndex, stars);
            }

            // The next position comes from the temp current world and level, not from the
            // arguments, so SetCurrentWorld and SetCurrentLevel must describe the level just
            // finished.
            int nextLevel = Singleton.GetNextLevel();
            int nextWorld = Singleton.GetNextWorld();

            // Only a next level in the same world is unlocked here. A move to another world, or
            // past the last one (-1), is left to the star thresholds below.
            if (nextWorld == GetCurrentWorld())
            {
                Singleton.UnlockLevel(nextWorld, nextLevel, true);
            }

            ArrayList worlds = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels", "worlds");

            int worldCount = worlds.Count;
            // Once the new stars are counted, every world whose starsToUnlock is met gets its
            // first level unlocked, including worlds unlocked earlier.
            int totalStarsAcquired = GetTotalAcquiredStarsGame();

            for (int w = 0; w < worldCount; w++)
            {
                Hashtable world = DaldeVelConstantsManager.Singleton.GetElement<Hashtable>("levels", string.Format("worlds.{0}", w));

                int starsToUnlock = world.GetElement<int>("starsToUnlock");

                // Verifica se o total de estrelas é maior que o necessário para desbloquear o mundo
                if (totalStarsAcquired >= starsToUnlock)
                {
                    UnlockLevel(w, 0, true);
                }
            }
        }

        public int GetCurrentAnalyticsLevel()
        {
            // Packs world and level into one number: world 2, level 4 gives 2*100 + 4 + 1 = 205.
            // Values stay distinct while a world has fewer than 100 levels.
            return (GetCurrentWorld() * 100) + GetCurrentLevel() + 1;
        }

        public void SetCurrentLevel(int level)
        {
            SetTempElement("currentLevel", level);
        }

        public int GetCurrentLevel()
        {
            if (this.ContainsTemp("currentLevel"))
            {
                return this.GetTempElement<int>("currentLevel");
            }

            return 0;
        }

        /// <summary>
        /// Steps one level forward from the temp position, rolling over to level 0 of the next
        /// world after a world's last level. Example: with 10 levels in world 0, level 3 gives 4
        /// and level 9 gives level 0 of world 1.
        /// </summary>
        public int GetNextLevel()
        {
            int currentWorld = GetCurrentWorld();
            int currentLevel = GetCurrentLevel();
            int totalWorlds = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels","worlds").Count;
			int totalLevels = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels", string.Format("worlds.{0}.levels", currentWorld)).Count;

			// Ultimo level do world
			if(currentLevel + 1 >= totalLevels)
			{
				// Segue para o próximo world
				currentWorld++;
				currentLevel = 0;
			}
			else
			{
				// Continua nesse mesmo world
				currentLevel++;
			}

			// -1 marks that no level follows the last level of the last world.
			if(currentWorld >= totalWorlds)
			{
				// Nao existe mais world na lista
				currentWorld = -1;
				currentLevel = -1;
			}

            return currentLevel;
        }

        /// <summary>
        /// Repeats GetNextLevel's stepping but returns the world part; the two agree only because
        /// they read the same temp values.
        /// </summary>
        public int GetNextWorld()
        {
            int currentWorld = GetCurrentWorld();
            int currentLevel = GetCurrentLevel();
            int totalWorlds = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels","worlds").Count;
			int totalLevels = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels" , string.Format("worlds.{0}.levels" , currentWorld)).Count;
			
			// Ultimo level do world
			if(currentLevel + 1 >= totalLevels)
			{
				// Segue para o próximo world
				currentWorld++;
				currentLevel = 0;
			}
			
			if(currentWorld >= totalWorlds)
			{
				// Nao existe mais world na lista
				currentWorld = -1;
				currentLevel = -1;
			}
			
			return currentWorld;
		}

        public void UnlockLevel(int world, int level, bool unlocked)
        {
            // For world 1, level 3 the flag key is worlds.1.levels.3.unlocked, plus the profile
            // prefix.
            string levelUnlockedKey = string.Format("worlds.{0}.levels.{1}.unlocked", world, level);
            SetElement(levelUnlockedKey, unlocked);
        }

        public bool IsLevelUnlocked(int world, int level)
        {
            string levelUnlockedKey = string.Format("worlds.{0}.levels.{1}.unlocked", world, level);
            // A missing flag counts as locked, and the Contains check also keeps GetElement from
            // converting an empty string.
            return Contains(levelUnlockedKey) && GetElement<bool>(levelUnlockedKey);
        }

        public int GetStarsLevel(int world, int level)
        {
            string stars = string.Format("worlds.{0}.levels.{1}.stars", world, level);
            if(Contains(stars))
            {
                return GetElement<int>(stars);
            }

            return 0;
        }

        public void SetCurrentStarsLevel(int world, int level, int stars)
        {
            string currentStars = string.Format("worlds.{0}.levels.{1}.stars", world, level);
            SetElement(currentStars, stars);
        }

        public int GetHighScoreLevel(int world, int level)
        {
            string highscore = string.Format("worlds.{0}.levels.{1}.highscore", world, level);
            if(Contains(highscore))
            {
                return GetElement<int>(highscore);
            }
            
            return 0;
        }
        
        public void SetHighScoreLevel(int world, int level, int highscore)
        {
            string currentHighscore = string.Format("worlds.{0}.levels.{1}.highscore", world, level);
            SetElement(currentHighscore, highscore);
        }
        
        public int GetLastLevel()
        {
            string playerCurrentLevelKey = "player.currentLevel";
            // Defaults to 1 and writes that default on first read.
            if (!Contains(playerCurrentLevelKey))
            {
                SetElement(playerCurrentLevelKey, 1);
            }

            return GetElement<int>(playerCurrentLevelKey);
        }

        public void SetLastLevel(int level)
        {
            string playerCurrentLevelKey = "player.currentLevel";
            SetElement(playerCurrentLevelKey, level);
        }

        public void SetLastPlay(int world, int level)
        {
            string lastPlayKey = "player.lastPlay";
            // Stored 1-based as "world-level": SetLastPlay(0, 2) stores "1-3".
            SetElement(lastPlayKey, string.Format("{0}-{1}", world+1, level+1));
        }

        public int[] GetLastPlay()
        {
            string lastPlayKey = "player.lastPlay";
            if (!Contains(lastPlayKey))
            {
                SetLastPlay(0, 0);
            }
            
            string lastPlay = GetElement<string>(lastPlayKey);
            // The parsed numbers stay 1-based, so that example returns {1, 3}. With nothing
            // stored, the default written by SetLastPlay(0, 0) returns {1, 1}.
            int world = (int)Convert.ChangeType(lastPlay.Split('-')[0], typeof(int));
            int level = (int)Convert.ChangeType(lastPlay.Split('-')[1], typeof(int));

            return new int[] {world, level};
        }

        /// <summary>
        /// Scans worlds in order up to the first locked one, then that world's levels the same way;
        /// nothing after a locked entry is looked at. IsWorldUnlocked can write unlock flags, so
        /// the scan may unlock levels as it goes. If world 0 or level 0 is locked, the result still
        /// reads {0, 0}.
        /// </summary>
        public int[] GetLastUnlockedLevel()
        {
            int count = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels", "worlds").Count;
            int lastUnlockedWorld = 0;
            for(int i=0; i<count; i++)
            {
                if(IsWorldUnlocked(i))
                {
                    lastUnlockedWorld = i;
                }
                else
                {
                    break;
                }
            }

            int countLevels = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("levels", string.Format("worlds.{0}.levels", lastUnlockedWorld)).Count;

            int lastUnlockedLevel = 0;
            for(int j=0; j<countLevels; j++)
            {
                if(IsLevelUnlocked(lastUnlockedWorld, j))
                {
                    lastUnlockedLevel = j;
                }
                else
                {
                    break;
                }
            }

            return new int[]{lastUnlockedWorld, lastUnlockedLevel};
        }

        public int GetCurrentUpgradeLevel(string key)
        {
            int upgradeLevel = 0;
			// Reads an int under the caller's profile-prefixed key and returns 0 if it is missing,
			// without writing it.
			if (Singleton.Contains(key))
			{
                upgradeLevel = Singleton.GetElement<int>(key);
            }
            return upgradeLevel;
        }

        /// <summary>
        /// Retornar o tempo em ticks q o player pode jogar na slot machine novamente
        /// </summary>
        /// <returns>integer do tempo em ticks</returns>
        public long GetNextTimeFreeSpin()
        {
            // Returns a DateTime tick count. With nothing stored it returns now, so GetRemainTime
            // is then zero or slightly below.
            string lastFreeSpinKey = "freespin.lastTime";
            if (Singleton.Contains(lastFreeSpinKey))
            {
                return Singleton.GetElement<long>(lastFreeSpinKey);
            }

            return DateTime.Now.Ticks;
        }

        /// <summary>
        /// Inserir o number de spins na slot machine
        /// </summary>
        /// <param name="n">numero de spins para inserir do jogador na slot machine</param>
        public void InsertFreeSpin(int n = 1)
        {
            string lastFreeSpinKey = "freespin.lastTime";

            // The recharge time is read as minutes from the "slotmachine" constants, so a value of
            // 30 sets the next free time to now plus 30 minutes.
            float timeToFreeSpin = DaldeVelConstantsManager.Singleton.GetElement<float>("slotmachine", "rechargeBonusSpinTime");

            Singleton.SetElement(lastFreeSpinKey, DateTime.Now.AddMinutes(timeToFreeSpin).Ticks);

            int totalFreeSpin = n;

            // Spins accumulate: with 2 stored and n = 1, 3 is saved; with none stored, n is saved.
            if (Singleton.Contains("spins"))
            {
                totalFreeSpin = Singleton.GetElement<int>("spins") + n;
            }

            Singleton.SetElement("spins", totalFreeSpin);
        }

        public TimeSpan GetRemainTime()
        {
            // Positive while waiting, zero or negative once the stored time has passed.
            return new DateTime(GetNextTimeFreeSpin()) - DateTime.Now;
        }

        public bool ShowDaily()
        {
            return CheckDailyAvailable();
        }

        public bool CheckDailyAvailable()
        {
            string lDateKey = "daily.reward.lastDate";
            // SaveToday stores DateTime.Today ticks, so both sides are midnights and the
            // difference is whole days; the reward is available from the next calendar day. On the
            // very first check today is saved and false is returned.
            if (Contains(lDateKey))
            {
                long lDate = Singleton.GetElement<long>(lDateKey);

                DateTime today = DateTime.Today;
                DateTime lastDay = new DateTime(lDate);
                
                return (today - lastDay).TotalDays >= 1;
            }
            
            SaveToday();
            
            return false;
        }

        public int GetCurrentDay()
        {
            int currentDayToGetReward = 0;
            string lDayKey = "daily.reward.lastDay";
            // The day index advances only when the last save was exactly one day ago, and it wraps
            // after 5: stored 4 yesterday gives (4 + 1) % 5 = 0. A gap of two or more days, or no
            // record, gives 0.
            if (OpennedYesterday())
            {
                currentDayToGetReward = Singleton.GetElement<int>(lDayKey) + 1;
                currentDayToGetReward = currentDayToGetReward % 5;
            }

            return currentDayToGetReward;
        }

        public void SaveToday()
        {
            int currentDayToGetReward = 0;
            DateTime today = DateTime.Today;
            string lDayKey = "daily.reward.lastDay";
            // Uses the same streak rule as GetCurrentDay, then overwrites the date with today, so
            // OpennedYesterday is false for the rest of the day.
            if (OpennedYesterday()) {
                currentDayToGetReward = Singleton.GetElement<int>(lDayKey);
                currentDayToGetReward += 1;
            }

            currentDayToGetReward = currentDayToGetReward % 5;

            Singleton.SetElement("daily.reward.lastDate", today.Ticks);
            Singleton.SetElement(lDayKey, currentDayToGetReward);
        }

        public bool OpennedYesterday()
        {
            string lDateKey = "daily.reward.lastDate";
            if (Contains(lDateKey))
            {
                long lDate = Singleton.GetElement<long>(lDateKey);

                // Dia atual
                DateTime today = DateTime.Today;
                DateTime lastDay = new DateTime(lDate);

                // Both values are midnights, so the difference is whole days: 1 means yesterday, 0
                // today, and 2 or more a missed day.
                return ((today - lastDay).TotalDays == 1);
            }
            
            return false;
        }

        public bool IsRPGLevelMax()
        {
            // The cap is "levels.total" in the "rpg" constants; GetRPGLevel starts levels at 1.
            return GetRPGLevel() >= DaldeVelConstantsManager.Singleton.GetElement<int>("rpg","levels.total");
        }

        public int GetRPGLevel()
        {
            string rpgLevelKey = "rpg.currentLevel";
            if (!Contains(rpgLevelKey))
            {
                SetElement(rpgLevelKey, 1);
            }

            return GetElement<int>(rpgLevelKey);
        }

        public void SetRPGLevel(int level)
        {
            string rpgLevelKey = "rpg.currentLevel";
            SetElement(rpgLevelKey, level);
        }

        public int GetRPGLevelStars()
        {
            string rpgStarsKey = "rpg.stars";
            if (!Contains(rpgStarsKey))
            {
                SetElement(rpgStarsKey, 0);
            }

            return GetElement<int>(rpgStarsKey);
        }

        public void SetRPGLevelStars(int stars)
        {
            string rpgStarsKey = "rpg.stars";
            SetElement(rpgStarsKey, stars);
        }

        public void AddRPGLevel()
        {
            int currentRPGLevel = GetRPGLevel();

            // At the cap the level stays the same, but stars are reset to 0 either way.
            if (!Singleton.IsRPGLevelMax())
            {
                SetRPGLevel(currentRPGLevel + 1);
            }
            
            SetRPGLevelStars(0);
        }

        public int GetTier()
        {
            string tierKey = "player.tier";
            if (!Contains(tierKey))
            {
                SetElement(tierKey, 0);
            }
            
            return GetElement<int>(tierKey);
        }

        public void SetTier(int tier)
        {
            string tierKey = "player.tier";
            SetElement(tierKey, tier);
        }

        public bool HasAds()
        {
            string adsKey = "ads";
            // Stored without the profile prefix, so all profiles share one setting; a missing key
            // is written as true.
            if (!Contains(adsKey, false))
            {
                SetElement(adsKey, true, false);
            }
            
            return GetElement<bool>(adsKey, false);
        }

        public void SetAds(bool ads)
        {
            string adsKey = "ads";
            SetElement(adsKey, ads, false);
        }
        #endregion
    }
}
