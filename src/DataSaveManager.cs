using System;

/// <summary>
/// The save of earlier versions (systemFileG.octo); DataSaver.DataSaveManagerConversion reads it
/// once into the current save and deletes it.
/// </summary>
public class DataSaveManager
{
    /// <summary>The old save's fields, as the conversion reads them.</summary>
    [Serializable]
    public class SaveManager
    {
        public float coins;
        public float diamonds;
        public float lives;
        public float maxlives;
        public float superShots;
        /// <summary>best score per level, 0 for a level not played</summary>
        public int[] BestPerLevel;
        /// <summary>progress on the current mission</summary>
        public int MissionInt;
        /// <summary>the current mission</summary>
        public int MissionNumber;
        public int purchasesDone;
        /// <summary>[0]=audio [1]=sfx</summary>
        public bool[] AudioBoolss;
        public bool AdsOff;
        public int totalShoots;
        public int totalGoals;
        public int TopCornerGoals;
        public int PoleHits;
        public int BestGoalStreak;
        public int MaxDistGoal;
        public int superShotsDone;
    }
}
