/*
 * Keeps the live mission state for a play session: one main mission, a list of repeating global
 * missions rebuilt from saved entries, and the unfinished special-zombie challenges. Game events
 * enter through AddProgress as a statistic key and an amount, which is added to every mission
 * whose statistic key matches. The Check methods then compare the accumulated progress with each
 * target and set the completion flags. Later calls such as AddNewGlobalMissionAt or
 * RemoveCompletedUniqueZombieMission replace or drop finished entries. Progress values live in the
 * save-data objects taken from TG_Static.gameData, so changes made here are written straight into
 * those shared objects.
 */
using System;
using System.Collections.Generic;

public class TG_MissionProgress {

	public TG_MissionData mainMission;
	public float mainMissionProgress;
	public bool mainMissionIsComplete;

	/// <summary>
	/// this is for the content of the global missions, which is saved in the TG_GlobalMissionSaveData
	/// </summary>
	public List<TG_GlobalMissionProgressData> globalMissionProgressList;

	public List<TG_UniqueZombieMissionProgressData> uniqueZombieMissionProgressList;

	public TG_MissionProgress () {
		InitGlobalMission ();
		InitUniqueZombieMission ();
	}

	private void InitGlobalMission () {
		globalMissionProgressList = new List<TG_GlobalMissionProgressData> ();
		TG_GlobalMissionProgressData globalMissionProgressData;
		TG_GlobalMissionSaveData gms;
		int limit = TG_Static.gameData.globalMissionSaveDataList.Count;
		for (int j = 0; j < limit; j++) {
			gms = TG_Static.gameData.globalMissionSaveDataList [j];
			// Passing false keeps any random target zombie already stored in the save data instead
			// of rolling a new one.
			globalMissionProgressData = new TG_GlobalMissionProgressData (gms, false);
			globalMissionProgressList.Add (globalMissionProgressData);
		}
	}

	private void InitUniqueZombieMission () {
		uniqueZombieMissionProgressList = new  List<TG_UniqueZombieMissionProgressData> ();
		TG_UniqueZombieMissionProgressData uniqueZombieProgressData;
		TG_UniqueZombieMissionSaveData umsd;

		// Walked from the end, so the list holds the challenges in reverse save order; challenges
		// whose saved progress already meets every requirement are left out.
		for (int j = TG_Static.gameData.uniqueZombieMissionSaveDataList.Count - 1; j >= 0; j--) {
			umsd = TG_Static.gameData.uniqueZombieMissionSaveDataList [j];
			uniqueZombieProgressData = new TG_UniqueZombieMissionProgressData (umsd);
			if (!uniqueZombieProgressData.isComplete) {
				uniqueZombieMissionProgressList.Add (uniqueZombieProgressData);
			}
		}
	}

	public void SetMainMission (TG_MissionData mission) {
		mainMission = mission;
		mainMissionIsComplete = false;
		mainMissionProgress = 0;
	}

	public void RemoveMainMission () {
		if (mainMission != null) {
			string key = mainMission.MissionKey;
			bool isOneLevel = mainMission.IsOnOneLevel;
			mainMission = null;
			mainMissionIsComplete = false;
			mainMissionProgress = 0;
		}
	}

	/// <summary>
	/// Clears progress only for global missions scoped to a single level, so missions counted
	/// across levels keep their totals, then drops the main mission.
	/// </summary>
	public void ResetMissionProgressForIngame () {
		TG_GlobalMissionProgressData gm;
		for (int j = globalMissionProgressList.Count - 1; j >= 0; j--) {
			gm = globalMissionProgressList [j];
			if (gm.missionData.IsOnOneLevel) {
				gm.globalMissionSaveData.missionProgress = 0;
			}
		}
		RemoveMainMission ();
	}

	/// <summary>
	/// One event can feed several missions at once: the main mission, every global mission with the
	/// same key whether complete or not, and each matching requirement slot of every listed
	/// challenge.
	/// </summary>
	public void AddProgress (string key, float val) {

		if (mainMission != null && mainMission.gameStatisticData.GameStatisticKey == key) {
			mainMissionProgress += val;
		}

		TG_GlobalMissionProgressData gm;

		for (int j = globalMissionProgressList.Count - 1; j >= 0; j--) {
			gm = globalMissionProgressList [j];
			if (gm.missionData.gameStatisticData.GameStatisticKey == key) {
				gm.globalMissionSaveData.missionProgress += val;
			}
		}

		TG_UniqueZombieMissionProgressData umpd;
		for (int j = uniqueZombieMissionProgressList.Count - 1; j >= 0; j--) {
			umpd = uniqueZombieMissionProgressList [j];
			for (int i = umpd.uniqueZombieMissionData.requirementMissionList.Length - 1; i >= 0; i--) {
				TG_MissionData missionData = umpd.uniqueZombieMissionData.requirementMissionList [i];
				if (missionData.gameStatisticData.GameStatisticKey == key) {
					// Progress slot i belongs to requirement i, so the saved array must be at
					// least as long as requirementMissionList.
					umpd.uniqueZombieMissionSaveData.missionProgress [i] += val;
				}
			}
		}
	}

