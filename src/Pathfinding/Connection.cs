/*
 * Pairs a target GraphNode with an unsigned cost, making one graph link.
 */
using UnityEngine;

namespace Pathfinding
{
	public struct Connection
	{
		
		public GraphNode node;

		public uint cost;
	}
}
