/// <summary>
/// Template for one special-zombie challenge: the target zombie type, the requirements that must
/// all be met, and an optional localization tag for its description.
/// </summary>
[System.Serializable]
public class TG_UniqueZombieMissionData  {

	public TG_CharacterZombieType targetZombie;
	public TG_MissionData[] requirementMissionList;

	[UnityEngine.SerializeField]
	private string locDescTag;

	public TG_UniqueZombieMissionData () { }

	public string GetDesc () {
		if (locDescTag != string.Empty) {
			return TG_Static.localizer.ChallengeLocalization (locDescTag);
		} else {
			if (requirementMissionList != null && requirementMissionList.Length > 0) {
				return requirementMissionList [0].GetDesc ();
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Sums the requirement targets; a target that does not parse counts as 0, so targets "10" and
	/// "5" give 15.
	/// </summary>
	public float TargetVarValue {
		get {
			float result = 0;

			float counter;
			for (int i = requirementMissionList.Length - 1; i >= 0; i--) {
				counter = 0;
				float.TryParse (requirementMissionList [i].TargetVarValue, out counter);
				result += counter;
			}
			return result;
		}
	}
}
