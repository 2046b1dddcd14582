/*
 * Copies inspector-set tuning into static fields that the rest of the game reads, and keeps static
 * flags for the system, menu, game and pause states. InitVars does the copying; Init, InMenu,
 * InGame and InPause set the state flags. IngameVar.CreateSwarmBehaviour turns a goo count into a
 * layout of lines: how many goos each line holds, each goo's sideways offset and distance back,
 * and for every goo its line and slot.
 */
using UnityEngine;

public class Constants : MonoBehaviour {

	/// <summary>
	/// These fields take effect only after InitVars copies them into IngameVar and CameraVar.
	/// </summary>
	public int gooNumberPerLine;
	public int gooNumberPerLineVariation;
	public float gooPosWithinLineVariation;
	public float gooMinDistToEachOther;
	public float lineDistance;
	public float lineDistanceVariationMax;
	public float jumpForceMin;
	public float jumpForceMax;
	public int changeMainGooAddLineCount;
	public float changeMainGooAddLineCountForThisTime;
	public float fertilePlainsGrassTime_AlwaysNeeded;
	public float fertilePlainsGrassTime_forZeroGrass;
	public bool fertilePlainsSpawnAsManyGrassAsAvailable;
	public bool fertilePlainsResetTimerAfterGrow;
	public int pointsGrass;
	public int pointsGrassRare;
	public int pointsGrassBlossom;
	public int pointsGrassBlossomRare;
	public int pointsMoss;
	public int pointsMossRare;
	public int pointsPlantSmall;
	public int pointsPlantMedium;
	public int pointsPlantBig;
	public int pointsShyGrass;
	public int pointsShyGrassRare;
	public int pointsPlantBush;
	public int pointsPlantBushRare;
	public float littleJumpHeightMin;
	public float littleJumpHeightMax;
	public int highDivideEnergy;
	public int lowDivideEnergy;
	public float jumpTakeOffRadius;
	public float directionDifferenceToChangeGoo;
	public float distanceToBeOutOfSwarm;
	public float distanceToBecomeInactiv;
	public float outOfSwarmGooDiesTime;
	public int heightToDestroyGoo;
	public float heightDifferenceToChangeY;

	public void InitVars(bool initOnlyOnce) {
		// varsInited is static, so with initOnlyOnce the first call of any instance wins; passing
		// false always copies again.
		if (initOnlyOnce && varsInited) return;
		varsInited = true;

		IngameVar.constGooNumberPerLine = gooNumberPerLine;
		IngameVar.constGooNumberPerLineVariation = gooNumberPerLineVariation;
		IngameVar.constGooPosWithinLineVariation = gooPosWithinLineVariation;
		IngameVar.constGooMinDistToEachOther = gooMinDistToEachOther;
		IngameVar.constLineDistance = lineDistance;
		IngameVar.constLineDistanceVariationMax = lineDistanceVariationMax;
		IngameVar.constJumpForceMin = jumpForceMin;
		IngameVar.constJumpForceMax = jumpForceMax;
		IngameVar.constChangeMainGooAddLineCount = changeMainGooAddLineCount;
		IngameVar.constChangeMainGooAddLineCountForThisTime = changeMainGooAddLineCountForThisTime;
		IngameVar.constFertilePlainsGrassTime_AlwaysNeeded = fertilePlainsGrassTime_AlwaysNeeded;
		IngameVar.constFertilePlainsGrassTime_forZeroGrass = fertilePlainsGrassTime_forZeroGrass;
		IngameVar.constFertilePlainsSpawnAsManyGrassAsAvailable = fertilePlainsSpawnAsManyGrassAsAvailable;
		IngameVar.constFertilePlainsResetTimerAfterGrow = fertilePlainsResetTimerAfterGrow;
		IngameVar.constPointsGrass = pointsGrass;
		IngameVar.constPointsGrassRare = pointsGrassRare;
		IngameVar.constPointsGrassBlossom = pointsGrassBlossom;
		IngameVar.constPointsGrassBlossomRare = pointsGrassBlossomRare;
		IngameVar.constPointsMoss = pointsMoss;
		IngameVar.constPointsMossRare = pointsMossRare;
		IngameVar.constPointsPlantSmall = pointsPlantSmall;
		IngameVar.constPointsPlantMedium = pointsPlantMedium;
		IngameVar.constPointsPlantBig = pointsPlantBig;
		IngameVar.constPointsShyGrass = pointsShyGrass;
		IngameVar.constPointsShyGrassRare = pointsShyGrassRare;
		IngameVar.constPointsPlantBush = pointsPlantBush;
		IngameVar.constPointsPlantBushRare = pointsPlantBushRare;
		IngameVar.constLittleJumpHeightMin = littleJumpHeightMin;
		IngameVar.constLittleJumpHeightMax = littleJumpHeightMax;
		IngameVar.constHighDivideEnergy = highDivideEnergy;
		// The inspector field lowDivideEnergy goes to constLowestDivideEnergy.
		IngameVar.constLowestDivideEnergy = lowDivideEnergy;
		IngameVar.constJumpTakeOffRadius = jumpTakeOffRadius;
		IngameVar.constDirectionDifferenceToChangeGoo = directionDifferenceToChangeGoo;
		IngameVar.constDistanceToBeOutOfSwarm = distanceToBeOutOfSwarm;
		IngameVar.constDistanceToBecomeInactiv = distanceToBecomeInactiv;
		IngameVar.constOutOfSwarmGooDiesTime = outOfSwarmGooDiesTime;
		IngameVar.constHeightToDestroyGoo = heightToDestroyGoo;
		// This value goes to CameraVar, not IngameVar.
		CameraVar.constHeightDifferenceToChangeY = heightDifferenceToChangeY;
	}

