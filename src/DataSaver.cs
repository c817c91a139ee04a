/*
 * Keeps the player's progress in one persistent singleton and moves it between memory, a binary
 * file on disk and a cloud copy. On startup Awake loads the current save file, or converts an
 * older save format, or seeds starting values. It then checks connectivity and either starts a
 * Facebook login or runs DataSynch to refresh the scene. SaveData and LoadData copy every field
 * through the private SaveClass. The SetCloud methods fill a second SaveClass from JSON strings,
 * IsProgressSynchronized compares it with the local values, and ChooseCloudSave copies it over
 * them; CreateCloudData must run before any SetCloud or GetCloud call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Security.Cryptography;
using Facebook.Unity;
using System;
using SimpleJSON;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;
using UnityEngine.Networking;
using UnityEngine.Events;

///<summary> the script taht saves and manages all data from the player's progress</summary>
public class DataSaver : MonoBehaviour
{
    #region here are serialized variables


    /// <summary>The amount of equipments of each type the game has the list order is: keepers, balls, globes, fields</summary>
    [Header("Configuration")]
    public int[] equipsAmount;
    /// <summary>The stars in the chests on the challenge</summary>
    public int[] missionReqs;
    /// <summary>The total amount of levels the player has compleatted</summary>
    public int completedLevels;
    /// <summary>variable only used on the token challenge gamemode the amount of check points compleated (checkpoint= each third level)(deptrycated)</summary>
    public int activeCheckPoints;
    public int allStars;
    /// <summary>the total stars counted from the saved level progress</summary>
    public int savedAllStars;
    /// <summary>the current game mode the player is in</summary>
    public int currentStage;
    /// <summary>the progress on the current mission</summary>
    public int currMissionCounter;
    /// <summary>the current mission</summary>
    public int currMission;
    /// <summary>
    /// The player's skill level; saved, loaded, and replaced by the value from SetCloudSkill when
    /// the cloud save is applied.
    /// </summary>
    public int skillLevel;
    /// <summary>how many purchases the player has done from the store</summary>
    public int purchasesDone;
    /// <summary>the last apk version the app was on.. not used exepto to detect update on 1.4.1</summary>
    public int lastVersion;
    /// <summary>this cahnges to true when the player buys a product the removes ads</summary>
    public bool adsOff;
    #endregion

    /// <summary> singleton instance </summary>
    public static DataSaver instance;

    /// <summary> used for testing</summary>
    public Testing testing;
    #region Persistent variables
    [Header("Variables")]

    /// <summary>the ammount of coins the plyer has </summary>
    public ProtectedFloat coins = 0;
    /// <summary>the ammount of diamonds the player has </summary>
    public ProtectedFloat diamonds = 0;
    /// <summary>the ammount of hearts the player has </summary>
    public ProtectedFloat hearts = 10;
    /// <summary>the hearts the player can have at a time</summary>
    public ProtectedFloat maxHearts = 10;
    /// <summary>the amount of super shots left the player has</summary>
    public ProtectedFloat superShots = 0;
    /// <summary>the stars of the levels the player has passed, one list per world</summary>
    public List<List<int>> passedLevelsStars = new List<List<int>> { new List<int>() };
    /// <summary>legacy list that in games that part of game mode was not on the game list index 0 = WC; list index1 = CCL</summary>
    public List<int> trophys = new List<int>(2);
    /// <summary>the equipment the player has, one list per equipment type</summary>
    public List<List<int>> equipments = new List<List<int>>(4);
    /// <summary>how the player winns on the game mode</summary>
    public List<List<int>> passedLevelsSkillLevel = new List<List<int>> { new List<int>() };
    /// <summary>used to see the player progers on the his missions</summary>
    public List<int> lastGoalPoints = new List<int>(10);
    /// <summary>bool array [0]=audio [1]=sfx</summary>
    public bool[] audioBools = new bool[2];
    #endregion

    #region legacy code
    /// <summary>
    /// Shot statistics kept for older saves; they still round-trip through SaveData, LoadData, the
    /// old-format conversion and SetCloudStats.
    /// </summary>
    public int totalShoots;
    public int totalGoals;
    public int topCornerGoals;
    public int poleHits;
    public int bestGoalStreak;
    public int maxDistGoal;
    public int superShotsDone;
    #endregion

    #region saves that are temp

    /// <summary>
    /// Index of the furthest world reached; GetMaxLevel counts that world's entries in
    /// passedLevelsStars.
    /// </summary>
    private int _maxWorld;
    /// <summary>
    /// Stored in the save, but GetMaxLevel recomputes the value from the star list instead of
    /// reading this field.
    /// </summary>
    private int _maxLevel;
    /// <summary>
    /// Set only when an old-format save stops at a level with no best score, which is the same case
    /// that shows the old-user reward panel.
    /// </summary>
    private bool _shouldRewardOldUsers;
    public bool _viewingAd = true;
    /// <summary>
    /// Cloud copy of the progress. It is null until CreateCloudData runs, and null again after
    /// ApplyCloudSave has copied it over the local fields.
    /// </summary>
    private SaveClass _cloudSave;
    /// <summary>
    /// Becomes true on the first DataSynch, which uses it so the home screen's first-time actions
    /// run only once.
    /// </summary>
    private bool _dataLoaded;
    
    #endregion

    #region Getter vars

    public bool _isWorldCup = true;
    public EnergyManager energy;
    public string GameLanguage;
    public string heyzapId;
    public BuyEvent buyEvent;

    #endregion

    private void Awake()
    {
        // Singleton guard: a second DataSaver restarts the home canvas's start actions and
        // destroys itself, so the first instance and its loaded data survive.
        if (instance != null)
        {
            if(instance != this)
            {
                GameObject.Find("Canvas").GetComponent<HomeStartActionController>().StartActions();
                Destroy(gameObject);
            }
            return;
        }

        
        // The language is taken once from the device's system language and stored in PlayerPrefs;
        // later launches reuse the stored value even if the device language changes.
        if (!PlayerPrefs.HasKey("CurrentLanguage"))
        {
            GameLanguage = Application.systemLanguage.ToString();
            PlayerPrefs.SetString("CurrentLanguage", GameLanguage);
        }
        else
        {
            GameLanguage = PlayerPrefs.GetString("CurrentLanguage");
        }

        Localization.Initialize();
        energy = null;
        _dataLoaded = false;
        _shouldRewardOldUsers = false;
        instance = this;
        // Keeps this object across scene loads, which is what lets the guard above find an
        // existing instance.
        DontDestroyOnLoad(gameObject);
        // Load order: the current save file, then the older save format, then starting values for
        // a first launch (no coins, 50 diamonds, 10 of 10 hearts, 5 super shots).
        if (!LoadData())
        {
            Debug.Log("new save not found");
            if (!DataSaveManagerConversion())
            {
                Debug.Log("old save not found");
                InitializeEquipmentsList();
                coins = 000;
                diamonds = 50;
                hearts = 10;
                maxHearts = 10;
                superShots = 5;
                energy = new EnergyManager((int)hearts, (int)maxHearts);
            }
        }
        Debug.Log("DEV: BeforeCallingShow");
        MacroAdsManager.Instance.ShowInterstitialOnStart();
        NotificationManager.CancelAll();
        // The connectivity result decides in OnCheckConnection whether a login or a direct
        // DataSynch follows; until then _dataLoaded stays false.
        StartCoroutine(checkInternetConnection(OnCheckConnection));
        buyEvent = new BuyEvent();
        // Testing mode replaces the current stage's progress with testing.currentlevel entries,
        // each with the same stars and skill value, and saves at once. For example, currentlevel 5
        // with starsPerLevel 3 gives five entries of 3.
        if (testing.isTesting)
        {
            Debug.LogError("WARNING: Testing Enabled");
            passedLevelsSkillLevel[currentStage].Clear();
            passedLevelsStars[currentStage].Clear();
            for (int i = 0; i < testing.currentlevel; i++)
            {
                passedLevelsSkillLevel[currentStage].Add(testing.currSkillLevel);
                passedLevelsStars[currentStage].Add(testing.starsPerLevel);
            }
            SaveData();
        }
    }

    /// <summary>
    /// Reports connectivity by requesting a web page and passing on whether the request finished
    /// without an error; any error, including no network, counts as offline.
    /// </summary>
    private IEnumerator checkInternetConnection(System.Action<bool> action)
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action.Invoke(false);
        }
        else
        {
            action.Invoke(true);
        }
    }

    /// <summary>
    /// When offline, or online without a nonzero FacebookLogged flag, this runs DataSynch directly;
    /// with the flag set it starts the login and does not start DataSynch here.
    /// </summary>
    private void OnCheckConnection(bool connected)
    {
        if (connected)
        {
            int FLogin = 0;
            if (PlayerPrefs.HasKey("FacebookLogged"))
            {
                FLogin = PlayerPrefs.GetInt("FacebookLogged");
            }
            if (FLogin != 0)
            {
                FacebookManager.Instance.FacebookLogin();
            }
            else
            {
                StartCoroutine(DataSynch());
            }
        }
        else
        {
            StartCoroutine(DataSynch());
        }
    }

    /// <summary>
    /// Reads the current save file into the live fields and returns true. A missing file returns
    /// false, and any exception while reading or copying is logged and also returns false, leaving
    /// Awake to try the older format.
    /// </summary>
    private bool LoadData()
    {
        if (File.Exists(Application.persistentDataPath + "/guardado.octo"))
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                using FileStream file = File.Open(Application.persistentDataPath + "/guardado.octo", FileMode.Open);
                SaveClass save = (SaveClass)bf.Deserialize(file);
                file.Close();
                coins = save.coins;
                diamonds = save.diamonds;
                hearts = save.hearts;
                maxHearts = save.maxHearts;
                superShots = save.superShots;
                // Only the outer list is new; the per-world lists are the ones read from the file.
                passedLevelsStars = new List<List<int>>(save.passedLevelsStars);
                savedAllStars = save.savedAllStars;
                currentStage = save.currentStage;
                trophys = save.trophys;
                equipments = new List<List<int>>(save.equipments);
                currMissionCounter = save.currMissionCounter;
                currMission = save.currMission;
                passedLevelsSkillLevel = save.passedLevelsSkillLevel;
                lastGoalPoints = save.lastGoalPoints;
                skillLevel = save.skillLevel;
                purchasesDone = save.purchasesDone;
                audioBools = save.audioBools;
                lastVersion = save.lastVersion;
                adsOff = save.adsOff;
                totalShoots = save.totalShoots;
                totalGoals = save.totalGoals;
                topCornerGoals = save.TopCornerGoals;
                poleHits = save.PoleHits;
                bestGoalStreak = save.BestGoalStreak;
                maxDistGoal = save.MaxDistGoal;
                superShotsDone = save.superShotsDone;

                _maxWorld = save.MaxWorld;
                // _maxLevel is derived from how many levels of the furthest world have stars
                // recorded.
                _maxLevel = save.passedLevelsStars[_maxWorld].Count;
                // Saves written without energy data get an energy manager rebuilt from the saved
                // hearts, e.g. 7 of 10 hearts.
                if (save.energy != null)
                {
                    energy = save.energy.ToEnergyManager();
                }
                else
                {
                    energy = new EnergyManager((int)save.hearts, (int)save.maxHearts);
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Writes every persistent field to the save file, replacing any earlier file. Energy is stored
    /// as a SerializableEnergyManager built from the live manager, which LoadData turns back with
    /// ToEnergyManager.
    /// </summary>
    public void SaveData()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/guardado.octo");
            SaveClass save = new SaveClass();
        save.coins = coins;
        save.diamonds = diamonds;
        save.hearts = hearts;
        save.maxHearts = maxHearts;
        save.superShots = superShots;
        save.passedLevelsStars = new List<List<int>>(passedLevelsStars);
        save.savedAllStars = savedAllStars;
        save.currentStage = currentStage;
        save.trophys = trophys;
        save.equipments = new List<List<int>>(equipments);
        save.currMissionCounter = currMissionCounter;
        save.currMission = currMission;
        save.passedLevelsSkillLevel = passedLevelsSkillLevel;
        save.lastGoalPoints = lastGoalPoints;
        save.skillLevel = skillLevel;
        save.purchasesDone = purchasesDone;
        save.audioBools = audioBools;
        save.lastVersion = lastVersion;
        save.adsOff = adsOff;
        save.totalShoots = totalShoots;
        save.totalGoals = totalGoals;
        save.TopCornerGoals = topCornerGoals;
        save.PoleHits = poleHits;
        save.BestGoalStreak = bestGoalStreak;
        save.MaxDistGoal = maxDistGoal;
        save.superShotsDone = superShotsDone;
        save.MaxWorld = _maxWorld;
        save.MaxLevel = _maxLevel;
        save.energy = new SerializableEnergyManager(energy);
        bf.Serialize(file, save);
        file.Close();
        Debug.Log("DataSaved");
    }

    /// <summary>
    /// Converts the older save format once. It copies currencies, rebuilds level stars from best
    /// scores, builds the equipment list, saves in the new format and deletes the old file, so
    /// later launches take the LoadData path. Returns false when the old file is absent or any step
    /// throws.
    /// </summary>
    public bool DataSaveManagerConversion()
    {
        if (File.Exists(Application.persistentDataPath + "/systemFileG.octo"))
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                using FileStream file = File.Open(Application.persistentDataPath + "/systemFileG.octo", FileMode.Open);
                DataSaveManager.SaveManager save = (DataSaveManager.SaveManager)bf.Deserialize(file);
                file.Close();
                coins = save.coins;
                diamonds = save.diamonds;
                hearts = save.lives;
                maxHearts = save.maxlives;
                superShots = save.superShots;
                // Star thresholds come from the scene's LevelSystem, so the Levels object must be
                // present in the scene.
                LevelSystem Levels = GameObject.Find("Levels").GetComponent<LevelSystem>();
                _maxLevel = 0;
                // Walks up to 109 old levels. Every twelfth index (0, 12, 24, ...) gets 3 stars
                // without a score check. Each other level gets one star per threshold reached, and
                // a level whose best score is below star1Req adds no entry.
                for (int i = 0; i < 109; i++)
                {
                    int levelStars = 0;
                    if (i % 12 == 0)
                    {
                        passedLevelsSkillLevel[currentStage].Add(0);
                        passedLevelsStars[currentStage].Add(3);
                    }
                    else
                    {
                        if (save.BestPerLevel[i] != 0)
                        {
                            // For example, a best score of 70 with thresholds 50, 60 and 80 passes
                            // the first two checks and stores 2 stars.
                            if (save.BestPerLevel[i] >= Levels.levelData[i].star1Req)
                            {
                                levelStars += 1;
                                if (save.BestPerLevel[i] >= Levels.levelData[i].star2Req)
                                {
                                    levelStars += 1;
                                    if (save.BestPerLevel[i] >= Levels.levelData[i].star3Req)
                                    {
                                        levelStars += 1;
                                    }
                                }
                            }
                            if (levelStars != 0)
                            {
                                passedLevelsSkillLevel[currentStage].Add(0);
                                passedLevelsStars[currentStage].Add(levelStars);
                            }
                        }
                        else
                        {
                            // The first level never scored ends the walk, because i is set past
                            // the limit, and shows the reward panel. Its text is 500 per recorded
                            // level, matching what GiveReward pays; e.g. 20 recorded levels show
                            // 10000.
                            _shouldRewardOldUsers = true;
                            GameObject stars = GameObject.Find("RewardOldUsers").transform.GetChild(0).gameObject;
                            stars.SetActive(true);
                            stars.transform.GetChild(0).Find("RewardText").GetComponent<Text>().text = (passedLevelsStars[0].Count*500).ToString();
                            i = 109;
                        }
                    }
                }
                _maxWorld = 0;
                _maxLevel = passedLevelsStars[_maxWorld].Count;
                Debug.Log("LevelsCount: " + passedLevelsStars[currentStage].Count);
                // Runs after the stars are rebuilt because InitializeEquipmentsList spends the
                // world 0 star total on chest items.
                InitializeEquipmentsList();
                Debug.Log(equipments[4][9]);
                currMissionCounter = save.MissionInt;
                currMission = save.MissionNumber;
                purchasesDone = save.purchasesDone;
                audioBools[0] = save.AudioBoolss[0];
                audioBools[1] = save.AudioBoolss[1];
                lastVersion = 1;
                adsOff = save.AdsOff;
                totalShoots = save.totalShoots;
                totalGoals = save.totalGoals;
                topCornerGoals = save.TopCornerGoals;
                poleHits = save.PoleHits;
                bestGoalStreak = save.BestGoalStreak;
                maxDistGoal = save.MaxDistGoal;
                superShotsDone = save.superShotsDone;
                energy = new EnergyManager((int)hearts, (int)maxHearts);
                // The new file is written before the old one is deleted, so a failure in between
                // leaves the old save in place to convert again.
                SaveData();
                File.Delete(Application.persistentDataPath + "/systemFileG.octo");
                Debug.Log("Old save cargado y borrado");
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns a copy of one world's star list, so callers can change it without touching saved
    /// progress.
    /// </summary>
    internal List<int> GetWorldProgress(int currentSavedWorld)
    {
        return new List<int>(passedLevelsStars[currentSavedWorld]);
    }

    /// <summary>
    /// Serializes equipments as a JSON array of string arrays by concatenation, dropping each
    /// trailing comma; e.g. {{3,0},{1}} gives [["3","0"],["1"]]. SetCloudEquipment reads the same
    /// shape.
    /// </summary>
    internal string GetEquipmentData()
    {
        string json = "[";
        for (int i = 0; i < equipments.Count; i++)
        {
            json += "[";
            for (int j=0; j<equipments[i].Count;j++)
            {
                json += "\"" + equipments[i][j] + "\",";
            }
            json = json.Remove(json.Length - 1, 1);
            json += "],";
        }
        json = json.Remove(json.Length - 1, 1);
        json += "]";
        return json;
    }

    /// <summary>
    /// Same string format for one world's stars; TrimEnd removes the last comma and leaves an empty
    /// world as [].
    /// </summary>
    internal string GetLevelProgressData(int world)
    {
        string json = "[";
        for (int j = 0; j < passedLevelsStars[world].Count; j++)
        {
            json += "\"" + passedLevelsStars[world][j] + "\",";
        }
        json = json.TrimEnd(',');
        json += "]";
        return json;
    }

    /// <summary>
    /// Pads equipments to equipsAmount entries per type, filling new entries with 0 and setting a
    /// newly added first item to 3. It then unlocks items, marking them 1, by spending the world 0
    /// star total on chest rewards.
    /// </summary>
    private void InitializeEquipmentsList()
    {
        int typeCount = equipsAmount.Length;
        for (int i = 0; i < typeCount; i++)
        {
            if (equipments.Count == i)
            {
                equipments.Add(new List<int>());
            }
            for (int j = equipments[i].Count; j < equipsAmount[i]; j++)
            {
                equipments[i].Add(0);
                if (j == 0)
                {
                    equipments[i][j] = 3;
                }
            }
        }
        // Also stores the world 0 star total in savedAllStars before it is spent below.
        int spentStars = 0;
        int starsTotal = 0;
        int nextEquip = 0;
        for (int i = 0; i < passedLevelsStars[0].Count; i++)
        {
            starsTotal += passedLevelsStars[0][i];
        }
        savedAllStars = starsTotal;
        Debug.Log("TotalStars:" + starsTotal);
        ChestRewardController Reward = GameObject.Find("ChestUnlock").GetComponent<ChestRewardController>();
        // Chest items are taken in order across types for item slots 1 to 9. An item unlocks only
        // when its requirement is strictly below the stars left, which then drop by that
        // requirement; a failed item is retried for the next slot. For example, 20 stars and a
        // requirement of 5 unlock and leave 15, while a requirement of 20 does not unlock.
        for (int i = 1; i < 10; i++)
        {
            for (int j = 0; j < typeCount; j++)
            {
                if (Reward.items[nextEquip].starsReq < starsTotal)
                {
                    equipments[j][i] = 1;
                    starsTotal -= Reward.items[nextEquip].starsReq;
                    spentStars += Reward.items[nextEquip].starsReq;
                    nextEquip++;
                }
            }
        }
        Debug.Log("SavedAllStars" + savedAllStars + "   " + "SavedAllStars" + allStars);
    }
    /// <summary>only is used on the 1.4.1  update give user that where ou the game on that version of the apk the stars of the levels he won on that version</summary>
    public void GiveReward()
    {
        Debug.Log("SavedAllStars" + savedAllStars + "   " + "SavedAllStars" + allStars);
        // Pays 500 coins per level entry in world 0, the amount shown on the old-user reward
        // panel.
        coins += passedLevelsStars[0].Count * 500;
        TopBarControl.UpdateTopBar();
    }
    public int GetMaxWorld()
    {
        return _maxWorld;
    }
    /// <summary>
    /// Counts the entries in the furthest world's star list, that is, the levels with recorded
    /// stars there.
    /// </summary>
    public int GetMaxLevel()
    {
        return passedLevelsStars[_maxWorld].Count;
    }
    #region Synchronization Functions

    /// <summary>
    /// Parses the cloud max world and level into _cloudSave and returns true only when both parse;
    /// TryParse writes MaxWorld even if the level then fails. CreateCloudData must have run first.
    /// </summary>
    internal bool SetCloudMaxProgress(string json)
    {
        bool result = false;
        JSONClass progress = JSONNode.Parse(json).AsObject;
        if (int.TryParse(progress["maxWorld"], out _cloudSave.MaxWorld))
        {
            if (int.TryParse(progress["maxLevel"], out _cloudSave.MaxLevel))
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Every key must be present and numeric, since int.Parse throws otherwise. An AdsOff of 1
    /// turns ads off; any other number leaves them on.
    /// </summary>
    internal void SetCloudData(JSONClass data)
    {
        _cloudSave.coins = int.Parse(data["coins"]);
        _cloudSave.diamonds = int.Parse(data["diamonds"]);
        _cloudSave.hearts = int.Parse(data["hearts"]);
        _cloudSave.maxHearts = int.Parse(data["MaxHearts"]);
        _cloudSave.superShots = int.Parse(data["SuperShots"]);
        if (int.Parse(data["AdsOff"]) == 1)
        {
            _cloudSave.adsOff = true;
        }
        else
        {
            _cloudSave.adsOff = false;
        }
    }

    /// <summary>
    /// Rebuilds the cloud equipment list from a JSON array of arrays, replacing any earlier cloud
    /// equipment.
    /// </summary>
    internal void SetCloudEquipment(string json)
    {
        JSONArray equipment = JSONNode.Parse(json).AsArray;
        _cloudSave.equipments = new List<List<int>>();
        for(int i = 0; i < equipment.Count; i++)
        {
            _cloudSave.equipments.Add(new List<int>());
            for(int j = 0; j < equipment[i].Count; j++)
            {
                _cloudSave.equipments[i].Add(int.Parse(equipment[i][j]));
            }
        }
    }

    /// <summary>
    /// Creates empty world lists up to the given index, then appends the parsed stars to that world
    /// without clearing it. For example, world 2 on an empty list creates three lists and fills the
    /// third.
    /// </summary>
    internal void SetWorldProgress(string json, int world)
    {
        JSONArray levelStars = JSONNode.Parse(json).AsArray;
        if (_cloudSave.passedLevelsStars == null)
        {
            _cloudSave.passedLevelsStars = new List<List<int>>();
        }
        while (_cloudSave.passedLevelsStars.Count <= world)
        {
            _cloudSave.passedLevelsStars.Add(new List<int>());
        }
        for (int i = 0; i < levelStars.Count; i++)
        {
            _cloudSave.passedLevelsStars[world].Add(int.Parse(levelStars[i]));
        }
    }

    /// <summary>
    /// Key names must match the JSON's keys exactly, including case; a missing or non-numeric value
    /// makes int.Parse throw.
    /// </summary>
    internal void SetCloudMission(string json)
    {
        JSONClass mission = JSONNode.Parse(json).AsObject;
        _cloudSave.currMission = int.Parse(mission["currentMission"]);
        _cloudSave.currMissionCounter = int.Parse(mission["currentCounter"]);
    }

    /// <summary>
    /// Each stat key must be present and numeric; the casing of the JSON keys differs from the
    /// SaveClass field names it fills.
    /// </summary>
    internal void SetCloudStats(string json)
    {
        JSONClass stats = JSONNode.Parse(json).AsObject;
        _cloudSave.totalShoots = int.Parse(stats["totalShoots"]);
        _cloudSave.totalGoals = int.Parse(stats["totalGoals"]);
        _cloudSave.TopCornerGoals = int.Parse(stats["topCornerGoals"]);
        _cloudSave.PoleHits = int.Parse(stats["poleHits"]);
        _cloudSave.BestGoalStreak = int.Parse(stats["bestGoalStreak"]);
        _cloudSave.MaxDistGoal = int.Parse(stats["maxDistGoal"]);
        _cloudSave.superShotsDone = int.Parse(stats["superShotsDone"]);
    }

    /// <summary>
    /// Starts a fresh cloud copy; the SetCloud methods fill it and ApplyCloudSave clears it.
    /// </summary>
    internal void CreateCloudData()
    {
        _cloudSave = new SaveClass();
    }

    /// <summary>
    /// Sums stars over all worlds starting at each world's second entry, so the first level of each
    /// world is not counted; e.g. [[3,2,1]] gives 3.
    /// </summary>
    internal int GetAllStars(ref List<List<int>> passedLevelsStars)
    {
        int result = 0;
        for (int i = 0; i < passedLevelsStars.Count; i++)
        {
            for (int j = 1; j < passedLevelsStars[i].Count; j++)
            {
                result += passedLevelsStars[i][j];
            }
        }
        return result;
    }

    /// <summary>
    /// Compares whole-number hearts and max hearts only, so fractional parts are ignored; e.g. 9.6
    /// and 9.2 both compare as 9.
    /// </summary>
    private bool CompareHearts()
    {
        bool result = true;
        if ((int)maxHearts != (int)_cloudSave.maxHearts)
        {
            result = false;
        }
        else if ((int)hearts != (int)_cloudSave.hearts)
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Equal only when both the furthest world and its number of recorded levels match.
    /// </summary>
    private bool CompareMaxProgress()
    {
        bool result = true;
        if (_maxWorld != _cloudSave.MaxWorld)
        {
            result = false;
        }
        else if (GetMaxLevel() != GetCloudMaxLevel())
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Compares only the count of bought items, not which items they are.
    /// </summary>
    private bool CompareEquipment()
    {
        bool result = true;
        if (GetBoughtEquipment(ref _cloudSave.equipments) != GetBoughtEquipment(ref equipments))
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Counts entries of 2 or more in the first four equipment types. Default items set to 3 by
    /// InitializeEquipmentsList count; star-unlocked items at 1 do not.
    /// </summary>
    private int GetBoughtEquipment(ref List<List<int>> equipment)
    {
        int count = 0;
        int typeCount = equipment.Count;
        if (typeCount > 4)
        {
            typeCount = 4;
        }
        for (int i = 0; i < typeCount; i++)
        {
            for(int k=0; k < equipment[i].Count; k++)
            {
                if (equipment[i][k] >= 2)
                {
                    count++;
                }
            }
        }
        return count;
    }

    public int GetBoughtEquipment()
    {
        return GetBoughtEquipment(ref equipments);
    }

    public int GetCloudBoughtEquipment()
    {
        return GetBoughtEquipment(ref _cloudSave.equipments);
    }

    public float GetCloudCoins()
    {
        return _cloudSave.coins;
    }

    public float GetCloudDiamonds()
    {
        return _cloudSave.diamonds;
    }

    public float GetCloudHearts()
    {
        return _cloudSave.hearts;
    }

    public float GetCloudMaxHearts()
    {
        return _cloudSave.maxHearts;
    }

    public int GetCloudAllStars()
    {
        return GetAllStars(ref _cloudSave.passedLevelsStars);
    }

    public int GetCloudMaxWorld()
    {
        return _cloudSave.MaxWorld;
    }

    /// <summary>
    /// Like GetMaxLevel, this is derived from the cloud star list rather than the parsed maxLevel.
    /// </summary>
    public int GetCloudMaxLevel()
    {
        return _cloudSave.passedLevelsStars[_cloudSave.MaxWorld].Count;
    }

    /// <summary>
    /// Checks in this order: stars, hearts, max progress, diamonds, coins and equipment. It logs
    /// the first mismatch and returns false at once, and returns true only when all six agree.
    /// Currencies are compared as whole numbers.
    /// </summary>
    internal bool IsProgressSynchronized()
    {
        bool result = true;
        int starCount = GetAllStars(ref _cloudSave.passedLevelsStars);
        int myStarCount = GetAllStars(ref passedLevelsStars);
        if (starCount != myStarCount)
        {
            Debug.Log("stars desynch");
            result = false;
            return result;
        }
        if (!CompareHearts())
        {
            Debug.Log("hearts desynch");
            result = false;
            return result;
        }
        if (!CompareMaxProgress())
        {
            Debug.Log("maxprogress desynch");
            result = false;
            return result;
        }
        if ((int)_cloudSave.diamonds != (int)diamonds)
        {
            Debug.Log("diamonds desynch");
            result = false;
            return result;
        }
        if ((int)_cloudSave.coins != (int)coins)
        {
            Debug.Log("coins desynch");
            result = false;
            return result;
        }
        if (!CompareEquipment())
        {
            Debug.Log("equipment desynch");
            result = false;
        }
        return result;
    }

    internal void SetCloudSkill(int skill)
    {
        _cloudSave.skillLevel = skill;
    }

    /// <summary>
    /// Keeps the local progress and passes it to DataBaseManager; _cloudSave is left as it is.
    /// </summary>
    public void ChooseLocalSave()
    {
        GameObject.Find("FacebookCanvas").GetComponent<FacebookUIController>().ShowApplyingChanges();
        DataBaseManager.Instance.UpdateUserData(true);
    }

    public void ChooseCloudSave()
    {
        GameObject.Find("FacebookCanvas").GetComponent<FacebookUIController>().ShowApplyingChanges();
        StartCoroutine(ApplyCloudSave());
    }

    /// <summary>
    /// Replaces local progress with the cloud copy: currencies first, the rest after one frame.
    /// _cloudSave is cleared afterwards, so cloud getters need CreateCloudData again before use.
    /// </summary>
    private IEnumerator ApplyCloudSave()
    {
        PlayerPrefs.DeleteKey("LastGiftCollecte");
        coins = _cloudSave.coins;
        diamonds = _cloudSave.diamonds;
        hearts = _cloudSave.hearts;
        maxHearts = _cloudSave.maxHearts;
        superShots = _cloudSave.superShots;
        yield return new WaitForEndOfFrame();
        // The outer lists are copied, but the inner lists are shared with the cloud copy, which is
        // dropped just after.
        passedLevelsStars = new List<List<int>>(_cloudSave.passedLevelsStars);
        // Uses GetAllStars, which skips each world's first entry, unlike the world 0 total
        // computed in InitializeEquipmentsList.
        savedAllStars = GetAllStars(ref _cloudSave.passedLevelsStars);
        equipments = new List<List<int>>(_cloudSave.equipments);
        currMissionCounter = _cloudSave.currMissionCounter;
        currMission = _cloudSave.currMission;
        skillLevel = _cloudSave.skillLevel;
        totalShoots = _cloudSave.totalShoots;
        totalGoals = _cloudSave.totalGoals;
        topCornerGoals = _cloudSave.TopCornerGoals;
        poleHits = _cloudSave.PoleHits;
        bestGoalStreak = _cloudSave.BestGoalStreak;
        maxDistGoal = _cloudSave.MaxDistGoal;
        superShotsDone = _cloudSave.superShotsDone;
        _maxWorld = _cloudSave.MaxWorld;
        _maxLevel = _cloudSave.MaxLevel;
        _cloudSave = null;
        // Refreshes the scene with the new values before writing them to disk.
        yield return DataSynch();
        SaveData();
    }

    /// <summary>
    /// Pushes the loaded values into the scene. The first call also runs the home screen's
    /// first-time actions. It then updates energy and the top bar, refreshes and awaits level data,
    /// sets materials and tells the Facebook canvas the changes are applied. Energy must be
    /// non-null, which every Awake path ensures.
    /// </summary>
    public IEnumerator DataSynch()
    {
        if (!_dataLoaded)
        {
            GameObject.Find("Canvas").GetComponent<HomeStartActionController>().FirstTimeActions();
        }
        LevelSystem level = GameObject.Find("Levels").GetComponent<LevelSystem>();
        energy.SetEnergy((int)hearts, (int)maxHearts);
        _dataLoaded = true;
        TopBarControl.UpdateTopBar();
        GameObject.Find("TopBar").GetComponent<TopBarControl>().UpdateEnergy();
        yield return level.UpdateAllTheThings();
        // The customization manager is found as the eighth child of Canvas, so reordering Canvas
        // children breaks this lookup.
        GameObject.Find("Canvas").transform.GetChild(7).GetComponent<CustomizationManager>().SetMaterials();
        GameObject.Find("FacebookCanvas").GetComponent<FacebookUIController>().ChangesApplied();
    }

    #endregion

    internal bool IsDataLoaded()
    {
        return _dataLoaded;
    }


    #region Save Calass
    /// <summary>save class for private variables that are saved</summary>
    [Serializable]
    private class SaveClass
    {
        /// <summary>
        /// Currencies are kept as plain floats here; the ProtectedFloat fields are assigned to and
        /// from these on save and load.
        /// </summary>
        public float coins;
        public float diamonds;
        public float hearts;
        public float maxHearts;
        public float superShots;
        public List<List<int>> passedLevelsStars;
        public int savedAllStars;
        public int currentStage;
        public List<int> trophys;
        public List<List<int>> equipments;
        public int currMissionCounter;
        public int currMission;
        public List<List<int>> passedLevelsSkillLevel;
        public List<int> lastGoalPoints;
        public int skillLevel;
        public int purchasesDone;
        public bool[] audioBools;
        public int lastVersion;
        public bool adsOff;
        public int totalShoots;
        public int totalGoals;
        public int TopCornerGoals;
        public int PoleHits;
        public int BestGoalStreak;
        public int MaxDistGoal;
        public int superShotsDone;
        /// <summary>
        /// MaxLevel is written, but LoadData derives _maxLevel from the star list instead.
        /// </summary>
        public int MaxWorld;
        public int MaxLevel;
        public SerializableEnergyManager energy;
    }
    #endregion

    #region testing

    /// <summary>used for testing</summary>
    [Serializable]
    public class Testing
    {
        /// <summary>is used to start testing mode (at game start )</summary>
        public bool isTesting;
        /// <summary>number of  already done levels</summary>
        public int currentlevel;
        /// <summary>amount of starts on each level</summary>
        public int starsPerLevel;
        /// <summary>level of the win on each level </summary>
        public int currSkillLevel;
    }
    #endregion

}
