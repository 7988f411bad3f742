/*
 * Serializable progress of one challenge: the library index of its template and one progress value
 * per requirement, in requirement order; CurrentProgress adds them all up.
 */
using System;

[Serializable]
public class TG_UniqueZombieMissionSaveData {
	public int indexMission;

	[UnityEngine.SerializeField]
	public float[] missionProgress;

	public TG_UniqueZombieMissionSaveData (int indexMission, float[] progress) {
		this.indexMission = indexMission;
		missionProgress = progress;
	}

	public float CurrentProgress {
		get {
			float result = 0;

			for (int i = missionProgress.Length - 1; i >= 0; i--) {
				result += missionProgress [i];
			}

			return result;
		}
	}
}
