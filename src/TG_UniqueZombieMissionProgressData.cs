/// <summary>
/// Pairs a challenge's save entry with its template from the mission library and decides at load
/// time whether it is already done. Each requirement's statistic key is refreshed, and progress
/// slot i is compared directly with requirement i's parsed target, an unparsable target counting as
/// 0. The challenge is complete only when every slot reaches its target, or when there are no
/// requirements.
/// </summary>
public class TG_UniqueZombieMissionProgressData {

	public TG_UniqueZombieMissionSaveData uniqueZombieMissionSaveData;
	public TG_UniqueZombieMissionData uniqueZombieMissionData;
	public bool isComplete;

	public TG_UniqueZombieMissionProgressData (TG_UniqueZombieMissionSaveData uniqueMissionSaveData) {
		uniqueZombieMissionSaveData = uniqueMissionSaveData;

		uniqueZombieMissionData = TG_Static.missionLibrary.GetUniqueZombieMission (uniqueMissionSaveData.indexMission);
		int count = uniqueZombieMissionData.requirementMissionList.Length;
		int counter = 0;
		TG_MissionData missionData;
		for (int i = 0; i < count; i++) {
			missionData = uniqueZombieMissionData.requirementMissionList [i];
			missionData.gameStatisticData.UpdateGameStatisticKey ();
			float targetVar = 0;
			float.TryParse (missionData.TargetVarValue, out targetVar);
			if (uniqueMissionSaveData.missionProgress [i] >= targetVar) {
				++counter;
			}
		}

		isComplete = counter >= count;
	}
}
