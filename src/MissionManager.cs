/*
 * A plain singleton, not a component, that holds the Facebook mission flags, the mission list and
 * per-fish kill counts. On first use, GetInstance loads the three flags from PlayerPrefs, writing
 * false for any missing key. savePlayerSaveModel writes the flags back as 0 or 1. checkAllMission
 * sets Status to 1 on unfinished missions whose kill thresholds are passed. resetAllMission sets
 * every status and count back to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager  {

    /// <summary>
    /// Other classes change playerData directly; those changes persist only after
    /// savePlayerSaveModel is called.
    /// </summary>
    public PlayerSaveModel playerData = new PlayerSaveModel();

    [SerializeField]
    public Dictionary<int, MissionModel> listMission = new Dictionary<int, MissionModel>();

    [SerializeField]
    public Dictionary<int, int> listFishDie = new Dictionary<int, int>();
	
	private static MissionManager Instance = null;
	
	
	
	public static MissionManager GetInstance()
	{
		if (Instance == null)
		{
			Instance = new MissionManager();
			Instance.MissonManagerInit();
			Instance.getPlayerSaveModel();
		}
		return Instance;
	}
	


    public void MissonManagerInit()
    {
        MPHelper.DebugLog("listfish :" + listFishDie.Count);
    }

    public void getPlayerSaveModel()
    {
        if (PlayerPrefs.HasKey("ShareFb"))
        {
            // Any nonzero stored value reads as true.
            playerData.shareFb = PlayerPrefs.GetInt("ShareFb")== 0? false : true;
        }
        else
        {
            playerData.shareFb = false;
            PlayerPrefs.SetInt("ShareFb", System.Convert.ToInt32(playerData.shareFb));
        }

        if (PlayerPrefs.HasKey("SyncFb"))
        {
            playerData.SyncFb = PlayerPrefs.GetInt("SyncFb") == 0 ? false : true;
        }
        else
        {
            playerData.SyncFb = false;
            PlayerPrefs.SetInt("SyncFb", System.Convert.ToInt32(playerData.SyncFb));
        }

        if (PlayerPrefs.HasKey("InvitedFb"))
        {
            playerData.invited = PlayerPrefs.GetInt("InvitedFb") == 0 ? false : true;
        }
        else
        {
            playerData.invited = false;
            PlayerPrefs.SetInt("InvitedFb", System.Convert.ToInt32(playerData.invited));
        }
    }

    public void savePlayerSaveModel()
    {
        PlayerPrefs.SetInt("ShareFb", System.Convert.ToInt32(playerData.shareFb));
        PlayerPrefs.SetInt("SyncFb", System.Convert.ToInt32(playerData.SyncFb));
        PlayerPrefs.SetInt("InvitedFb", System.Convert.ToInt32(playerData.invited));
        
    }

    public void UpdateFishShot(int fishtID)
    {
        // The indexer throws if the fish ID has no entry, so a count must exist for a fish before
        // its kills are recorded.
        int shot = listFishDie[fishtID];
        shot = shot + 1;
        listFishDie[fishtID] = shot;
    }

    public void checkAllMission()
    {
        foreach (var _mission in listMission)
        {
            MissionModel mission = _mission.Value;
            if (mission.Status == 0)
            {
                checkMissionID(mission);
            }
        }
    }

    void checkMissionID(MissionModel mission)
    {

        // Missions 1, 4, 8, 9 and 10 are never completed here. Every test is strict, so exactly 50
        // kills of fish 16 does not complete mission 2; 51 does. Each fish ID that is read needs
        // an entry in listFishDie.
        switch (mission.Id)
        {
            case 1:
                break;
            //Tiêu diệt 50 con ghép đôi nhỏ
            case 2:
                if (listFishDie[16] > 50)
                {
                    mission.Status = 1;
                }
                break;
            //Tiêu diệt 10 con cá sấu rồng
            case 3:
                if (listFishDie[7] > 10)
                {
                    mission.Status = 1;
                }
                break;
            case 4:
                break;
            //Tiêu diệt 50 cá tốc độ
            case 5:
                // The counts for fish 13, 14 and 15 are added together; for example, 20 + 20 + 11
                // = 51 completes the mission.
                if (listFishDie[13] + listFishDie[14] + listFishDie[15] > 50){
                    mission.Status = 1;
                    break;
                }
                break;


            case 6:
                if (listFishDie[120] > 0){
                    mission.Status = 1;
                    break;
                }
                break;
            case 7:
                if (listFishDie[140] + listFishDie[141] > 0){
                    mission.Status = 1;
                    break;
                }
                break;


            case 8:
                break;
            case 9:
                break;
            case 10:
                break;
        }
    }

    public void resetPlayerSaveData()
    {
        // SyncFb is left unchanged, so a linked account stays marked as linked.
        playerData.shareFb = false;
        playerData.invited = false;
        savePlayerSaveModel();
    }

    public void resetAllMission()
    {
        foreach (var _mission in listMission)
        {
            MissionModel mission = _mission.Value;
            if (mission.Status > 0)
            {
                mission.Status = 0;
            }
        }

        // The keys are copied first because setting values through the indexer while enumerating
        // the dictionary's own key collection can invalidate the enumerator.
        foreach (int _fishID in new List<int>(listFishDie.Keys))
        {
            if (listFishDie[_fishID] > 0)
            {
                listFishDie[_fishID] = 0;
            }
        }
    }


}