	/// <summary>
	/// Shared by all instances for the rest of the run, across scene loads.
	/// </summary>
	static bool varsInited;

	/// <summary>
	/// The system-wide settings, once per run.
	/// </summary>
	public static void Init() {
		// Runs its body only once per run; a frame rate of 0 or less leaves Unity's target frame
		// rate untouched.
		if (SystemVar.constSystemInited) return;
		SystemVar.constSystemInited = true;
		if (SystemVar.constFrameRate > 0) Application.targetFrameRate = SystemVar.constFrameRate;
	}

	public static void InMenu() {
		IngameVar.constIngameReady = false;
		IngameVar.constNoInput = false;
		SystemVar.constGamePaused = false;
		// Leaving a pause through the menu restores normal time.
		Time.timeScale = 1;
	}

	public static void InGame(int thisLevel = 0) {
		// A level given starts it; without one the level being played goes on.
		if (thisLevel > 0) {
			IngameVar.constRecentLevel = thisLevel;
			IngameVar.constLevelStartTime = Time.time;
		}
		// Read from the loaded scene on every call, even when no level number is passed.
		IngameVar.constLevelName = Application.loadedLevelName;
		IngameVar.constIngameReady = true;
		IngameVar.constNoInput = false;
		SystemVar.constGameLoaded = true;
		SystemVar.constGamePaused = false;
	}

	/// <summary>
	/// Sets the flags only; Time.timeScale is left as it is.
	/// </summary>
	public static void InPause() {
		IngameVar.constNoInput = true;
		SystemVar.constGamePaused = true;
	}

	public static class SystemVar {
		public const string constDeviceId = "APP_STORE_ID";
		public static bool constRenderFog;
		public static int constAA;
		public static int pixelLights;
		public static AnisotropicFiltering constAF;
		public static BlendWeights constBw;
		public static int constMasterTextureLimit;
		public static int constShadowCascades;
		public static int constShadowDistance;
		public static ShadowProjection constShadowProection;
		public static string constShadowQuality;
		public static int constUseThisQualitySetting;
		public static DebugDepth constDebugDepth;
		public static bool constSystemInited;
		public static bool constGameLoaded;
		public static bool constGamePaused;
		public static string constDeviceUniqueID;
		/// <summary>
		/// 0 means Init does not set a target frame rate.
		/// </summary>
		public static int constFrameRate = 0;

		public enum DebugDepth {
			all = 0,
			onScreen = 1,
			onConsole = 2,
			none = 3,
		}
	}

	public static class CameraVar {
		public static float constHeightDifferenceToChangeY;
		public static int constfieldOfView = 0;
	}

