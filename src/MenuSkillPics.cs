/// <summary>
/// The skill pictures of the menu; Skills names the skills that a mission can need.
/// </summary>
public static class MenuSkillPics
{
	public	enum Skills
	{
		none,
		jump,
		wallturn,
		twoPlayer,
		pivot,
		bounce,
		bounceStress,
		dash,
		explode,
		glide,
		shoot,
		split
	}
}
