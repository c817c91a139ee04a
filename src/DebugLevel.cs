/*
 * Copies one inspector-set Level entry into the LevelData component on this GameObject and returns
 * that same component. It fills the same fields LevelSystem.SendData writes for a clicked level,
 * except that GKLevel is taken straight from the entry rather than from the level index, and
 * LevelInt is left as it is.
 */
using UnityEngine;

public class DebugLevel : MonoBehaviour {

	public LevelSystem.Level debugLevelData;

	public bool _isDebug=false;

	public LevelData GetDebugLevelData()
	{
		// The fields are written into the component itself, so any other code holding this
		// LevelData sees the same values.
		LevelData data = GetComponent<LevelData>();
			if(debugLevelData.gameLimit == LevelSystem.GameLimit.timer)
				data.IsTimer = true;
			else
				data.IsTimer = false;
			

			if (debugLevelData.scoreType == LevelSystem.ScoreType.points)
				data.IsPoints = true;
			else
				data.IsPoints = false;


			// Shot-limited levels keep maxShots as it is, and timer levels triple it, so a
			// maxShots of 5 becomes 15.
			if (debugLevelData.gameLimit == LevelSystem.GameLimit.shots)
				data.MaxShots = debugLevelData.maxShots;
			else
				data.MaxShots = debugLevelData.maxShots * 3; 



			data.GoldRew = debugLevelData.goldReward;
			data.SilverRew = debugLevelData.silverReward;
			data.BronzeRew = debugLevelData.bronzeReward;

			data.GoldReq = debugLevelData.star3Req;
			data.SilverReq = debugLevelData.star2Req;
			data.BronzeReq = debugLevelData.star1Req;

			data.Cost = debugLevelData.cost;

			data.SelectedGameMode = ((int)debugLevelData.selectedGameMode);


			data.GKLevel = debugLevelData.GKLevel;
			data.isWallKick = debugLevelData.wall;
			data.checkpointnumber = debugLevelData.checkPointNumber;

			if (debugLevelData.selectedGameMode == LevelSystem.GameMode.dianaMobile)
			{
				data.DianaMobile = true;
			}
			else
			{
				data.DianaMobile = false;
			}

			if (debugLevelData.selectedGameMode == LevelSystem.GameMode.tournament)
			{
				data.Tournament = true;
			}
			else
			{
				data.Tournament = false;
			}

		return data;
	}
}