	private bool CheckIfMissionKeyAndScopeIsSame (TG_MissionData missionData, string comparedMissionKey, bool comparedIsOnOneLevel) {
		return missionData.MissionKey == comparedMissionKey && missionData.IsOnOneLevel == comparedIsOnOneLevel;
	}

	public TG_GlobalMissionProgressData AddNewGlobalMission () {
		return AddNewGlobalMissionAt (globalMissionProgressList.Count);
	}

	/// <summary>
	/// For an existing index the same save object is reused: its progress and saved target are
	/// reset, currentIteration and missionLevel stay as stored, and the new progress object rolls a
	/// fresh random target. Otherwise a new save entry with container index targetIndex is appended
	/// at the end of the list.
	/// </summary>
	public TG_GlobalMissionProgressData AddNewGlobalMissionAt (int targetIndex) {
		TG_GlobalMissionSaveData gms;
		TG_GlobalMissionProgressData result;
		if (globalMissionProgressList.Count > targetIndex) {
			gms = globalMissionProgressList [targetIndex].globalMissionSaveData;
			gms.ResetProgress ();
			result = new TG_GlobalMissionProgressData (gms, true);
			globalMissionProgressList [targetIndex] = result;
		} else {
			gms = new TG_GlobalMissionSaveData (targetIndex);
			TG_Static.gameData.globalMissionSaveDataList.Add (gms);
			result = new TG_GlobalMissionProgressData (gms, true);
			globalMissionProgressList.Add (result);
		}
		return result;
	}

	public bool CheckMainMissionCompletion () {
		if (!mainMissionIsComplete) {
			// Progress is passed as text to CheckActivation, which judges it against the mission's
			// target; once the main mission is complete, later calls return false.
			mainMissionIsComplete = mainMission.CheckActivation (mainMissionProgress.ToString ());
			if (TG_Static.temp.missionProgress.mainMissionIsComplete == true) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true if any global mission is complete, whether it finished in this call or earlier.
	/// </summary>
	public bool CheckGlobalMissionCompletion () {
		TG_MissionData missionData;
		int count = globalMissionProgressList.Count;
		bool anyComplete = false;
		TG_GlobalMissionProgressData gm;
		for (int i = 0; i < count; i++) {
			gm = globalMissionProgressList [i];
			if (!gm.isComplete) {
				missionData = gm.missionData;
				gm.isComplete = missionData.CheckActivation (gm.globalMissionSaveData.missionProgress.ToString ());
				if (gm.isComplete == true) {
					anyComplete = true;
					// Reached only on the call where a mission first becomes complete, so the
					// analytics event is sent once; the key joins the statistic type name and the
					// target value with an underscore.
					string analyticsKey = missionData.gameStatisticData.GameStatisticType.ToString () + "_" + missionData.TargetVarValue;
					TG_GenericSingleton<TG_AnalyticsManager>.Instance.RegisterMissionCompleted (analyticsKey);
				}
			} else {
				anyComplete = true;
			}
		}
		return anyComplete;
	}

	public bool CheckIfThereIsGlobalMissionCompleted () {
		for (int i = globalMissionProgressList.Count - 1; i >= 0; i--) {
			if (globalMissionProgressList [i].isComplete) {
				return true;
			}
		}
		return false;
	}

	public bool CheckUniqueZombieMissionCompletion () {
		TG_MissionData missionData;
		int count= uniqueZombieMissionProgressList.Count;
		bool anyComplete = false;
		TG_UniqueZombieMissionProgressData umpd;
		for (int i = 0; i < count; i++) {
			umpd = uniqueZombieMissionProgressList [i];
			if (!umpd.isComplete) {
				TG_UniqueZombieMissionSaveData umsd = umpd.uniqueZombieMissionSaveData;

				int limit = umpd.uniqueZombieMissionData.requirementMissionList.Length;
				int completedCounter = 0;

				for (int j = 0; j < limit; j++) {
					missionData = umpd.uniqueZombieMissionData.requirementMissionList [j];

					if (missionData.CheckActivation (umsd.missionProgress [j].ToString ())) {
						completedCounter++;
					}
				}

				// Every requirement must pass; a challenge with an empty requirement list counts
				// as complete, since 0 >= 0.
				if (completedCounter >= limit) {
					umpd.isComplete=anyComplete= true;
				}
			} else {
				anyComplete = true;
			}
		}
		return anyComplete;
	}

	public bool CheckIfThereIsUniqueZombielMissionCompleted () {
		for (int i = uniqueZombieMissionProgressList.Count - 1; i >= 0; i--) {
			if (uniqueZombieMissionProgressList [i].isComplete) {
				return true;
			}
		}
		return false;
	}

	public void RemoveCompletedUniqueZombieMission () {
		// Walks backwards so RemoveAt does not shift entries that are still to be checked.
		for (int i = uniqueZombieMissionProgressList.Count - 1; i >= 0; i--) {
			if (uniqueZombieMissionProgressList [i].isComplete) {
				uniqueZombieMissionProgressList.RemoveAt (i);
			}
		}
	}
}
