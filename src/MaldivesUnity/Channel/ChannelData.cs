/*
 * Per-channel snapshot of the signed-in user's uid and data plus a friend map keyed by uid; only
 * subclasses may set them.
 */
using System.Collections.Generic;
using MaldivesUnity.Networking;
using MaldivesUnity.Util;

namespace MaldivesUnity.Channel
{
	public class ChannelData
	{
		public ChannelData()
		{
		}

		public virtual string meUid { get; protected set; }

		public virtual ChannelUserData meData { get; protected set; }

		public virtual Dictionary<string, ChannelUserData> friendList { get; protected set; }
	}
}
