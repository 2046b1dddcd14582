/// <summary>
/// The tutorial slides of levels 1 to 16, by slide number (1-based, below 32: they index the
/// stored deactivation flags, whose entry 0 switches all tutorials off), in the order they are
/// offered.
/// </summary>
public static class LevelTutorialInfo
{
	public	static	int[]	tuto1	=	{ 1, 2, 3 };
	public	static	int[]	tuto2	=	{ 4, 5 };
	public	static	int[]	tuto3	=	{ 6 };
	public	static	int[]	tuto4	=	{ 7 };
	public	static	int[]	tuto5	=	{ 8 };
	public	static	int[]	tuto6	=	{ 9 };
	public	static	int[]	tuto7	=	{ 10 };
	public	static	int[]	tuto8	=	{ 11 };
	public	static	int[]	tuto9	=	{ 12 };
	public	static	int[]	tuto10	=	{ 13, 14 };
	public	static	int[]	tuto11	=	{ 15, 16 };
	public	static	int[]	tuto12	=	{ 17 };
	public	static	int[]	tuto13	=	{ 18 };
	public	static	int[]	tuto14	=	{ 19 };
	public	static	int[]	tuto15	=	{ 20 };
	public	static	int[]	tuto16	=	{ 21 };
}
