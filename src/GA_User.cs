/*
 * Builds a "user" analytics event from gender, profile, device and install-source details and
 * passes it to Analytics.Submit. The three public overloads differ only in how many details they
 * take. Each overload fills the rest with null and calls the shared builder.
 */
using System.Collections.Generic;

public class GA_User
{
	public void NewUser(GA_User.Gender gender, int? birth_year, int? friend_count)
	{
		CreateNewUser(gender, birth_year, friend_count, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
	}

	public void NewUser(GA_User.Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk)
	{
		CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, null, null, null, null, null, null, null);
	}

	public void NewUser(GA_User.Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID)
	{
		CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, installPublisher, installSite, installCampaign, installAdgroup, installAd, installKeyword, facebookID);
	}

	/// <summary>
	/// Takes the full parameter list that the public overloads share.
	/// The event holds the gender and every value given; the ones left out (null) stay out of it.
	/// </summary>
	private void CreateNewUser(GA_User.Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		// Gender is sent as its enum name; for example, Gender.Female becomes "Female".
		parameters.Add("gender", gender.ToString());
		// Nullable numbers are added as plain ints only when they hold a value.
		if (birth_year.HasValue) parameters.Add("birth_year", birth_year.Value);
		if (friend_count.HasValue) parameters.Add("friend_count", friend_count.Value);

		// The names and values arrays pair up by position, so both must keep the same order and
		// length. osVersion goes out under the key "os_version". All keys are distinct, so Add
		// never meets a duplicate.
		string[] names = new string[] { "ios_id", "android_id", "platform", "device", "os", "os_version", "sdk", "install_publisher", "install_site", "install_campaign", "install_adgroup", "install_ad", "install_keyword", "facebook_id" };
		string[] values = new string[] { ios_id, android_id, platform, device, os, osVersion, sdk, installPublisher, installSite, installCampaign, installAdgroup, installAd, installKeyword, facebookID };
		for (int i = 0; i < names.Length; i++)
		{
			if (values[i] != null) parameters.Add(names[i], values[i]);
		}

		Analytics.Submit("user", parameters);
	}

	public enum Gender
	{
		/// <summary>
		/// Sent as "Unknown" when no gender is known.
		/// </summary>
		Unknown,
		Male,
		Female
	}
}