	public static class SoundVar {
		public static float rollOffMinDist;
		public static float rollOffMaxDist;
		public static AudioRolloffMode audioRolloffMode;
		public static bool soundOn = false;
	}

	public static class IngameVar {
		public static bool constIngameReady;
		public static int constRecentLevel;
		/// <summary>
		/// The per-level arrays are not allocated in this file.
		/// </summary>
		public static int[] constNumberOfGoosToStart;
		public static int[] constNumberOfGoosToFinish;
		public static int constHeightToDestroyGoo;
		public static float constLittleJumpHeightMin;
		public static float constLittleJumpHeightMax;
		public static int constHighDivideEnergy;
		public static int constLowestDivideEnergy;
		public static int[] constCurrentBest_Local_Goos;
		public static float[] constCurrentBest_Local_Time;
		public static int[] constCurrentBest_Local_Points;
		public static int constActiveGooCount;
		public static float constJumpForceMin;
		public static float constJumpForceMax;
		public static int constGooNumberPerLine;
		public static int constGooNumberPerLineVariation;
		public static float constGooPosWithinLineVariation;
		public static float constGooMinDistToEachOther;
		public static float constLineDistance;
		public static float constLineDistanceVariationMax;
		public static int constNumberOfLines;
		/// <summary>
		/// Filled by CreateSwarmBehaviour: the goo count per line, then, indexed [line, slot], the
		/// sideways offset, the distance back and a used flag, then the line and slot of each goo
		/// by number.
		/// </summary>
		public static int[] constGoosPerLineStruct;
		/// <summary>
		/// Allocated all false on each layout.
		/// </summary>
		public static bool[,] constGoosPosAlreadyUsedStruct;
		public static int[] constLineForGooWithNr;
		public static int[] constPosForGooWithNr;
		public static float[,] constGoosPosPerLineStruct;
		public static float[,] constDistancePerGooPerLine;
		public static int constChangeMainGooAddLineCount;
		public static float constChangeMainGooAddLineCountForThisTime;
		public static float constFertilePlainsGrassTime_AlwaysNeeded;
		public static float constFertilePlainsGrassTime_forZeroGrass;
		public static bool constFertilePlainsSpawnAsManyGrassAsAvailable;
		public static bool constFertilePlainsResetTimerAfterGrow;
		public static int constPointsGrass;
		public static int constPointsGrassRare;
		public static int constPointsGrassBlossom;
		public static int constPointsGrassBlossomRare;
		public static int constPointsMoss;
		public static int constPointsMossRare;
		public static int constPointsPlantSmall;
		public static int constPointsPlantMedium;
		public static int constPointsPlantBig;
		public static int constPointsShyGrass;
		public static int constPointsShyGrassRare;
		public static int constPointsPlantBush;
		public static int constPointsPlantBushRare;
		public static int constHowToControl;
		public static float constTouchDistanceModif;
		public static float constJumpTakeOffRadius;
		public static float constDirectionDifferenceToChangeGoo;
		public static float constDistanceToBeOutOfSwarm;
		public static float constDistanceToBecomeInactiv;
		public static float constOutOfSwarmGooDiesTime;
		public static float constLevelStartTime;
		public static string constLevelName;
		public static bool constNoInput = false;

		public static void SetSwarmGooPerLineCount(int changeVal) {
			// Relative change: the count is added to the current total, and a total below zero
			// becomes zero.
			CreateSwarmBehaviour(constActiveGooCount + changeVal);
		}

		/// <summary>
		/// Rebuilds the layout for exactly this many goos.
		/// </summary>
		public static void SetSwarmGooPerLineCountAbsolut(int nr) {
			CreateSwarmBehaviour(nr);
		}

