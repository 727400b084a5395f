using System;
using MaldivesUnity.LitJson;

namespace MaldivesUnity
{
	/// <summary>
	/// The outcome of a server request or of a platform call: success, or an error with its level
	/// (FATAL restarts the game), its source (the game server, the client, the social platform), its code
	/// and the server's detail message. MaldivesWWW builds it from each answer.
	/// </summary>
	public class MaldivesResult
	{
		public enum ErrorLevel
		{
			NONE,
			ERROR,
			FATAL
		}

		public enum ErrorTag
		{
			NONE,
			SERVER,
			CLIENT,
			KAKAO
		}

		private MaldivesResult(bool isSuccess, ErrorLevel errorLevel, ErrorTag errorTag, int errorCode, string detailMessage)
		{
			this.isSuccess = isSuccess;
			this.errorLevel = errorLevel;
			this.errorTag = errorTag;
			this.errorCode = errorCode;
			this.detailMessage = detailMessage ?? string.Empty;
		}

		public bool isSuccess { get; private set; }

		public ErrorLevel errorLevel { get; private set; }

		public ErrorTag errorTag { get; private set; }

		public int errorCode { get; private set; }

		public string detailMessage { get; private set; }

		/// <summary>
		/// What a platform call hands back beside the outcome (the store's purchase: the product id, the
		/// store's error code), set by the caller that built the result.
		/// </summary>
		public JsonData data { get; private set; }

		public void SetData(JsonData data)
		{
			this.data = data;
		}

		public static MaldivesResult CreateSuccess()
		{
			return new MaldivesResult(true, ErrorLevel.NONE, ErrorTag.NONE, 0, string.Empty);
		}

		public static MaldivesResult CreateError(ErrorLevel level, ErrorTag tag, int code, string detailMessage = null)
		{
			return new MaldivesResult(false, level, tag, code, detailMessage);
		}

		/// <summary>
		/// An error from a code of the project's code lists: a Consts.ClientErrorResultCode is the
		/// client's, any other list (the server's exception codes) the server's.
		/// </summary>
		public static MaldivesResult CreateError(Enum code, string detailMessage)
		{
			return new MaldivesResult(false, ErrorLevel.ERROR, MaldivesResult.TagOf(code), Convert.ToInt32(code), detailMessage);
		}

		/// <summary>
		/// True when this is an error of that code from that code list's source.
		/// </summary>
		public bool Equals(Enum code)
		{
			return code != null && !this.isSuccess && this.errorTag == MaldivesResult.TagOf(code) && this.errorCode == Convert.ToInt32(code);
		}

		private static ErrorTag TagOf(Enum code)
		{
			return (code is Consts.ClientErrorResultCode) ? ErrorTag.CLIENT : ErrorTag.SERVER;
		}

		public override string ToString()
		{
			if (this.isSuccess)
			{
				return "Success";
			}
			return string.Format("{0} {1} {2} {3}", this.errorLevel, this.errorTag, this.errorCode, this.detailMessage);
		}
	}
}
