/*
 * The objects of the ring the camera modes place: the player's boxer and the opponent's. An entry
 * set on the scene's object is used; an entry left empty stands for the fight's boxer of its corner
 * (GameManager.player, GameManager.enemy).
 */
using System;
using UnityEngine;

public class ObjectTable : MonoBehaviour
{
	/// <summary>
	/// One corner's object.
	/// </summary>
	[Serializable]
	public class CharacterObject
	{
		[SerializeField]
		private Character _character;

		[SerializeField]
		private bool isPlayer;

		public CharacterObject()
		{
		}

		public CharacterObject(bool isPlayer)
		{
			this.isPlayer = isPlayer;
		}

		public Character character
		{
			get
			{
				if (_character != null)
				{
					return _character;
				}
				return isPlayer ? GameManager.player : GameManager.enemy;
			}
			set { _character = value; }
		}
	}

	private static ObjectTable _instance;

	public CharacterObject playerOct = new CharacterObject(true);

	public CharacterObject enemyOct = new CharacterObject(false);

	public static ObjectTable instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ObjectTable>();
			}

			if (_instance == null && Application.isPlaying)
			{
				GameObject go = new GameObject("ObjectTable");
				_instance = go.AddComponent<ObjectTable>();
			}

			return _instance;
		}
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
