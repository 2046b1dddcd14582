using UnityEngine;

/// <summary>
/// Runs in edit mode, which is why the paths are also kept in static fields that need no Start
/// call.
/// </summary>
[ExecuteInEditMode]
public class AnimatedGooIdles : MonoBehaviour {

    public TextAsset idleAnimationTextFile;
    [System.Serializable]
    public class PositionPath
    {
        public PositionPath(Vector3[] pos)
        {
        }
    }

    [System.Serializable]
    public class RotationPath
    {
        public RotationPath(Vector3[] rot)
        {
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
    }

}
