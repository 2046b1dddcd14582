/*
 * Reads one idle clip from a text asset through XMLReader and keeps it as a single position path
 * and a single rotation path. The paths are also published in static fields so other code can
 * reach them without an instance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedGooIdles : MonoBehaviour {

    public TextAsset idleAnimationTextFile;
    [System.Serializable]
    public class PositionPath
    {
        public Vector3[] positions;
        /// <summary>
        /// Keeps the given array itself, so the caller and the path share it.
        /// </summary>
        public PositionPath(Vector3[] pos)
        {
            positions = pos;
        }
    }

    [System.Serializable]
    public class RotationPath
    {
        public Vector3[] rotations;
        public RotationPath(Vector3[] rot)
        {
            rotations = rot;
        }
    }

    [SerializeField]
    PositionPath[] allPositions = null;
    [SerializeField]
    RotationPath[] allRotations = null;

    // we need static references too fir editor modus (no start functions) 
    public static PositionPath[] staticPositions = null;
    public static RotationPath[] staticRotations = null;

    void Start()
    {
        // Without a file, the serialized arrays and the static fields stay as they were.
        if (idleAnimationTextFile == null) return;
        XMLReader xmlr = new XMLReader();
        xmlr.ReadAnimationDataForTransformAsText(idleAnimationTextFile);
        Vector3[] pos = new Vector3[xmlr.animations.Length];
        Vector3[] rot = new Vector3[xmlr.animations.Length];
        for (int i = 0; i < pos.Length; i++)
        {
            pos[i] = xmlr.animations[i].localPosition;
            rot[i] = xmlr.animations[i].localAngle;
        }
        allPositions = new PositionPath[] { new PositionPath(pos) };
        allRotations = new RotationPath[] { new RotationPath(rot) };
        // The statics point at the same arrays as this instance; the last Start to run sets them.
        staticPositions = allPositions;
        staticRotations = allRotations;
    }

}
