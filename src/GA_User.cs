public class GA_User
{
	/// <summary>
	/// Each overload passes a longer prefix of the same parameter list. Nullable year and friend
	/// count let callers leave them out.
	/// </summary>
	public void NewUser(GA_User.Gender gender, int? birth_year, int? friend_count)
	{
	}

	public void NewUser(GA_User.Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk)
	{
	}

	public void NewUser(GA_User.Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID)
	{
	}

	/// <summary>
	/// Takes the full parameter list that the public overloads share.
	/// </summary>
	private void CreateNewUser(GA_User.Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID)
	{
	}

	/// <summary>
	/// Unknown comes first, so an unset Gender defaults to it.
	/// </summary>
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}
}
