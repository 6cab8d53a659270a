// Stands in for the IceLink SDK: the H.264 format, its profile-level-id and bitstream helpers.
using System;

namespace VALMEBEX.IceLink.H264
{
	public class Format : VideoFormat
	{
		public Format()
			: base("H264", true)
		{
		}
	}

	/// <summary>
	/// An H.264 profile-level-id (RFC 6184): profile_idc, profile-iop and level_idc as six hex digits.
	/// </summary>
	public class ProfileLevelId
	{
		public int ProfileIdc { get; private set; }

		public int ProfileIop { get; private set; }

		public int LevelIdc { get; private set; }

		public ProfileLevelId(string hex)
		{
			var value = Convert.ToInt32(hex, 16);
			ProfileIdc = value >> 16;
			ProfileIop = (value >> 8) & 0xff;
			LevelIdc = value & 0xff;
		}

		/// <summary>
		/// Constrained baseline, level 3.1.
		/// </summary>
		public static ProfileLevelId Default
		{
			get { return new ProfileLevelId("42e01f"); }
		}

		public override string ToString()
		{
			return string.Format("{0:x2}{1:x2}{2:x2}", ProfileIdc, ProfileIop, LevelIdc);
		}
	}

	public static class Utility
	{
		/// <summary>
		/// Whether an Annex B bitstream holds an IDR slice (NAL unit type 5).
		/// </summary>
		public static bool IsKeyFrame(DataBuffer dataBuffer)
		{
			var data = dataBuffer.Data;
			var end = dataBuffer.Index + dataBuffer.Length;
			for (var i = dataBuffer.Index; i + 3 < end; ++i)
			{
				if (data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 1 && (data[i + 3] & 0x1f) == 5)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Negotiates the profile-level-id against the one in a remote description: same profile, lower level.
		/// </summary>
		public static Error NegotiateProfileLevelId(Sdp.MediaDescription mediaDescription, bool isOffer, bool isLocalDescription, VideoFormat format, ProfileLevelId profileLevelId, out ProfileLevelId negotiated)
		{
			negotiated = profileLevelId;
			if (isLocalDescription)
			{
				return null;
			}
			foreach (var attribute in mediaDescription.Attributes)
			{
				var index = attribute.StartsWith("fmtp:") ? attribute.IndexOf("profile-level-id=") : -1;
				if (index < 0)
				{
					continue;
				}
				var remote = new ProfileLevelId(attribute.Substring(index + 17, 6));
				if (remote.ProfileIdc != profileLevelId.ProfileIdc)
				{
					return new Error(string.Format("H.264 profile {0} does not match {1}.", remote, profileLevelId));
				}
				negotiated = remote.LevelIdc < profileLevelId.LevelIdc ? remote : profileLevelId;
			}
			return null;
		}
	}
}
