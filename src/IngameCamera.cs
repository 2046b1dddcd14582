/*
 * Steers the main camera every LateUpdate by slerping it towards an inlay transform, with a timed
 * random shake on top. Helpers place that inlay: CalcGooCenter centers it above the mean goo
 * position, SetNewHeightHelper raises it through a four-state follow whose state and last height
 * persist between frames, and StartMovingObject and MoveObjectCam pan it towards another object
 * while moveObject is set. The component stays disabled until Init supplies the SystemInit.
 */
using UnityEngine;

public partial class IngameCamera : MonoBehaviour
{
    /// <summary>
    /// States of the vertical follow in SetNewHeightHelper; cameraBehave starts at accelerate, the
    /// zero value.
    /// </summary>
    enum CameraBehaviour
    {
        accelerate,
        catchUp,
        brake,
        remain
    }

    public float distance;
    public float height;

    Transform inlayCamTr;

    Transform tr;

    Transform[] allGoos;
    int allGoosLength;

    bool calcCenter;

    SystemInit system;

    void Start()
    {
        tr = transform;

        // Start derives height from distance: a distance of 22 gives a height of 10.
        height = distance / 2.2f;
    }

    public bool shake;

    /// <summary>
    /// Selects a branch in MoveCamera; catchUpTarget is 4, so the values 2 and 3 reach the default
    /// branch and only log an error.
    /// </summary>
    public enum CameraMovementStruct
    {
        instant,
        lerp,
        catchUpTarget = 4
    }

    public int shakeQuantity;
    public bool slowEndingActive;
    public float slowEndingMultiplier;

    float heightLerpValue;
    float newHeightAddition;

    float previousHeightDistance;
    float heightChangeOverTime;
    float heightChangeOverTimeTimer;
    bool heightChangeOverTimeTrigger;
    float heightChangeDuration;
    float lerpValue;

    public float maxDistToTarget;

    float previousDistLerp;
    float previousDist;
    float distToRemain;
    float previousExpontent;

    bool wasOnceHighEnough;

    float lerpToTarget;

    float minTimerToRemain;
    float remainTimer;

    float distChangeOverTime;
    float distChangeTimer;
    bool slowlyAcc;
    float lerpFrom;
    float lerpTo;
    float calc;

    float targetSpeed;
    float distanceDifference;
    float yChangeMaxToStop;
    float yChangeTimer;
    float yChangeTimeMax;

    bool lerpNewY;

    bool allowChangeY;

    float heightTimer;

    float heighTimerMultiplier;

    float previousCorrectedHeight;

    public TextMesh camBehaviourDebug;

    CameraBehaviour cameraBehave;

    float previousYForLerp;
    public float heightLerpMultiplier;
    bool lerpLookAt;
    bool moveObject;
    Transform movingObject;
    float cameraMovingLerpLerp;

    float shakeTimer;
    int shakeCounter;

    float slowEndingTimer;

    void Awake()
    {
        // Kept off until Init provides system, which LateUpdate reads while a shake runs.
        enabled = false;
    }

    public void Init(SystemInit sys)
    {
        system = sys;
        enabled = true;
    }

    public void StartIngameAgain()
    {
        // Switching enabled off and on raises the disable and enable callbacks and leaves the
        // component running even if it was off.
        enabled = false;
        enabled = true;
    }

    void LateUpdate()
    {
        // Time.smoothDeltaTime as the factor moves the camera that fraction of the remaining gap
        // each frame, about 1/60 at 60 frames per second, so it eases in without fully arriving.
        Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, inlayCamTr.position, Time.smoothDeltaTime);
        Camera.main.transform.localRotation = Quaternion.Slerp(Camera.main.transform.localRotation, inlayCamTr.localRotation, Time.smoothDeltaTime);

