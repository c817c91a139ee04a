/*
 * Drives the level map for the current stage. It reads saved progress from DataSaver, computes
 * star thresholds, paints each level and checkpoint button, and passes the clicked level's
 * settings to the scene's LevelData object. Start seeds the skill settings. UpdateAllTheThings,
 * run as a coroutine, calls FixList before SetupLevels so GetStarReq finds stored skill levels,
 * waits a frame, and then sets up gifts and checkpoints, which read the grades and completedLevels
 * that SetupLevels has just written. SendData and SendReseetData are click handlers that depend on
 * that prepared state, including activeCheckPoints.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LevelSystem : MonoBehaviour {

	#region Public Lines

	/// <summary>
	/// Indexed by level number, in parallel with references.levelTransforms; index 0 pairs with the
	/// seed entry of the saved stars list.
	/// </summary>
	public Level[] levelData;

	public CheckPoint[] checkPointData;

	public References references;

	public SegmentationVariables settings;

	public GiftScript[] gifts;
	#endregion
	

	#region Private Lines
	/// <summary>
	/// Cache the first active gift found by GetNextGift, so SendData can open that gift instead of
	/// the level.
	/// </summary>
	private int _nextGiftLevel = 0;
	private int _nextGiftIndex = 0;
	#endregion
	

	#region LifeCycle
	public void Start () 
	{
		// Clamped to 9, the top of the Range on SegmentationVariables.skillLevel, because
		// GetStarReq uses it to index learningCurveModifiers.
		settings.skillLevel = DataSaver.instance.skillLevel;
		// This is the stage's saved skill list itself, not a copy, so entries appended later by
		// FixList or AddNewPermanentSkillLevel are visible to GetStarReq.
		settings.oldCurveLevels = DataSaver.instance.passedLevelsSkillLevel [DataSaver.instance.currentStage];
		if(settings.skillLevel > 9)
		{
			settings.skillLevel = 9;
		}

		if (DataSaver.instance.IsDataLoaded())
		{
			StartCoroutine(DataSaver.instance.DataSynch());
		}
	}
	public IEnumerator UpdateAllTheThings()
	{
		if (DataSaver.instance.GetMaxLevel() <= 2)
		{
			GameObject.Find("Canvas").GetComponent<HomeStartActionController>().StartActions();
		}

		// FixList must run first so that every level already in the stars list has a stored skill
		// level when SetupLevels computes thresholds.
		FixList();
		SetupLevels();

		yield return new WaitForEndOfFrame();
		// SetupCheckpoints reads the level grades and DataSaver.completedLevels that SetupLevels
		// wrote above, so it must come after SetupLevels.
		SetGifts();
		SetupCheckpoints();

		LevelUpSkillLevel();


		TopBarControl.UpdateTopBar();
		
		// Shows the life prompt when the next unplayed level costs more hearts than the player
		// has; the != check skips the lookup when the max level equals the level count.
		if(DataSaver.instance.GetMaxLevel() != levelData.Length && levelData[DataSaver.instance.GetMaxLevel()].cost > DataSaver.instance.hearts)
			references.LifeFloatingItem.SetActive(true);

		// When the stars list covers every level, the stage counts as finished: the travel window
		// opens and, if the next stage has no entry yet, that stage is seeded with a single 3 (the
		// same seed SetupLevels uses) and the current skill level.
		if (levelData.Length <= DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage].Count) {
			references.travelWindow.SetActive(true);
			Debug.Log (DataSaver.instance.passedLevelsStars.Count + "   "+DataSaver.instance.currentStage);

			if (DataSaver.instance.passedLevelsStars.Count <= DataSaver.instance.currentStage + 1) {
				DataSaver.instance.passedLevelsStars.Add (new List<int> { 3 });
				DataSaver.instance.passedLevelsSkillLevel.Add (new List<int> { DataSaver.instance.skillLevel });
			}
				
			Debug.Log (DataSaver.instance.passedLevelsStars.Count + "   "+DataSaver.instance.currentStage);
		}
	}
	#endregion LifeCycle
	#region Private methods
	/// <summary>
	/// Pads the stage's skill list to the length of its stars list, giving each missing index i the
	/// value i/6 capped at 7. For example, with 20 stars entries and 14 skill entries, indexes 14
	/// to 19 get 2, 2, 2, 2, 3 and 3.
	/// </summary>
	void FixList()
	{
		if (DataSaver.instance.passedLevelsSkillLevel [DataSaver.instance.currentStage].Count < DataSaver.instance.passedLevelsStars [DataSaver.instance.currentStage].Count)
		{
			int skillLevel = 0;
			for (int i = DataSaver.instance.passedLevelsSkillLevel [DataSaver.instance.currentStage].Count; i < DataSaver.instance.passedLevelsStars [DataSaver.instance.currentStage].Count; i++)
			{
				skillLevel = i / 6;
				if(skillLevel > 7)
				{
					skillLevel = 7;
				}
				DataSaver.instance.passedLevelsSkillLevel [DataSaver.instance.currentStage].Add (skillLevel);

			}
		}
	}
	void SetGifts()
	{
		// The LastGiftCollecte key is seeded with the current max level only when it is absent, so
		// later runs keep the stored value.
		if(!PlayerPrefs.HasKey("LastGiftCollecte"))
		{
			PlayerPrefs.SetInt("LastGiftCollecte", DataSaver.instance.GetMaxLevel());
		}

		for (int i = 0; i < gifts.Length; ++i)
		{
			gifts[i].SetGift();
		}
		// Each gift refreshes itself first, so this scan of the isActive flags sees their updated
		// state.
		_nextGiftLevel = GetNextGift();
		Debug.Log("Level next gift: " + _nextGiftLevel);
	}

	/// <summary>
	/// Returns rewardLevel of the first active gift in array order and stores its index; when no
	/// gift is active it returns 0 and leaves _nextGiftIndex unchanged.
	/// </summary>
	int GetNextGift()
	{
		bool found=false;
		int rewardLevel = 0;
		for (int i = 0; i < gifts.Length&&found==false; ++i)
		{
			if (gifts[i].isActive == true)
			{
				rewardLevel = gifts[i].rewardLevel;
				found = true;
				_nextGiftIndex = i;
			}
		}
		return(rewardLevel);
	}

	void SetupLevels()
	{
		// The totals are rebuilt from scratch on every call, since the loop below only adds to
		// them.
		DataSaver.instance.allStars = 0;
		DataSaver.instance.completedLevels = 0;
		int levelsAmount = 0;
		// An empty stage gets a seed 3 at index 0, so Count is at least 1; with only the seed
		// present, the loop is skipped and level 1 is set up below as the next level.
		if(DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage].Count == 0)
		{
			DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage].Add(3);
		}
	
		levelsAmount = DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage].Count;

		Debug.Log("levels amount: " + levelsAmount+" stage: "+DataSaver.instance.currentStage);
		// For each saved level from 1 upward: recompute its thresholds, count it as completed if
		// it has a star, then either paint it by star count or stop at the first locked level.
		for (int i = 1; i < levelsAmount; ++i)
		{
			int tempStar = 0;
			tempStar = DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage][i];

			levelData[i].star1Req = GetStarReq(i, 0);
			levelData[i].star2Req = GetStarReq(i, 1);
			levelData[i].star3Req = GetStarReq(i, 2);


			if(tempStar >= 1)
			{
				DataSaver.instance.completedLevels++;
			}

			bool isLocked = true;
			// completedLevels grows as the loop runs, so level i is unlocked only if at most one
			// of levels 1 to i has zero stars. With stars [0,0], level 1 passes (0 >= 0) and level
			// 2 fails (0 >= 1).
			if(DataSaver.instance.completedLevels >= i-1)
			{
				isLocked = false;
			}

			if(isLocked == false)
			{

				
				
				// Saved stars map to grades as 1, 2, or 3 and above, and each adds the same number
				// to allStars. A value below 1 marks a played but unstarred level, which gets the
				// selected look and plays its animation.
				if(tempStar >= 1 && tempStar < 2)
				{
					levelData[i].grade = 1;
					DataSaver.instance.allStars++;
					references.levelTransforms[i].GetChild(0).GetComponent<Image>().sprite = references.upPartNormal;
					references.levelTransforms[i].GetChild(1).GetComponent<Image>().sprite = references.downPartStars1;
					levelData[i].starsGot = 1;
					
				}else if(tempStar >= 2 && tempStar < 3)
				{
					levelData[i].grade = 2;
					DataSaver.instance.allStars+=2;
					references.levelTransforms[i].GetChild(0).GetComponent<Image>().sprite = references.upPartNormal;
					references.levelTransforms[i].GetChild(1).GetComponent<Image>().sprite = references.downPartStars2;
					levelData[i].starsGot = 2;
					
				}else if(tempStar >= 3)
				{
					levelData[i].grade = 3;
					DataSaver.instance.allStars+=3;
					// Every twelfth level with three stars also shows the gold cup inside its
					// lower part.
					if(i%12 == 0 && i != 0)
					{
						references.levelTransforms[i].GetChild(1).GetChild(0).GetComponent<Image>().sprite = references.goldCup;
					}
					references.levelTransforms[i].GetChild(0).GetComponent<Image>().sprite = references.upPartGold;
					references.levelTransforms[i].GetChild(1).GetComponent<Image>().sprite = references.downPartStars3;
					levelData[i].starsGot = 3;
					
				}else if(tempStar < 1)
				{
					levelData[i].grade = 0;
					references.levelTransforms[i].gameObject.GetComponent<Animation>().Play();
					references.levelTransforms[i].GetChild(0).GetComponent<Image>().sprite = references.upPartSelected;
					references.levelTransforms[i].GetChild(1).GetComponent<Image>().sprite = references.downPartStars0;			
					levelData[i].starsGot = 0;
				}

				
				references.levelTransforms[i].GetComponent<Button>().interactable = true;
				references.levelTransforms[i].GetChild(0).GetChild(0).gameObject.SetActive(true);
				references.levelTransforms[i].GetChild(0).GetChild(0).GetComponent<Text>().text = ""+i;
			}else
			{
				// At the first locked level, stores the skill level for the previous level and
				// sets i to levelsAmount, which ends the loop.
				AddNewPermanentSkillLevel(i-1);
				i = levelsAmount;
			}
		}
		// If the stage has levels left, the entry just after the last saved one becomes the next
		// playable level with zero stars and fresh thresholds; this also runs when the loop
		// stopped early.
		if(DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage].Count < levelData.Length)
		{
			levelData[levelsAmount].grade = 0;

			references.levelTransforms[levelsAmount].gameObject.GetComponent<Animation>().Play();
			references.levelTransforms[levelsAmount].GetChild(0).GetComponent<Image>().sprite = references.upPartSelected;
			references.levelTransforms[levelsAmount].GetChild(1).GetComponent<Image>().sprite = references.downPartStars0;	
			levelData[levelsAmount].starsGot = 0;
			references.levelTransforms[levelsAmount].GetChild(0).GetChild(0).gameObject.SetActive(true);
			references.levelTransforms[levelsAmount].GetChild(0).GetChild(0).GetComponent<Text>().text = ""+levelsAmount;
			references.levelTransforms[levelsAmount].GetComponent<Button>().interactable = true;

			levelData[levelsAmount].star1Req = GetStarReq(levelsAmount, 0);
			levelData[levelsAmount].star2Req = GetStarReq(levelsAmount, 1);
			levelData[levelsAmount].star3Req = GetStarReq(levelsAmount, 2);
		}
	}

	/// <summary>
	/// Click handler for a level. If the clicked level is the pending gift's level and that gift is
	/// still active, it opens the gift window and stops. Otherwise it writes the level's settings
	/// into the scene's LevelData and refreshes the details window.
	/// </summary>
	public void SendData(int levelInt)
	{
		references.clickSound.Play();
		Debug.Log("level " + levelInt);

		if (_nextGiftLevel == levelInt && gifts[_nextGiftIndex].isActive == true)
		{
			gifts [_nextGiftIndex].StartWindow();
			return; 
		}
		// Levels assigned to a checkpoint numbered below activeCheckPoints become free. The cost
		// of 0 is written into levelData itself, so it stays for the rest of this component's
		// life.
		if (levelData[levelInt].checkPointNumber < DataSaver.instance.activeCheckPoints)
		{
			levelData [levelInt].cost = 0;
		}

		LevelData data = GameObject.Find("LevelData").GetComponent<LevelData>();
		references.window.SetActive(true);
		data.LevelInt = levelInt;
		
		
		
		if(levelData[levelInt].gameLimit == GameLimit.timer)
			data.IsTimer = true;
		else
			data.IsTimer = false;
		

		if (levelData[levelInt].scoreType == ScoreType.points)
			data.IsPoints = true;
		else
			data.IsPoints = false;


		if (levelData[levelInt].gameLimit == GameLimit.shots)
			data.MaxShots = levelData[levelInt].maxShots;
		else
			data.MaxShots = levelData[levelInt].maxShots * 3; //Tres oportunidades por goal.


		data.GoldRew = levelData[levelInt].goldReward;
		data.SilverRew = levelData[levelInt].silverReward;
		data.BronzeRew = levelData[levelInt].bronzeReward;

		data.GoldReq = levelData[levelInt].star3Req;
		data.SilverReq = levelData[levelInt].star2Req;
		data.BronzeReq = levelData[levelInt].star1Req;

		data.Cost = levelData[levelInt].cost;

		data.SelectedGameMode = ((int)levelData[levelInt].selectedGameMode);


		// GKLevel is derived from the index, not from the Level entry: level 37 gives 3, and
		// levels 100 and above give 10.
		if (levelInt < 100)
		{
			data.GKLevel = levelInt / 10; 
        }
		else
		{
			data.GKLevel = 10;
        }

		data.isWallKick = levelData [levelInt].wall;
		data.checkpointnumber = levelData [levelInt].checkPointNumber;
		if(levelData[levelInt].selectedGameMode == GameMode.dianaMobile)
		{
			data.DianaMobile = true;
		}else
		{
			data.DianaMobile = false;
		}
		if (levelData[levelInt].selectedGameMode == GameMode.tournament)
		{
			data.Tournament = true;
		}
		else
		{
			data.Tournament = false;
		}

		// Records the stars the level had before play, so AddNewPermanentSkillLevel can detect a
		// first completion (0 before, more than 0 after).
		ChestRewardController.previousStars = levelData[levelInt].starsGot;
		

		references.window.GetComponent<LevelDetails>().ReciveUpdateData();
	}

	/// <summary>
	/// Rebuilds checkpoint data from the scene: each checkpoint's first level comes from its
	/// transform name, it claims the next run of levels, and it is unlocked by the same
	/// completedLevels rule as levels. A second pass counts the unlocked checkpoints and paints
	/// each one by its lowest level grade.
	/// </summary>
	void SetupCheckpoints()
	{
		DataSaver.instance.activeCheckPoints = 0;
		for (int i = 0; i < checkPointData.Length; ++i)
		{
			checkPointData[i].lowestGrade = 5;
			checkPointData[i].CheckPointNumber = i+1;
			// CheckPointInt is parsed from the name starting at character 12, taking 1, 2 or 3
			// digits for names of length 14, 15 or 16; any other length leaves the field
			// unchanged.
			if (references.checkpointsTransforms[i].gameObject.name.Length == 14)
			{
				checkPointData[i].CheckPointInt = int.Parse(references.checkpointsTransforms[i].gameObject.name.Substring(12, 1));
			}
			else if (references.checkpointsTransforms[i].gameObject.name.Length == 15)
			{
				checkPointData[i].CheckPointInt = int.Parse(references.checkpointsTransforms[i].gameObject.name.Substring(12, 2));
			}
			else if (references.checkpointsTransforms[i].gameObject.name.Length == 16)
			{
				checkPointData[i].CheckPointInt = int.Parse(references.checkpointsTransforms[i].gameObject.name.Substring(12, 3));
			}





			// Overwrites NextObjects with consecutive level numbers starting at CheckPointInt
			// while keeping its count. With CheckPointInt 7 and six entries, y2 runs from 6 to 11
			// and the list becomes 7 to 12. Each of those levels is tagged with this checkpoint's
			// number, and the lowest grade among them is kept.
			for (int j = checkPointData[i].NextObjects.Count, y2 = checkPointData[i].CheckPointInt -1; y2 < j + checkPointData[i].CheckPointInt-1; ++y2)
			{
				if (y2 - checkPointData[i].CheckPointInt + 1 >= 0)
				{
					checkPointData[i].NextObjects[y2 - checkPointData[i].CheckPointInt + 1] = (y2 + 1);

					if (levelData[checkPointData[i].NextObjects[y2 - checkPointData[i].CheckPointInt + 1]].grade <
						checkPointData[i].lowestGrade)
					{
						checkPointData[i].lowestGrade = levelData[checkPointData[i].NextObjects[y2 - checkPointData[i].CheckPointInt + 1]].grade;
					}

					levelData[checkPointData[i].NextObjects[y2 - checkPointData[i].CheckPointInt + 1]].checkPointNumber = checkPointData[i].CheckPointNumber; 
				}
			}


			// Uses the same rule as levels: the checkpoint unlocks once completedLevels reaches
			// CheckPointInt - 1.
			if(DataSaver.instance.completedLevels >= checkPointData[i].CheckPointInt-1)
			{
				checkPointData[i].locked = false;
			}else
			{
				checkPointData[i].locked = true;
			}

		}


		// activeCheckPoints is the count of unlocked checkpoints. A lowestGrade still at 5, or at
		// any value outside 0 to 3, leaves the sprites as they are.
		for (int i = 0; i < checkPointData.Length; ++i)
		{
			if(checkPointData[i].locked == false)
			{
				DataSaver.instance.activeCheckPoints ++;

				if(checkPointData[i].lowestGrade == 0)
				{
					references.checkpointsTransforms[i].GetChild(1).GetComponent<Image>().sprite = references.NormalUp;
					references.checkpointsTransforms[i].GetChild(0).GetComponent<Image>().sprite = references.downPartStars0;
				}else if(checkPointData[i].lowestGrade == 1)
				{
					references.checkpointsTransforms[i].GetChild(1).GetComponent<Image>().sprite = references.NormalUp;
					references.checkpointsTransforms[i].GetChild(0).GetComponent<Image>().sprite = references.downPartStars1;
				}else if(checkPointData[i].lowestGrade == 2)
				{
					references.checkpointsTransforms[i].GetChild(1).GetComponent<Image>().sprite = references.NormalUp;
					references.checkpointsTransforms[i].GetChild(0).GetComponent<Image>().sprite = references.downPartStars2;
				}else if(checkPointData[i].lowestGrade == 3)
				{
					references.checkpointsTransforms[i].GetChild(1).GetComponent<Image>().sprite = references.NormalUp;
					references.checkpointsTransforms[i].GetChild(0).GetComponent<Image>().sprite = references.downPartStars3;
				}


			}
		}

	}

	/// <summary>
	/// Opens the lives reset only when the checkpoint is unlocked, hearts are below maxHearts, and
	/// its number equals the count of unlocked checkpoints. It passes the checkpoint's level list
	/// and first level.
	/// </summary>
	public void SendReseetData(int currCheckpoint)
	{
		Debug.Log(currCheckpoint);
		if(checkPointData[currCheckpoint].locked == false)
		{
			Debug.Log("TuMadre");
		}


		if(checkPointData[currCheckpoint].locked == false && DataSaver.instance.hearts != DataSaver.instance.maxHearts && DataSaver.instance.activeCheckPoints == checkPointData[currCheckpoint].CheckPointNumber)
		{
			references.LivesResetorOne.SetActive(true);
			references.LivesResetor.GetComponent<LivesReset>().ResetLives(checkPointData[currCheckpoint].NextObjects,  checkPointData[currCheckpoint].CheckPointInt);
		}




	}
	/// <summary>
	/// Returns the score needed for star 0, 1 or 2. It uses the skill level stored for the level
	/// (capped at 9), or the current one if none is stored, and multiplies maxShots by base points
	/// and by the difficulty, skill-curve and per-star modifiers. The result is floored to a
	/// multiple of 25: 5 shots × 100 × 0.8 × 0.9 × 0.7 = 252, which becomes 250.
	/// </summary>
	private int GetStarReq(int levelInt, int starNumber)
	{
		int skillLevel = 0;
		if (levelInt < settings.oldCurveLevels.Count)
		{
			if (settings.oldCurveLevels[levelInt] < 9)
				skillLevel = settings.oldCurveLevels[levelInt];
			else
				skillLevel = 9;
		}
		else
		{
			skillLevel = settings.skillLevel;
		}



		float requirement = 0.0f;

		switch (levelData[levelInt].selectedGameMode)
		{
		case GameMode.freeKick:
			// starsModifiers holds three entries per difficulty tier, indexed as starNumber + 3 ×
			// tier.
			requirement = levelData[levelInt].maxShots * 100f * settings.difficultyModifiers[settings.levelingDifficulty[levelInt]] * settings.learningCurveModifiers[skillLevel] * settings.starsModifiers[starNumber + 3*settings.levelingDifficulty[levelInt]];

			requirement = (int)(requirement / 25f) * 25;
			break;
		case GameMode.penalty:
			requirement = levelData[levelInt].maxShots * 100f * settings.difficultyModifiers[settings.levelingDifficulty[levelInt]] * settings.learningCurveModifiers[skillLevel] * settings.starsModifiers[starNumber + 3*settings.levelingDifficulty[levelInt]];

			requirement = (int)(requirement / 25f) * 25;
			break;
		case GameMode.palo:
			requirement = levelData[levelInt].maxShots * 100f * settings.difficultyModifiers[settings.levelingDifficulty[levelInt]] * settings.learningCurveModifiers[skillLevel] * settings.starsModifiers[starNumber + 3*settings.levelingDifficulty[levelInt]];

			requirement = (int)(requirement / 25f) * 25;
			break;
		case GameMode.dianaStatic:
			// dianaStatic uses a base of 150 points per shot, and circles below uses 200.
			requirement = levelData[levelInt].maxShots * 150f * settings.difficultyModifiers[settings.levelingDifficulty[levelInt]] * settings.learningCurveModifiers[skillLevel] * settings.starsModifiers[starNumber + 3*settings.levelingDifficulty[levelInt]];

			requirement = (int)(requirement / 25f) * 25;
			break;
		case GameMode.circles:
			requirement = levelData[levelInt].maxShots * 100f * 2 * settings.difficultyModifiers[settings.levelingDifficulty[levelInt]] * settings.learningCurveModifiers[skillLevel] * settings.starsModifiers[starNumber + 3*settings.levelingDifficulty[levelInt]];

			requirement = (int)(requirement / 25f) * 25;
			break;
		case GameMode.goalSpot:
			requirement = levelData[levelInt].maxShots * 100f * settings.difficultyModifiers[settings.levelingDifficulty[levelInt]] * settings.learningCurveModifiers[skillLevel] * settings.starsModifiers[starNumber + 3*settings.levelingDifficulty[levelInt]];

			requirement = (int)(requirement / 25f) * 25;
			break;
		case GameMode.dianaMobile:
			requirement = levelData[levelInt].maxShots * 100f * settings.difficultyModifiers[settings.levelingDifficulty[levelInt]] * settings.learningCurveModifiers[skillLevel] * settings.starsModifiers[starNumber + 3*settings.levelingDifficulty[levelInt]];

			requirement = (int)(requirement / 25f) * 25;
			break;
		// Modes with no formula (tournament and boxTakeDown) return the thresholds already stored
		// on the level entry.
		default:
			if (starNumber == 0)
				return levelData[levelInt].star1Req;
			else if (starNumber == 1)
				return levelData[levelInt].star2Req;
			else if (starNumber == 2)
				return levelData[levelInt].star3Req;
			else
				requirement = 0;
			break;
		}



        if (levelInt == 78)
        {
            Debug.Log(requirement);
        }
        return ((int)requirement);
	}

	/// <summary>
	/// Below skill 9, sums the last ten goal scores; reaching skillLevelUpReq for the saved skill
	/// level raises it by one, clears the ten scores so the next rise needs new play, and saves.
	/// </summary>
	void LevelUpSkillLevel()
	{
		if (settings.skillLevel < 9)
		{
			int tempTotal = 0;

			for (int i = 0; i < 10; i++)
			{
				tempTotal = tempTotal + DataSaver.instance.lastGoalPoints[i];
			}

			if (tempTotal >= settings.skillLevelUpReq[DataSaver.instance.skillLevel])
			{
				DataSaver.instance.skillLevel = DataSaver.instance.skillLevel + 1;
				for (int i = 0; i < 10; i++)
				{
					DataSaver.instance.lastGoalPoints[i] = 0;
				}
				DataSaver.instance.SaveData();

			}

			if (DataSaver.instance.skillLevel <= 9)
			{
				settings.skillLevel = DataSaver.instance.skillLevel;
			}
		}
		else
		{
			settings.skillLevel = 9;
		}
	}

	void AddNewPermanentSkillLevel(int levelInt)
	{
		// Appends the current skill level only when the last played level went from zero stars to
		// some, so each level's skill level is stored on its first completion.
		if (ChestRewardController.previousStars == 0 && ChestRewardController.currentStars > 0)
		{
			DataSaver.instance.passedLevelsSkillLevel[DataSaver.instance.currentStage].Add(settings.skillLevel);
			Debug.Log("Added permanent skill level:" + settings.skillLevel + "  at level:" + levelInt);
		}
		// Data is saved on every call, and the skill is pushed to the database when a Facebook
		// user is logged in.
		DataSaver.instance.SaveData();
		if (FacebookManager.Instance.IsUserLogged())
		{
			DataBaseManager.Instance.UpdateUserSkill();
		}
	}
	#endregion

	#region Declarations
	public enum GameLimit { shots = 0, timer = 1 };
	public enum GameMode { freeKick = 0, penalty = 1, tournament = 2, palo = 3, dianaStatic = 4, boxTakeDown = 5, circles = 6, goalSpot = 7, dianaMobile = 8 };
	public enum ScoreType { points = 0, goals = 1 };

	[System.Serializable]
	public class Level
	{
		public GameMode selectedGameMode;
		public GameLimit gameLimit;
		public ScoreType scoreType;

		public int maxShots;
		public int cost;
		public int GKLevel;
		public bool wall;
			
		public int goldReward;
		public int silverReward;
		public int bronzeReward;
		[HideInInspector]
		public int star3Req;
		[HideInInspector]
		public int star2Req;
		[HideInInspector]
		public int star1Req;
		[HideInInspector]
		public int grade;
		[HideInInspector]
		public int starsGot;
		[HideInInspector]
		public int checkPointNumber;
	}

	[System.Serializable]
	public class CheckPoint
	{
		/// <summary>
		/// Starts with one entry. SetupCheckpoints overwrites the values but keeps the count, so
		/// the list length sets how many levels the checkpoint spans.
		/// </summary>
		public List<int> NextObjects = new List<int>(){6};
		public bool locked;
		public int CheckPointInt;
		public int CheckPointNumber;
		/// <summary>
		/// Reset to 5 before each scan, so that any level grade from 0 to 3 replaces it.
		/// </summary>
		public int lowestGrade;


	}

	[System.Serializable]
	public class References
	{

		[Header(" -Levels")]
		public Sprite upPartLocked; 
		public Sprite upPartNormal;
		public Sprite upPartGold;
		public Sprite upPartSelected; 
		public Sprite downPartStars0;
		public Sprite downPartStars1;
		public Sprite downPartStars2;
		public Sprite downPartStars3;
		public Sprite goldCup;
		public GameObject window;

		[Header(" -CheckPoints")]
		public Sprite NormalUp;

		public AudioSource clickSound;
		public GameObject LifeFloatingItem;
		public GameObject LivesResetor;
		public GameObject LivesResetorOne;
		public GameObject OnClickSetActiv;
		public GameObject travelWindow;
		public Transform[] levelTransforms;
		public Transform[] checkpointsTransforms;




	}

	[System.Serializable]
	public class SegmentationVariables
	{
		[Range(0, 9)]
		public int skillLevel;
		public List<int> oldCurveLevels = new List<int>{ 0 };
		[Range(0, 5)]
		public int[] levelingDifficulty;
		[Range(0.5f, 1.0f)]
		public float[] starsModifiers;
		[Range(0.5f, 1.0f)]
		public float[] difficultyModifiers;
		[Range(0f, 1f)]
		public float[] learningCurveModifiers;
		public int[] skillLevelUpReq;
	}
	#endregion
}
