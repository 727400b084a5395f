using System.Collections.Generic;
using UnityEngine;
using Evdebex.Skill;

namespace Marlboro.Stat
{
	// The statuses a boxer is in (a buff's status: its idle animation and its effect on the boxer) and the idle
	// animation its stance gives it. The boxer idles with the animation of its latest status, else its stance's,
	// else the plain idle.
	public class StatusSystem : CharacterComponent
	{
		private class Status
		{
			public int id;
			public string animName;
			public string effectName;
			public EffectObject effect;
		}

		private readonly List<Status> statuses = new List<Status>();
		private string stanceAnimName;

		public StatusSystem(Character c)
			: base(c)
		{
		}

		public override bool enabled
		{
			get { return statuses.Count > 0; }
		}

		public string idleAnimName
		{
			get
			{
				for (int i = statuses.Count - 1; i >= 0; i--)
				{
					if (!string.IsNullOrEmpty(statuses[i].animName))
					{
						return statuses[i].animName;
					}
				}
				return !string.IsNullOrEmpty(stanceAnimName) ? stanceAnimName : SkillExtension.defaultIdleAnimation;
			}
		}

		// The stance's idle animation (none: the plain idle).
		public void ApplyAnim(string animName)
		{
			stanceAnimName = animName;
		}

		// A status comes (again: it moves to the top); its effect plays on the boxer.
		public void Apply(int id, string animName, string effectName)
		{
			Reset(id);
			Status status = new Status { id = id, animName = animName, effectName = effectName };
			statuses.Add(status);
			PlayEffect(id, true);
		}

		public void Reset(int id)
		{
			Status status = statuses.Find(s => s.id == id);
			if (status == null)
			{
				return;
			}
			StopEffect(status);
			statuses.Remove(status);
		}

		// Shows or hides a status's effect.
		public void PlayEffect(int id, bool play)
		{
			Status status = statuses.Find(s => s.id == id);
			if (status == null)
			{
				return;
			}
			if (!play)
			{
				StopEffect(status);
				return;
			}
			if (EffectObject.IsUsing(status.effect) || string.IsNullOrEmpty(status.effectName) || !Options.hitEffect)
			{
				return;
			}
			status.effect = EffectObject.Create(target.cachedGameObject, status.effectName);
			if (status.effect != null)
			{
				status.effect.Play();
			}
		}

		private static void StopEffect(Status status)
		{
			if (EffectObject.IsUsing(status.effect))
			{
				status.effect.Destroy();
			}
			status.effect = null;
		}

		// An effect its pool took back (a fight's end despawns them all) is forgotten, so it can play again.
		public override void Update()
		{
			foreach (Status status in statuses)
			{
				if (status.effect != null && !EffectObject.IsUsing(status.effect))
				{
					status.effect = null;
				}
			}
		}

		public override void Reset()
		{
			foreach (Status status in statuses)
			{
				StopEffect(status);
			}
			statuses.Clear();
		}
	}
}
