// Stands in for the Global Snow asset's GlobalSnowEffect.GlobalSnow component (no drawing).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GlobalSnowEffect
{
	public class GlobalSnow : MonoBehaviour
	{
		public static GlobalSnow instance { get; private set; }

		/// <summary>Objects currently reported as touching snow.</summary>
		[NonSerialized] readonly HashSet<GameObject> touching = new HashSet<GameObject>();

		void Awake() { instance = this; }
		void OnEnable() { instance = this; }

		public void CollisionStay(GameObject go, Collision collision, Vector3 contactPoint) { touching.Add(go); }
		public void CollisionStop(GameObject go) { touching.Remove(go); }
	}
}
