/*
 * Stores objective values as text by key.
 */
using System.Collections.Generic;

public class TG_ObjectiveManager  {

	private Dictionary<string,string> objectives=new Dictionary<string, string>();

	public void SetObjectiveVal (string key,string val){
		objectives[key]=val;
	}

	/// <summary>
	/// A missing key starts at val; an existing value that is not an integer is left unchanged and
	/// false is returned.
	/// </summary>
	public bool AddObjectiveVal(string key,int val){
		if (objectives.ContainsKey (key)) {
			int parseResult;
			if(int.TryParse(objectives[key],out parseResult)){
				parseResult+=val;
				objectives [key] = parseResult.ToString ();
			}else{
				return false;
			}
		} else {
			objectives.Add (key, val.ToString ());
		}

		return true;
	}
}
