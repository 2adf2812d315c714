/*
 * Serializable record pairing a Transform with min and max float limits.
 */
using UnityEngine;

namespace Puppet2D{
	[System.Serializable]
	public class AngleLimitNode{
		public Transform Transform;
		public float min;
		public float max;
	}
}