        if (shake)
        {
            // Outside the ingame state the shake only pauses: the early return also skips the
            // countdown.
            if (system.State != SystemInit.LevelState.ingame)
                return;

            // The first shake fires at once from the -0.5 sentinel that ScriptShake sets with the
            // counter at 0; later ones fire when the timer has run down to 0.
            if ((shakeTimer == -0.5f && shakeCounter == 0) || (shakeTimer <= 0f && shakeCounter > 0))
            {
                shakeTimer = 0.5f;
                shakeCounter++;

                // A random vector in the cube from -1 to 1 per axis, scaled by 4 to 7: (0.5, -0.5,
                // 0) times 6 gives (3, -3, 0), magnitude about 4.24, turned over about 0.085
                // seconds.
                Vector3 tmpRot = new Vector3(1f - 2f * Random.value, 1f - 2f * Random.value, 1f - 2f * Random.value) * Random.Range(4f, 7f);
                iTween.RotateAdd(Camera.main.gameObject, tmpRot, tmpRot.magnitude / 50f);

                if (shakeCounter >= shakeQuantity)
                {
                    shake = false;
                }

            }

            // With slowEndingActive the countdown runs at (0.5 - slowEndingTimer) / 0.5 * 4 times
            // the normal rate: 4 at the start, 2 after 0.25 seconds and 0 at 0.5 seconds, where
            // the shake is ended.
            shakeTimer -= Time.smoothDeltaTime * slowEndingMultiplier * (slowEndingActive ? ((0.5f - slowEndingTimer) / 0.5f) * 4f : 1);


            if (slowEndingActive)
            {
                slowEndingTimer += Time.smoothDeltaTime;

                if (slowEndingTimer >= 0.5f)
                    shake = false;
            }
        }

    }

    /// <summary>
    /// Averages the positions of the goos that still exist; recalcGoos refreshes the cached allGoos
    /// list for the chosen type, otherwise the last list is reused. The local tr shadows the field,
    /// so this moves the inlay and its parent, never the field tr.
    /// </summary>
    void CalcGooCenter(bool recalcGoos, IngameControls.GOOTYPE gt = IngameControls.GOOTYPE.CONTROLABLE)
    {
        Transform tr;

        Vector3 center = new Vector3(0, 0, 0);
        Transform[] goos;

        if (recalcGoos)
        {
            switch (gt)
            {
                case IngameControls.GOOTYPE.CONTROLABLE:
                    goos = ScriptPlayer.Controls.GetAllControlableGoos();
                    break;
                case IngameControls.GOOTYPE.IRRELEVANT:
                    goos = ScriptPlayer.Controls.GetAllInControlableGoos();
                    break;
                default:
                    goos = ScriptPlayer.Controls.GetAllGoos();
                    break;
            }

            allGoos = goos;
            allGoosLength = goos.Length;
        }

        goos = allGoos;
        int count = 0;

        for (int i = 0; i < allGoosLength; i++)
        {
            if (goos[i])
            {
                tr = goos[i];
                center += tr.position;
                count++;
            }
        }

        // The offset is applied before the divide, so the center drops by 0.5 divided by the goo
        // count. Missing goos are not counted; with none the camera stays where it is.
        center.y -= 0.5f;
        if (count == 0)
            return;
        center /= count;

        tr = inlayCamTr;

        // The parent is moved after the inlay and carries it along, so this world position ends up
        // shifted by the parent's move; the parent sits height above the center, 10 for distance
        // 22, tilted 20 degrees about x.
        tr.position = new Vector3(5f, center.y, -distance);
        height = Mathf.Abs(distance / 2.2f);

        tr.parent.position = new Vector3(center.x, center.y + height, center.z);
        tr.parent.eulerAngles = new Vector3(20, 0, 0);

        transform.position = tr.position;
        transform.rotation = tr.rotation;
    }

    public void MainGooChanged(Vector3 targetPos)
    {
        // While an object move runs, gooControlSphere keeps pointing at the moved object.
        if (!moveObject)
            ScriptPlayer.Controls.MainGoo = ScriptPlayer.Controls.gooControlSphere = ScriptPlayer.geeChoosen;
    }

    /// <summary>
    /// lerp and catchUpTarget both take the point t of the way from the main camera to the main goo
    /// and hand it to SetNewHeightHelper; instant recenters on the controllable goos.
    /// </summary>
    void MoveCamera(CameraMovementStruct cms, float t = 0)
    {
        switch(cms)
        {
            case CameraMovementStruct.lerp:

                Vector3 targetPos = ScriptPlayer.Controls.MainGoo.position;
                Vector3 calcPos = Vector3.Lerp(Camera.main.transform.position, targetPos, t);


                SetNewHeightHelper(calcPos);

                break;

            case CameraMovementStruct.instant:
                CalcGooCenter(true);
                break;
            case CameraMovementStruct.catchUpTarget:

                targetPos = ScriptPlayer.Controls.MainGoo.position;
                calcPos = Vector3.Lerp(Camera.main.transform.position, targetPos, t);


                SetNewHeightHelper(calcPos);

                break;
            default:
                Debug.LogError("Mou:" + cms + " not implemented");
                break;
        }
    }

    void SetNewHeightHelper(Vector3 calcPos)
    {
        // With a goo group of size above 1 at index k, only every fourth control is read and the
        // scan jumps to 4 * k; GooSize {1, 1, 3} reads controls 1, 8, 12, 16, while all sizes 1
        // read every control from 1 on.
        int everyPosInGooDistSet = 1;
        int everyPosInGooDistAdded = 0;

        for (int k = 0; k < ScriptPlayer.system.GooSize.Length; k++)
        {
            if (ScriptPlayer.system.GooSize[k] > 1)
            {
                everyPosInGooDistSet = 4;
                everyPosInGooDistAdded += 4 * k;
                break;
            }

        }

        maxDistToTarget = 0;
        for (int i = 1; i < ScriptPlayer.Controls.allGooControls.Length; i += everyPosInGooDistSet)
        {
            if (i > 1 && i < everyPosInGooDistAdded)
                i = everyPosInGooDistAdded;
            if (ScriptPlayer.Controls.allGooControls[i] == null || ScriptPlayer.Controls.allGooControls[i].state == GooControls.GooState.dead || !ScriptPlayer.Controls.allGooControls[i].gameObject.activeInHierarchy)
                continue;

            int gooArrayIndex = ScriptPlayer.Controls.allGooControls[i].arrayIndex;
            // dist is how far the goo, or its parent for a grouped goo, lies below calcPos; a goo
            // above it gives a negative value.
            float dist = calcPos.y - (ScriptPlayer.system.GooSize[gooArrayIndex] == 1 || everyPosInGooDistSet == 1 ? ScriptPlayer.Controls.allGooControls[i].transform : ScriptPlayer.Controls.allGooControls[i].transform.parent).position.y;

            // Goos of array index 0 count 10 percent farther below.
            if (gooArrayIndex == 0)
                dist *= 1.1f;

            if (heightChangeOverTimeTrigger)
            {

            } else
            {

                // The maximum starts from 0 on each call, so goos above the point never pull it
                // below 0; during a timed height change the scan result is not kept.
                maxDistToTarget = Mathf.Max(maxDistToTarget, dist);
            }
        }

        if (maxDistToTarget > 2f)
            wasOnceHighEnough = true;

        if (heightChangeOverTimeTrigger)
        {
            // With heightChangeOverTime 2 the timer reaches 0.5 after one second, and SmoothStep
            // has then added half of newHeightAddition to previousHeightDistance.
            heightChangeOverTimeTimer = Mathf.Min(heightChangeOverTimeTimer + Time.smoothDeltaTime / heightChangeOverTime, 1f);


            maxDistToTarget = previousHeightDistance + Mathf.SmoothStep(0, newHeightAddition, heightChangeOverTimeTimer);


            if (heightChangeOverTimeTimer == 1)
                heightChangeOverTimeTrigger = false;
        }

        // distToRemain is 0.89 of the maximum plus 30 percent of that: a maximum of 10 gives
        // 11.57.
        distToRemain = maxDistToTarget * 0.89f + 3f * (maxDistToTarget * 0.89f) / 10f;
        calcPos.y += maxDistToTarget;


        switch (cameraBehave)
        {
            case CameraBehaviour.accelerate:

                // Accelerate creeps up 0.5 units per second but drops straight to a lower target,
                // since Min takes the target; from 3 towards 10 it is at 3.5 after one second.
                // catchUp begins once both round equal after starting below.
                distChangeOverTime = Mathf.Abs(calcPos.y - previousCorrectedHeight) * 40;

                previousCorrectedHeight = Mathf.Min(previousCorrectedHeight + Time.smoothDeltaTime * 0.5f, calcPos.y);
                tr.position = new Vector3(5f, previousCorrectedHeight, -distance);

                if (previousCorrectedHeight != calcPos.y)
                    slowlyAcc = true;

                if (Mathf.Round(previousCorrectedHeight) == Mathf.Round(calcPos.y) && slowlyAcc)
                    cameraBehave = CameraBehaviour.catchUp;

                break;

            case CameraBehaviour.catchUp:

                // catchUp rises 2 units per second and brakes once the target drops below, both
                // round equal, or the camera is min(100, goo spread / 6 + 10) above
                // gooControlSphere, e.g. 20 for a spread of 60.
                if (Mathf.Round(previousCorrectedHeight) > Mathf.Round(calcPos.y + distToRemain / 1.7f))
                {

                    distChangeOverTime = (slowlyAcc ? Mathf.Abs(calcPos.y - previousCorrectedHeight) : calcPos.y) * 10;
                    slowlyAcc = false;
                }

                if (calcPos.y > previousCorrectedHeight)
                    slowlyAcc = false;

                previousCorrectedHeight = Mathf.Min(previousCorrectedHeight + Time.smoothDeltaTime * 2f, calcPos.y);
                tr.position = new Vector3(5f, previousCorrectedHeight, -distance);

                if (calcPos.y < previousCorrectedHeight ||
                    Mathf.Round(previousCorrectedHeight) == Mathf.Round(calcPos.y) || Mathf.Min(100, TestDistanceBetweenGoos() / 6f + 10f) <= tr.position.y - ScriptPlayer.Controls.gooControlSphere.position.y)
                {
                    cameraBehave = CameraBehaviour.brake;
                }

                break;

            case CameraBehaviour.brake:

                // A zero distChangeOverTime makes the step infinite, and the timer clamps to 1 at
                // once.
                distChangeTimer = Mathf.Min(1f, distChangeTimer + Time.smoothDeltaTime / distChangeOverTime);

                // The SmoothStep start moves each frame, because previousCorrectedHeight is
                // overwritten with the current height at the end of every call.
                calc = Mathf.SmoothStep(Mathf.Round(previousCorrectedHeight), calcPos.y, distChangeTimer);
                tr.position = new Vector3(5f, calc, -distance);

                if (Mathf.Round(calc) == Mathf.Round(calcPos.y))
                {
                    cameraBehave = CameraBehaviour.remain;
                    previousCorrectedHeight = calcPos.y;
                    distChangeTimer = 0;

                    lerpLookAt = false;
                }
                else
                    distChangeOverTime = Mathf.Min(Mathf.Max(Mathf.Abs(calcPos.y - previousCorrectedHeight), 10), Mathf.Abs(calcPos.y - previousCorrectedHeight)) * 20f;

                slowlyAcc = false;

                break;

            case CameraBehaviour.remain:



                // remain tracks the target directly until the goos spread farther than
                // distToRemain.
                tr.position = new Vector3(5f, calcPos.y, -distance);

                if (TestDistanceBetweenGoos() > distToRemain)
                    cameraBehave = CameraBehaviour.catchUp;

                break;
        }


        inlayCamTr.position = new Vector3(5, tr.position.y + height, -distance);

        previousCorrectedHeight = tr.position.y;

        if (camBehaviourDebug)
        {
            camBehaviourDebug.text = "Behave: " + cameraBehave + ";\n" + (Mathf.Round(previousCorrectedHeight) == Mathf.Round(calcPos.y)) + ";\n" + wasOnceHighEnough + "\n lerp t: " + distChangeTimer + ";\n dist: " + Mathf.Max(100, TestDistanceBetweenGoos()/6f + 10f) + ";\n ist: " + (tr.position.y - ScriptPlayer.Controls.gooControlSphere.position.y) + "------";
        }
    }

    public void DenyMovementY()
    {
        allowChangeY = false;
    }

    public void AllowMovementY()
    {
        allowChangeY = true;
    }

    public void StopCamera()
    {
        ScriptPlayer.Controls.gooControlSphere = ScriptPlayer.Controls.MainGoo;

        if (!moveObject)
        {
            enabled = false;
        }
    }

    public void ResetCamValToRemain(Vector2 checkPointWasTarget)
    {
    }

    /// <summary>
    /// Places tr at the given x and y, eases the parent towards a point 10 above it and towards
    /// rot, and restarts the follow from the parent's height; this object is detached at the main
    /// camera's x and y with z at distance.
    /// </summary>
    public void SetCamTo(Vector3 pos, Quaternion rot)
    {
        tr.position = new Vector3(pos.x, pos.y, -distance);
        tr.parent.position = Vector3.Lerp(tr.parent.position, new Vector3(tr.position.x, tr.position.y + 10, tr.position.z), Time.smoothDeltaTime * 3);
        tr.parent.rotation = Quaternion.Lerp(tr.parent.rotation, rot, Time.smoothDeltaTime * 3);

        previousCorrectedHeight = tr.parent.position.y;

        Vector3 posess = Camera.main.transform.position;
        transform.position = new Vector3(posess.x, posess.y, distance);
        transform.parent = null;
    }

    public void Disable()
    {
        enabled = false;
    }

    public void StartMovingObject(Transform target, Vector3 lookThere)
    {
        cameraMovingLerpLerp = 0;
        cameraMovingLerpLerp = Mathf.Clamp01(cameraMovingLerpLerp);

        Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, new Vector3(5f, Camera.main.transform.position.y, distance), Time.smoothDeltaTime);

        Vector3 calc = Vector3.Slerp(Camera.main.transform.position, inlayCamTr.position, Time.smoothDeltaTime);

        tr.position = new Vector3(5f, calc.y, -distance);

        Quaternion orgRot = Camera.main.transform.rotation;

        // LookAt only computes the wanted rotation: the old one is put back and the camera then
        // turns one frame's fraction towards it.
        Camera.main.transform.LookAt(lookThere);

        Quaternion wantedRot = Camera.main.transform.localRotation;

        Camera.main.transform.localRotation = orgRot;

        // adds slow rotation after focussing object at start
        Camera.main.transform.localRotation =  Quaternion.Slerp(Camera.main.transform.localRotation, wantedRot, Time.smoothDeltaTime);



        tr.parent.position = new Vector3(tr.parent.position.x, Mathf.Lerp(tr.parent.position.y, target.position.y, Time.smoothDeltaTime * 5), tr.parent.position.z);



        // While moveObject is set, StopCamera keeps the component enabled and MainGooChanged
        // leaves gooControlSphere on this target.
        ScriptPlayer.Controls.gooControlSphere = movingObject = target;

        moveObject = true;

        if (!enabled)
            enabled = true;
        
    }

    public void EndMovingObject()
    {
        moveObject = false;

        calcCenter = false;

        // Ends the move without changing enabled; both goo references go back to geeChoosen.
        ScriptPlayer.Controls.MainGoo = ScriptPlayer.Controls.gooControlSphere = ScriptPlayer.geeChoosen;        
    }

    void MoveObjectCam()
    {
        // cameraMovingLerpLerp reaches 1 after two seconds.
        cameraMovingLerpLerp = Mathf.Clamp01(cameraMovingLerpLerp + Time.smoothDeltaTime / 2);

        Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, new Vector3(5f, Camera.main.transform.position.y, distance), Time.smoothDeltaTime);

        Vector3 calc = Vector3.Slerp(Camera.main.transform.position, inlayCamTr.position, Time.smoothDeltaTime);

        tr.position = new Vector3(5f, calc.y, -distance);



        tr.parent.position = Vector3.Lerp(tr.parent.position, new Vector3(tr.position.x, movingObject.position.y, tr.position.z), Time.smoothDeltaTime * 5);

        transform.position = Vector3.Slerp(transform.position, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, distance), Time.smoothDeltaTime * 5);
        transform.rotation = Quaternion.Slerp(transform.rotation, Camera.main.transform.rotation, Time.smoothDeltaTime * 5);
    }

    public void ScriptShake(int quantity, Vector3 intensity, Vector3 frequency, float slowEnding, bool overwrite)
    {
        // A running shake is not replaced; the count and slowEnding are stored, and the -0.5
        // sentinel makes LateUpdate fire the first shake on its next ingame frame.
        if (shake)
            return;

        shake = true;

        shakeCounter = 0;
        shakeQuantity = quantity;
        slowEndingTimer = 0f;
        slowEndingMultiplier = slowEnding;

        shakeTimer = -0.5f;

    }


    void ShakeCam()
    {
        
    }
}
