/*
 * Holds one level's settings in public fields and keeps its object alive across scene loads.
 * LevelDetails reads these fields from the object named LevelData.
 */
using UnityEngine;

public class LevelData : MonoBehaviour {
    
    public int SelectedGameMode;
    public int LevelInt;
    public bool IsTimer;
    public bool IsPoints;
    public int MaxShots;
    public int GoldRew;
    public int SilverRew;
    public int BronzeRew;
    public int GoldReq;
    public int SilverReq;
    public int BronzeReq;
    public int Best;
    public int Cost;
    public bool isWallKick;
    public int GKLevel;
    public int checkpointnumber;
    public bool DianaMobile;
    public bool Tournament;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
