/*
 * A serializable record of one research lab's cure progress, spawn flag and spawn ID, with every
 * value set through the constructor.
 */
using UnityEngine;
using System;

[Serializable]
public class TG_ResearchLabData {
	
	public int cureProgress;
	public bool isSpawn;
	public int spawnID;
	
	public TG_ResearchLabData(int cureProgress, bool isSpawn, int spawnID){
		this.cureProgress = cureProgress;
		this.isSpawn = isSpawn;
		this.spawnID = spawnID;
	}
}
