// Stand-in for UnitySteer (UnitySteer.Behaviors): a small working replacement. An enabled
// AutonomousVehicle moves its transform (x, y; z kept) each frame at MaxSpeed toward the target
// of the first enabled steering behaviour on its GameObject that has one (point, followed
// transform, quarry, path, tether). Within ArrivalRadius it stops and that behaviour's OnArrival
// fires once (again only after it has left the radius). Obstacle avoidance is not modelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnitySteer.Behaviors
{
	public abstract class Vehicle : MonoBehaviour
	{
		public float MaxSpeed = 1f;
		public float ArrivalRadius = 0.25f;
		public bool CanMove = true;
		public float Speed { get; protected set; }
	}

	public class AutonomousVehicle : Vehicle
	{
		void Update()
		{
			Speed = 0f;
			if (!CanMove) return;
			foreach (var s in GetComponents<Steering>())
			{
				Vector3 target; bool last;
				if (!s.enabled || !s.TryGetTarget(this, out target, out last)) continue;
				var pos = transform.position;
				var diff = new Vector2(target.x - pos.x, target.y - pos.y);
				float dist = diff.magnitude;
				if (dist <= ArrivalRadius + 1e-4f) { s.Arrived(this, last); return; }
				s.ReportedArrival = false;
				float stepLen = Mathf.Min(MaxSpeed * Time.deltaTime, dist - ArrivalRadius);
				Speed = MaxSpeed;
				transform.position = new Vector3(pos.x + diff.x / dist * stepLen, pos.y + diff.y / dist * stepLen, pos.z);
				return;
			}
		}
	}

	public abstract class Steering : MonoBehaviour
	{
		public Action<Steering> OnArrival;
		public bool ReportedArrival { get; set; }

		// The point to steer to; last is false while more path points follow.
		internal abstract bool TryGetTarget(Vehicle v, out Vector3 target, out bool last);

		internal virtual void Arrived(Vehicle v, bool last)
		{
			if (!last || ReportedArrival) return;
			ReportedArrival = true;
			if (OnArrival != null) OnArrival(this);
		}
	}

	public class SteerForPoint : Steering
	{
		Vector3 point;
		public Vector3 TargetPoint { get { return point; } set { point = value; ReportedArrival = false; } }
		internal override bool TryGetTarget(Vehicle v, out Vector3 target, out bool last) { target = point; last = true; return true; }
	}

	public class SteerToFollow : Steering
	{
		public Transform Target;
		internal override bool TryGetTarget(Vehicle v, out Vector3 target, out bool last)
		{ last = true; target = Target != null ? Target.position : Vector3.zero; return Target != null; }
	}

	public class SteerForPursuit : Steering
	{
		public Vehicle Quarry;
		internal override bool TryGetTarget(Vehicle v, out Vector3 target, out bool last)
		{ last = true; target = Quarry != null ? Quarry.transform.position : Vector3.zero; return Quarry != null; }
	}

	// No obstacles are modelled headless, so it never steers.
	public class SteerForSphericalObstacles : Steering
	{
		internal override bool TryGetTarget(Vehicle v, out Vector3 target, out bool last) { target = Vector3.zero; last = true; return false; }
	}

	public class SteerForTether : Steering
	{
		public Vector3 TetherPosition;
		public float MaximumDistance = 30f;
		internal override bool TryGetTarget(Vehicle v, out Vector3 target, out bool last)
		{ target = TetherPosition; last = true; return (v.transform.position - TetherPosition).magnitude > MaximumDistance; }
	}

	public class SteerForPathSimplified : Steering
	{
		IPathway path; int index;
		public IPathway Path { get { return path; } set { path = value; index = 0; ReportedArrival = false; } }

		internal override bool TryGetTarget(Vehicle v, out Vector3 target, out bool last)
		{
			target = Vector3.zero; last = true;
			if (path == null || path.Path.Count == 0) return false;
			index = Mathf.Min(index, path.Path.Count - 1);
			target = path.Path[index]; last = index == path.Path.Count - 1;
			return true;
		}

		internal override void Arrived(Vehicle v, bool last) { if (!last) index++; else base.Arrived(v, last); }
	}

	public interface IPathway { IList<Vector3> Path { get; } }

	public class Vector3Pathway : IPathway
	{
		public IList<Vector3> Path { get; private set; }
		public float Radius { get; private set; }
		public Vector3Pathway(IList<Vector3> path, float radius) { Path = new List<Vector3>(path); Radius = radius; }
	}

	// Followed through its control points (no spline smoothing).
	public class SplinePathway : Vector3Pathway
	{
		public SplinePathway(IList<Vector3> path, float radius) : base(path, radius) { }
	}
}