		/// <summary>
		/// Splits the goos into lines of constGooNumberPerLine, give or take the variation; in a line
		/// they lie side by side around its centre, each line behind the one before.
		/// </summary>
		public static void CreateSwarmBehaviour(int activeGoos) {
			constActiveGooCount = Mathf.Max(0, activeGoos);
			// At least one goo per line. maxPerLine, the most any line can draw, sets the column
			// count of the 2D arrays.
			int perLine = Mathf.Max(1, constGooNumberPerLine);
			int maxPerLine = perLine + Mathf.Max(0, constGooNumberPerLineVariation);

			System.Collections.Generic.List<int> lines = new System.Collections.Generic.List<int>();
			// Each line draws perLine plus a value from -variation to +variation (the integer
			// Random.Range excludes its upper bound), clamped to the goos left, so the lines add
			// up to the total exactly. Example: 10 goos, 4 per line, variation 1: draws of 5 and 3
			// leave 2, so the third draw is clamped to 2, giving [5, 3, 2].
			for (int left = constActiveGooCount; left > 0; left -= lines[lines.Count - 1])
				lines.Add(Mathf.Clamp(perLine + Random.Range(-constGooNumberPerLineVariation, constGooNumberPerLineVariation + 1), 1, left));

			constNumberOfLines = lines.Count;
			constGoosPerLineStruct = lines.ToArray();
			// The arrays are rebuilt on every call, so earlier layouts are replaced.
			constGoosPosPerLineStruct = new float[constNumberOfLines, maxPerLine];
			constDistancePerGooPerLine = new float[constNumberOfLines, maxPerLine];
			constGoosPosAlreadyUsedStruct = new bool[constNumberOfLines, maxPerLine];
			constLineForGooWithNr = new int[constActiveGooCount];
			constPosForGooWithNr = new int[constActiveGooCount];

			int nr = 0;
			for (int line = 0; line < constNumberOfLines; line++) {
				int count = constGoosPerLineStruct[line];
				for (int pos = 0; pos < count; pos++) {
					// Slots are centred on 0: with 3 goos and a spacing of 2, the base offsets are
					// -2, 0 and 2, before the random jitter.
					constGoosPosPerLineStruct[line, pos] = (pos - (count - 1) * 0.5f) * constGooMinDistToEachOther + Random.Range(-constGooPosWithinLineVariation, constGooPosWithinLineVariation);
					// Line n sits n times lineDistance back, plus 0 up to
					// lineDistanceVariationMax.
					constDistancePerGooPerLine[line, pos] = line * constLineDistance + Random.Range(0f, constLineDistanceVariationMax);
					constLineForGooWithNr[nr] = line;
					constPosForGooWithNr[nr] = pos;
					nr++;
				}
				// Runs after the whole line is filled; the between-lines check reads the previous
				// line, which is already final.
				EnsureMinDistanceWithinLines(line);
				EnsureMinDistanceBetweenLines(line, count);
			}
		}

		/// <summary>
		/// A single left-to-right pass that only pushes slots rightwards. With a spacing of 2,
		/// offsets -2 and -0.5 become -2 and 0, so jitter can shift the rest of the row.
		/// </summary>
		static void EnsureMinDistanceWithinLines(int lineNr) {
			for (int pos = 1; pos < constGoosPerLineStruct[lineNr]; pos++)
				constGoosPosPerLineStruct[lineNr, pos] = Mathf.Max(constGoosPosPerLineStruct[lineNr, pos], constGoosPosPerLineStruct[lineNr, pos - 1] + constGooMinDistToEachOther);
		}

		/// <summary>
		/// Each goo of this line is placed at least one goo spacing, not lineDistance, behind the
		/// farthest goo of the line before. With a previous maximum of 3.2 and a spacing of 1,
		/// every goo here is at least 4.2 back.
		/// </summary>
		static void EnsureMinDistanceBetweenLines(int lineNr, int gooPositionsPerLine) {
			if (lineNr == 0) return;
			float previousLine = 0;
			for (int pos = 0; pos < constGoosPerLineStruct[lineNr - 1]; pos++)
				previousLine = Mathf.Max(previousLine, constDistancePerGooPerLine[lineNr - 1, pos]);
			for (int pos = 0; pos < gooPositionsPerLine; pos++)
				constDistancePerGooPerLine[lineNr, pos] = Mathf.Max(constDistancePerGooPerLine[lineNr, pos], previousLine + constGooMinDistToEachOther);
		}
	}

	public static class MenuVar {
		public const int constMenuNr = 1;
	}

	public static class Prefs {
		public const string unlockConnection = "UnlockedConnections";
		public const string missionStati = "MissionStati_";
	}
}
