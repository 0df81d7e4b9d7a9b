// Stand-in for Pigeon Coop's Better Trails (Trail, SmokeTrail and their TrailRenderer_Base), written
// from the game's calls: while Emit is on, each frame records a point at the transform's position;
// points age with scaled time and are dropped once they reach TrailData.Lifetime. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails {
	[System.Serializable]
	public class PCTrailRendererData {
		public float Lifetime = 1f;
	}

	public class PCTrailPoint {
		public Vector3 Position;
		public float TimeActive;
	}

	public abstract class TrailRenderer_Base : MonoBehaviour {
		public PCTrailRendererData TrailData = new PCTrailRendererData();
		public bool Emit = false;

		[System.NonSerialized] List<PCTrailPoint> mPoints;

		List<PCTrailPoint> points { get { return mPoints ?? (mPoints = new List<PCTrailPoint>()); } }


		protected virtual void LateUpdate() {
			float dt = Time.deltaTime;
			foreach (PCTrailPoint p in points) p.TimeActive += dt;
			if (Emit) points.Add(new PCTrailPoint { Position = transform.position });
			points.RemoveAll(p => p.TimeActive >= TrailData.Lifetime);
		}

		public void ClearSystem(bool emitState) {
			points.Clear();
			Emit = emitState;
		}
	}

	public class Trail : TrailRenderer_Base { }

	public class SmokeTrail : TrailRenderer_Base { }
}
