using UnityEngine;


namespace Pathfinding
{
	/** What data to draw the graph debugging with */
	public enum GraphDebugMode {
		Areas,
		G,
		H,
		F,
		Penalty,
		Connections,
		Tags,
	}
	
	/** Specifies how a graph update will be applied in regards to threading and how it relates to flood filling.
	 * In between other graph updates and tasks, the graphs need to be updated for the changes to take effect.
	 * Some graph updates need to be done in the main Unity thread (e.g. when you need to access the positions of obstacles which can only be done from the Unity thread).
	 * Other graph updates are fast, but should be applied as soon as possible because other things depend on them. Flood filling is an example.
	 * The only way that pathfinding will be able to happen in parallell with the Unity thread is if the graph update does not modify the FloodFill structure.
	 * Either by only updating penalty or tag or by disabling FloodFill.
	 */
	public enum GraphUpdateThreading {
		UnityThread = 0,
		SeparateThread = 1,
		UnityInit = 2,
		UnityPost = 4,
		SeparateAndUnityInit = 3
	}
}
