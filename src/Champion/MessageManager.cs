/*
 * The server's messages to the player: the system messages (notices from the operators) and the game
 * messages (news of the game). They are asked for when the game data is loaded and then again every
 * PollSeconds while the game runs, quietly (the controller shows no wait for them); a system message
 * lights the lobby's message notification. The controller stops the polling when it restarts the game.
 */
using System;
using System.Collections;
using UnityEngine;
using MaldivesUnity;
using MaldivesUnity.Core.MaldivesWWW;
using Marlboro.SystemMessage;
using Champion.Game;

namespace Champion
{
	public class MessageManager : MonoSingleton<MessageManager>
	{
		public const float PollSeconds = 60f;

		private Coroutine polling = null;

		/// <summary>
		/// The system messages last received; null when there are none.
		/// </summary>
		public SystemMessagePackage SystemMessages
		{
			get;
			private set;
		}

		/// <summary>
		/// The game messages last received; null when there are none.
		/// </summary>
		public GameMessagePackage GameMessages
		{
			get;
			private set;
		}

		/// <summary>
		/// Raised after the messages were received again.
		/// </summary>
		public event Action MessagesReceived;

		public override bool destroyOnLoad
		{
			get { return false; }
		}

		public override void Init(Intent it)
		{
			SystemMessages = null;
			GameMessages = null;

			if (polling != null)
			{
				StopCoroutine(polling);
			}
			polling = StartCoroutine(Poll());
		}

		public override void OnReset()
		{
			StopAllCoroutines();
			polling = null;
			SystemMessages = null;
			GameMessages = null;
		}

		/// <summary>
		/// Asks for both lists now.
		/// </summary>
		public void Refresh()
		{
			MessageService.RequestSystemMessageList((MaldivesResult result, SystemMessagePackage package) =>
			{
				if (result.isSuccess == false)
				{
					return;
				}

				SystemMessages = package;
				NotificationExtension.SetSystemMessage(package != null);

				MessageService.RequestGameMessageList((MaldivesResult gameResult, GameMessagePackage gamePackage) =>
				{
					if (gameResult.isSuccess)
					{
						GameMessages = gamePackage;
					}

					if (MessagesReceived != null)
					{
						MessagesReceived();
					}
				});
			});
		}

		private IEnumerator Poll()
		{
			while (true)
			{
				if (GameService.ServiceAvailable)
				{
					Refresh();
				}

				yield return new WaitForSecondsRealtime(PollSeconds);
			}
		}
	}
}
