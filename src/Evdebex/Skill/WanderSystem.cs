using UnityEngine;

namespace Evdebex.Skill
{
	// How a boxer moves about the ring (in its parent's space, where GameManager.ResetPosition puts the boxers
	// DistanceBoxers apart around the origin): an evade's timed move, the step back of a landed punch (the hitter
	// follows so they stay apart; the step is the Constants' hit move distance of the punch), closing in to a
	// clinch (DistanceClinchState percent of DistanceBoxers) and stepping back out of it. A move stops at the
	// ropes (a circle RingRadiusRate times DistanceBoxers around the origin); isCollision tells it did.
	public class WanderSystem : CharacterComponent
	{
		private const float RingRadiusRate = 2.5f;
		private const float HitMoveTime = 0.2f;
		private const float ClinchMoveTime = 0.3f;

		private bool active = true;
		private Vector3 velocity;
		private float moveLeft;
		private bool hitMoving;
		private bool collision;

		public WanderSystem(Character c)
			: base(c)
		{
		}

		public override bool enabled
		{
			get { return active; }
		}

		public bool isCollision
		{
			get { return collision; }
		}

		public bool CheckHitMove()
		{
			return hitMoving && moveLeft > 0f;
		}

		public void SetActive(bool value)
		{
			active = value;
			if (!value)
			{
				Stop();
			}
		}

		// Moves along a direction (world space) at a speed for a time.
		public void Move(Vector3 direction, float speed, float duration)
		{
			if (!active || duration <= 0f)
			{
				return;
			}
			Vector3 local = target.transform.parent != null ? target.transform.parent.InverseTransformDirection(direction) : direction;
			local.y = 0f;
			StartMove(local.normalized * speed, duration, false);
		}

		// A punch landed: the target steps back from the hitter by the punch's hit move distance and the hitter
		// steps after it.
		public void HitMove(bool isHitter)
		{
			if (!active)
			{
				return;
			}
			Character opponent = GameManager.GetOpponent(target);
			if (opponent == null)
			{
				return;
			}
			Character hitter = isHitter ? target : opponent;
			AttackAttribute attack = hitter.curAttack != null ? hitter.curAttack : hitter.prevAttack;
			float distance = GetHitMoveDistance(attack);
			if (distance <= 0f)
			{
				return;
			}
			Vector3 away = AwayFromOpponent(opponent);
			StartMove((isHitter ? -away : away) * (distance / HitMoveTime), HitMoveTime, true);
		}

		private static float GetHitMoveDistance(AttackAttribute attack)
		{
			if (attack == null || !MonoSingleton<Constants>.available)
			{
				return 0f;
			}
			Constants constants = MonoSingleton<Constants>.instance;
			switch (attack.type)
			{
				case AttackType.Jab: return constants._JabHitMoveOffsetDist;
				case AttackType.Hook: return constants._HookHitMoveOffsetDist;
				case AttackType.Uppercut: return constants._UpperHitMoveOffsetDist;
				default: return 0f;
			}
		}

		// Into a clinch: each boxer closes half the gap down to the clinch distance.
		public void StartClinchMove()
		{
			MoveToDistance(MonoSingleton<Constants>.instance.DistanceBoxers * MonoSingleton<Constants>.instance.DistanceClinchState * 0.01f);
		}

		// Out of a clinch: each boxer steps back half the way to the fighting distance.
		public void StopClinchMove()
		{
			MoveToDistance(MonoSingleton<Constants>.instance.DistanceBoxers);
		}

		private void MoveToDistance(float distance)
		{
			if (!active)
			{
				return;
			}
			Character opponent = GameManager.GetOpponent(target);
			if (opponent == null)
			{
				return;
			}
			Vector3 gap = target.transform.localPosition - opponent.transform.localPosition;
			gap.y = 0f;
			float change = (distance - gap.magnitude) * 0.5f;
			StartMove(AwayFromOpponent(opponent) * (change / ClinchMoveTime), ClinchMoveTime, false);
		}

		private Vector3 AwayFromOpponent(Character opponent)
		{
			Vector3 away = target.transform.localPosition - opponent.transform.localPosition;
			away.y = 0f;
			if (away.sqrMagnitude < 0.0001f)
			{
				away = -(target.transform.localRotation * Vector3.forward);
			}
			return away.normalized;
		}

		private void StartMove(Vector3 localVelocity, float duration, bool hit)
		{
			velocity = localVelocity;
			moveLeft = duration;
			hitMoving = hit;
			collision = false;
		}

		public override void Stop()
		{
			velocity = Vector3.zero;
			moveLeft = 0f;
			hitMoving = false;
		}

		public override void Update()
		{
			if (moveLeft <= 0f)
			{
				return;
			}
			float step = Mathf.Min(moveLeft, Time.deltaTime);
			moveLeft -= step;
			Vector3 next = target.transform.localPosition + velocity * step;
			float radius = MonoSingleton<Constants>.instance.DistanceBoxers * RingRadiusRate;
			Vector3 flat = new Vector3(next.x, 0f, next.z);
			if (radius > 0f && flat.magnitude > radius)
			{
				flat = flat.normalized * radius;
				next = new Vector3(flat.x, next.y, flat.z);
				collision = true;
				moveLeft = 0f;
			}
			target.transform.localPosition = next;
			if (moveLeft <= 0f)
			{
				hitMoving = false;
			}
		}

		public override void Reset()
		{
			Stop();
			collision = false;
			active = true;
		}
	}
}
