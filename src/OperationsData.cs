using UnityEngine;

/// <summary>
/// The gameplay settings of the swarm, grouped by what they tune; SystemInit holds the level's set
/// (gamePlayOperationsData) and the goos read it.
/// </summary>
[System.Serializable]
public class OperationsData
{
	public	Som			som					= new Som();
	public	Planto		planto				= new Planto();
	public	Ice			ice					= new Ice();
	public	Effects		effects				= new Effects();
	public	Rests		rests				= new Rests();
	public	CamControl	camControl			= new CamControl();
	public	Mats		mats				= new Mats();
	public	Some		some				= new Some();
	public	Goo			goo					= new Goo();
	public	GetValue	getValue			= new GetValue();
	// Degrees from up: a slope under it counts as ground that a goo lands on.
	public	float		steepAngleClimbable	= 50f;

	[System.Serializable]
	public class Som
	{
		// The swarm's velocity, eased by the SomController.
		public	Vector3	SchwarmVelocity;
		public	float	thisSwarmMinVelocityPerspectiveMain		= 1f;
		public	float	thisSwarmMinVelocityPerspectiveLine0	= 0.8f;
		public	float	thisSwarmMinVelocityPerspectiveLine1	= 0.6f;
		public	float	thisSwarmMinVelocityPerspectiveLine2	= 0.6f;
		public	float	thisSwarmMinVelocityPerspectiveUpside	= 0.2f;
		public	float	thisSwarmMinVelocityPerspectiveDownside	= 0.2f;
		public	float	gooDiesWhenRotatedTooMuchOnOwnRight		= 4f;
		public	float	gooDiesWhenItsTooFarAway				= 30f;
		public	float	doDizzleGoo								= 1f;
		public	float	fallFromUpgroundForwardPlatformMotion	= 1f;
		public	float	fallFromUpgroundPlatformMotion			= 0.5f;
		public	float	maxVelocity								= 8f;
		// A goo keeps at least minDistance from the main goo and is in the swarm within maxDistance of it.
		public	float	minDistance								= 0.6f;
		public	float	minDistanceIncreasement					= 0.4f;
		public	float	maxDistance								= 5f;
		public	int		minFramesForDistance					= 10;
		public	Planto	planto									= new Planto();
	}

	[System.Serializable]
	public class Planto
	{
		public	bool	on;
		public	float	forwardMoveSpeed						= 0f;
		public	float	veloToPlopCollect						= 1f;
		public	float	climbeableSteepAngle					= 40f;
	}

	[System.Serializable]
	public class Ice
	{
		public	float	yVeloToLumber							= 2f;
		public	Planto	planto									= new Planto();
	}

	[System.Serializable]
	public class Effects
	{
		public	float	goosIncreasementOfDistanceToHelpMainGoo	= 0.1f;
		public	int		framesIncreasementOfDistanceToLetOtherSwarmGosFall	= 2;
		public	float	flingOutVelocity						= 10f;
		public	float	flipUpVelocity							= 8f;
		public	float	hitDuration								= 0.5f;
	}

	[System.Serializable]
	public class Rests
	{
		// Lengths of the ray down from a goo's centre: ground within the first means the goo is pressed
		// onto it (it rolls), within the second that it hops along, as a goo resting on the ground does.
		public	float	checkGroundedDistance					= 0.2f;
		public	float	checkHoppingDistance					= 1.5f;
		public	float	fallFromWallGravity						= 1f;
	}

	[System.Serializable]
	public class CamControl
	{
		public	float	yVelocityToStopSteepRotation			= 3f;
	}

	[System.Serializable]
	public class Mats
	{
		public	Material	mitLicht_50halb;
	}

	[System.Serializable]
	public class Some
	{
		public	float	additionalDistance						= 1f;
	}

	[System.Serializable]
	public class Goo
	{
		public	string	gooComesInSoundMenu;
	}

	[System.Serializable]
	public class GetValue
	{
		// Seconds a young goo out of the swarm lives on.
		public	float	gooDiesOutOfSwarm						= 2f;
	}
}
