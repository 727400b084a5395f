/*
 * Picks one sign-in channel per platform and drives it through sign-in, invites, logout and
 * withdrawal, tracking progress in a static state that callers can read. Select keeps a single
 * cached channel and builds a new one only when none exists or the platform changes. Connect
 * chains the channel's asynchronous steps through nested callbacks, and each step starts only
 * after the previous one answers with success. Logout and Withdraw share RunOnChannel, which drops
 * the cached channel once its step answers, so the next Select builds a fresh one.
 */
using Marlboro.GameAuth;
using UnityEngine;

using MaldivesUnity.Channel;

namespace MaldivesUnity
{
	/// <summary>
	/// Chooses the sign-in channel for a platform and runs its steps: the guest channel for guests, the
	/// editor's channel in the editor, the global (platform account) channel otherwise. The Facebook
	/// channel is not chosen: its steps never answer.
	/// </summary>
	public static class MaldivesChannelManager
	{
		/// <summary>
		/// The local pref holding the id the player last signed in with on the device.
		/// </summary>
		public const string CHANNEL_AUTHORIZE_KEY = "MALDIVES_CHANNEL_AUTHORIZE_KEY";

		public enum State
		{
			None,
			Channeling_Init,
			Channeling_Login,
			Channeling_RequestMyData,
			Channeling_Ready,
			Channeling_SendMessage,
			Channeling_Logout,
			Channeling_Withdraw,
		}

		public static MaldivesChannelComponent curChannel { get; private set; }

		public static PlatformType curPlatform { get; private set; }

		public static State ChannelingState { get; private set; }

		public static MaldivesChannelComponent Select(PlatformType platform)
		{
			// Calling again with the same platform returns the same instance and leaves
			// ChannelingState as it is.
			if (MaldivesChannelManager.curChannel == null || MaldivesChannelManager.curPlatform != platform)
			{
				// Guest is checked before the editor test, so a guest signing in inside the editor
				// still gets MaldivesGuest.
				if (platform == PlatformType.Guest)
				{
					MaldivesChannelManager.curChannel = new MaldivesGuest();
				}
				else if (Application.isEditor)
				{
					MaldivesChannelManager.curChannel = new MaldivesChannelForEditor();
				}
				else
				{
					MaldivesChannelManager.curChannel = new MaldivesGlobal();
				}
				MaldivesChannelManager.curPlatform = platform;
				// A newly built channel has not run its init step, so any state left by the
				// previous channel is cleared.
				MaldivesChannelManager.ChannelingState = State.None;
			}
			return MaldivesChannelManager.curChannel;
		}

		/// <summary>
		/// Selects the platform's channel and runs its init, login, my-data and friend-data steps (the
		/// platform friends the invite tab lists), stopping at the first that fails.
		/// </summary>
		public static void Connect(PlatformType platform, MaldivesChannelComponent.OnActionResult result)
		{
			MaldivesChannelComponent channel = MaldivesChannelManager.Select(platform);
			MaldivesChannelManager.ChannelingState = State.Channeling_Init;
			channel.ChannelingInit((MaldivesResult initResult) =>
			{
				if (!initResult.isSuccess)
				{
					MaldivesChannelManager.Finish(State.None, initResult, result);
					return;
				}
				MaldivesChannelManager.ChannelingState = State.Channeling_Login;
				channel.ChannelingLogin((MaldivesResult loginResult) =>
				{
					if (!loginResult.isSuccess)
					{
						MaldivesChannelManager.Finish(State.None, loginResult, result);
						return;
					}
					MaldivesChannelManager.ChannelingState = State.Channeling_RequestMyData;
					channel.RequestMyData((MaldivesResult myDataResult) =>
					{
						if (!myDataResult.isSuccess)
						{
							MaldivesChannelManager.Finish(State.None, myDataResult, result);
							return;
						}
						// No state is set for this step, so ChannelingState stays
						// Channeling_RequestMyData until friend data answers.
						channel.RequestFriendData((MaldivesResult friendDataResult) =>
						{
							// Channeling_Ready is reached only when all four steps succeed; a
							// failure at any step returns State.None and that step's result.
							MaldivesChannelManager.Finish(friendDataResult.isSuccess ? State.Channeling_Ready : State.None, friendDataResult, result);
						});
					});
				});
			});
		}

		public static void Logout(MaldivesChannelComponent.OnActionResult result)
		{
			MaldivesChannelManager.RunOnChannel(State.Channeling_Logout, (MaldivesChannelComponent channel, MaldivesChannelComponent.OnActionResult done) => channel.ChannelingLogout(done), result);
		}

		public static void Withdraw(MaldivesChannelComponent.OnActionResult result)
		{
			MaldivesChannelManager.RunOnChannel(State.Channeling_Withdraw, (MaldivesChannelComponent channel, MaldivesChannelComponent.OnActionResult done) => channel.ChannelingWithdraw(done), result);
		}

		public static void InviteChannelFriend(string uid, MaldivesChannelComponent.OnInviteResult result)
		{
			if (MaldivesChannelManager.curChannel == null)
			{
				// With no channel selected, the invite fails at once and ChannelingState is left
				// unchanged.
				result(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, (int)Consts.ClientErrorResultCode.SocialPlatformAuthFail, "no channel"));
				return;
			}
			// The state before the invite is restored when the invite answers, whether it
			// succeeded or failed, so an invite sent while Channeling_Ready returns to Ready.
			State previous = MaldivesChannelManager.ChannelingState;
			MaldivesChannelManager.ChannelingState = State.Channeling_SendMessage;
			MaldivesChannelManager.curChannel.InviteChannelFriend(uid, (MaldivesResult inviteResult) =>
			{
				MaldivesChannelManager.ChannelingState = previous;
				result(inviteResult);
			});
		}

		private static void RunOnChannel(State state, System.Action<MaldivesChannelComponent, MaldivesChannelComponent.OnActionResult> step, MaldivesChannelComponent.OnActionResult result)
		{
			MaldivesChannelComponent channel = MaldivesChannelManager.curChannel;
			if (channel == null)
			{
				// With no channel there is nothing to sign out of or withdraw, so the caller is
				// told of success and the state is not touched.
				if (result != null)
				{
					result(MaldivesResult.CreateSuccess());
				}
				return;
			}
			MaldivesChannelManager.ChannelingState = state;
			step(channel, (MaldivesResult stepResult) =>
			{
				// The channel is dropped even when the step fails, so a later Connect must select
				// and initialise a channel again.
				MaldivesChannelManager.curChannel = null;
				MaldivesChannelManager.Finish(State.None, stepResult, result);
			});
		}

		private static void Finish(State state, MaldivesResult stepResult, MaldivesChannelComponent.OnActionResult result)
		{
			// The state is set before the callback runs, so the callback already reads the final
			// state.
			MaldivesChannelManager.ChannelingState = state;
			if (result != null)
			{
				result(stepResult);
			}
		}
	}
}
