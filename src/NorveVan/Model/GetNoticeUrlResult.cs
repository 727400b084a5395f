/*
 * Carries notice data to NorveVanHelper.SetNotice: event and game notice entries (each a URL and
 * optional link from the URL and Link keys), a web notice address and two lobby flags;
 * GetNoticeUrlResponse.ParseResult fills only the lobby flags.
 */
using MaldivesUnity.LitJson;
using MaldivesUnity;

namespace NorveVan.Model
{
    public class GetNoticeUrlResult : NorveVanResult
    {
        public class EventInfo
		{
			[JsonAttrib(Name = "URL")]
			public string Url { get; set; }

            [JsonAttrib(Name = "Link")]
            public string Link
            {
                get;
                private set;
            }
		}

		public class NoticeInfo
		{
			[JsonAttrib(Name = "URL")]
			public string Url
			{
				get;
				private set;
			}

			[JsonAttrib(Name = "Link")]
			public string Link
			{
				get;
				private set;
			}
		}

		public EventInfo[] EventArray
		{
			get;
			internal set;
		}

		public NoticeInfo[] NoticeArray
		{
			get;
			internal set;
		}

		public string WebNoticeUrl
		{
			get;
			internal set;
		}

		public bool IsLobbyList
		{
			get;
			internal set;
		}

        public bool IsNewLobbyList
        {
            get;
            internal set;
        }
    }
}
