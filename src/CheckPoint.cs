using UnityEngine;
using System.Linq;


[ExecuteInEditMode]
public class CheckPoint : MonoBehaviour {

    public GameObject[] objsToReset;
    public GameObject[] allChildsFromResetObjs;
    public GameObject gooPrefab;
    public int goosToActivate;

    public AudioClip activateSound;
    public AudioClip toLessGoesSound;
    [SerializeField]
    public Sound.BrividorAudioSettings audioSettings;
    SystemInit system;

    GameObject[] duplicatedObjs;
    bool activatedOnce = false;
    Transform cameraTr;
    Quaternion camRot;

    Transform[] goosTr;
    float collisionScriptHeight;
    float collisionScriptDistance;

    int numberOfReactivates = 0;

    int gooToFree = 0;
    [SerializeField]
    IngameObjects[] allMovable = null;
    [SerializeField]
    IngameObjects[] allEatableStuff = null;

    [SerializeField]
    ShyGrassCore[] allShyGrasses = null;

    [SerializeField]
    SeedPadParent[] allSeedPadParents = null;

    [SerializeField]
    MissionTriggerClass[] allMissions;

    public TriggerForSeedAnimation[] lastLevelAnimationTriggers = null;


    bool[] resetTriggers; // Only for temporary storage.

    int lostGoosSinceHere = 0;

    float energyWeHad = 0;

    GameObject[] otherObjToReset = null;

    public CheckPoint[] nextCheckpoint;

    // the goos the swarm gets back, whether it was reached, the objects removed on a new start here
    public int gooCount;
    public bool gotPlayedAlready = false;
    public ScriptDimension scriptDim = new ScriptDimension();
    [System.Serializable]
    public class ScriptDimension
    {
        public GameObject[] reindeers;
    }

    SmiliarObjectClass[] similarObjs;
    public class SmiliarObjectClass
    {
        public int[] connectedObj;
        public SmiliarObjectClass(int len)
        {
            connectedObj = new int[len];
        }
    }

    bool checkPointSetupReady = false;

    public SpawnRocks spawnRocksLvl50;

    [SerializeField]
    ObjStructToDelete[] objStruct;

    [System.Serializable]
    private class ObjStructToDelete
    {
        public GameObject[] gos;
        public ObjStructToDelete(int len)
        {
            gos = new GameObject[len];
        }
    }
    bool setupFinished = false;

    void Start()
    {
        system = SystemInit.GetInstance();
        SphereCollider sc = GetComponent<SphereCollider>();
        if (sc != null) {
            collisionScriptHeight = sc.center.y;
            collisionScriptDistance = sc.radius;
        }
        // the objects under objsToReset are the ones registered with this checkpoint
        if (objsToReset == null) objsToReset = new GameObject[0];
        AddGameObjectToReset(objsToReset);
        if (allMovable == null) allMovable = Registered<IngameObjects>().Where(o => o.isMovable).ToArray();
        if (allEatableStuff == null) allEatableStuff = Registered<IngameObjects>().Where(o => !o.isMovable).ToArray();
        if (allShyGrasses == null) allShyGrasses = Registered<ShyGrassCore>();
        if (allSeedPadParents == null) allSeedPadParents = Registered<SeedPadParent>();
        if (allMissions == null) allMissions = Registered<MissionTriggerClass>();
        if (objStruct == null || objStruct.Length == 0) {
            objStruct = new ObjStructToDelete[] { new ObjStructToDelete(0), new ObjStructToDelete(0), new ObjStructToDelete(0) };
            objStruct[0].gos = objsToReset;
        }
        if (duplicatedObjs == null) duplicatedObjs = new GameObject[0];
        similarObjs = new SmiliarObjectClass[objStruct.Length];
    }

    T[] Registered<T>() {
        return objsToReset.Where(go => go != null).SelectMany(go => go.GetComponentsInChildren<T>(true)).Distinct().ToArray();
    }

    // what the swarm had here comes back: the registered objects, shown again after their reset, its goos and its energy
    void ResetRegisteredObjects() {
        foreach (IngameObjects igo in allEatableStuff.Concat(allMovable)) if (igo != null) { igo.StartAllOver(); igo.gameObject.SetActive(true); }
        foreach (ShyGrassCore sgc in allShyGrasses) if (sgc != null) sgc.StartAllOver();
        foreach (SeedPadParent spp in allSeedPadParents) if (spp != null) spp.StartAllOver();
        if (system.ingameUI != null) system.ingameUI.StartAllOver(gooCount);
        if (system.inlay != null) {
            system.inlay.energyWeHave = energyWeHad;
            system.inlay.StartAllOver(Mathf.Min(energyWeHad / system.inlay.energyWeNeed, 1f));
        }
    }


    void CheckForSimiliarConnectedGameObjects(int classStructNr) {
        GameObject go = objStruct[classStructNr].gos[0];
        similarObjs[classStructNr] = new SmiliarObjectClass(duplicatedObjs.Length);
        for (int j = 0; j < duplicatedObjs.Length; j++) { // for each cloned object
            for (int i = 0; i < duplicatedObjs[j].GetComponentInChildren<CheckPoint>().objStruct[classStructNr].gos.Length; i++) { // find the array number in each array of the checkpoints by searching in each structClass for this instance
                if (duplicatedObjs[j].GetComponentInChildren<CheckPoint>().objStruct[classStructNr].gos[i] == go) {
                    similarObjs[classStructNr].connectedObj[j] = i; // es ist schon konvertiert bevor checkpoints gesetzt sind
                    break;
                }
            }
        }
    }

    void ReconnectSimiliarObjects(int classStructNr) {
        for (int i = 0; i < duplicatedObjs.Length; i++) { // for all clone objs
            if (i > 0) duplicatedObjs[i].GetComponentInChildren<CheckPoint>().objStruct[classStructNr].gos[similarObjs[classStructNr].connectedObj[i]] = objStruct[classStructNr].gos[similarObjs[classStructNr].connectedObj[0]];
        } // jedes clon objekt ist mit dem ersten Instanz der Objekte der Art classStructNr verbunden
    }

    public void WeGotReconnected() {
        if (!setupFinished)
        {
            // everything that was done once, when the game started
            lastLevelAnimationTriggers = FindObjectsOfType<TriggerForSeedAnimation>();
            setupFinished = true;
        }
        if (resetTriggers != null && (resetTriggers[(int)CollisionObject.TriggerType.connectToCamera]|| resetTriggers[(int)CollisionObject.TriggerType.placeMarker]))
        {
            if (resetTriggers[(int)CollisionObject.TriggerType.connectToCamera])
            {
                Camera.main.transform.position = cameraTr.position;
                Camera.main.transform.rotation = this.camRot;
                if (Camera.main.GetComponent<CameraMove>())
                {
                    Camera.main.GetComponent<CameraMove>().transformToLerpTo = null;
                    Camera.main.GetComponent<CameraMove>().setChangeableBorderToOutside = 50;
                    Camera.main.GetComponent<CameraMove>().ResetMinMax();
                    Camera.main.GetComponent<CameraMove>().ResetFocusPos();
                }
                PostProcesserFetcher.GetPostProcess().ResetPostProcessing();
                IngameGooMainGoo.instance.DisableFellowGoos();
                IngameGooMainGoo.instance.gooToFollowStatic = null;
                IngameGooMainGoo.instance.CreateFieldStructureMaybe(0, gooPrefab); // all goo dublicates destroyed therefore recreate it
                IngameGooMainGoo.instance.mainGooS.FreezeGooMovementForAWhile(0.1f); // previous goo shouldnt jump further
                Constants.IngameVar.SetSwarmGooPerLineCountAbsolut(goosToActivate);
            }
            if (resetTriggers[(int)CollisionObject.TriggerType.placeMarker]) IngameMissionSystem.instance.SetupAdditionalMarkers();

        }

            if (duplicatedObjs == null || duplicatedObjs.Length == 0) return;


        foreach (CheckPoint cp in duplicatedObjs[0].GetComponentsInChildren<CheckPoint>())
        {
            cp.allMovable = allMovable;
            cp.allEatableStuff = allEatableStuff;
            cp.allMissions = allMissions;
            cp.allShyGrasses = allShyGrasses;
            cp.allSeedPadParents = allSeedPadParents;
        }

    }
    public void StartAllOver() {
        if (!checkPointSetupReady) {
            numberOfReactivates++;
            for (int structNr = 1; structNr < objStruct.Length; structNr++) {
                for (int i = 0; i < objStruct[structNr].gos.Length; i++) {
                    IKillableObject script;
                    foreach (var dup in duplicatedObjs) {
                        CheckPoint checkpoint = dup.GetComponentInChildren<CheckPoint>();
                        GameObject go = checkpoint.objStruct[structNr].gos[i];
                        if (go.transform == dup.transform || go.transform.IsChildOf(dup.transform)) {
                            checkpoint.objStruct[structNr].gos[i].SetActive(false); // das dup ist ausgeschaltet wenn bestandteil von sich selbst
                            continue;
                        }
                        script = FW.Script.GameObject.FindNextScript(go, structNr) as IKillableObject;
                        script.DestroyMe();
                    }
                }
            }

            if (lastLevelAnimationTriggers != null)
                foreach (var trigger in lastLevelAnimationTriggers)
                {
                    trigger.firstPlay = true;
                    if (trigger.particle_explode != null) trigger.particle_explode.Stop();
                    trigger.animIsPlaying = false;
                }
            for (int j = 0; j < objStruct[2].gos.Length; j++) {
                if (objStruct[2].gos[j] != null) {
                    SeedPad found = FW.Script.GameObject.FindNextScript(objStruct[2].gos[j].gameObject, 2) as SeedPad;
                    foreach (var c in allSeedPadParents)
                    {
                        var t = c.GetComponent("SeedPadParent") as SeedPadParent;
                        if (found == t)
                        {
                            t.ResetMe();
                            found = null;
                            break;
                        }

                    }
                }

                if (objStruct[2].gos[j] != null) objStruct[2].gos[j].SetActive(false);

            }
            foreach (var movable in allMovable) {
                if (movable == null) continue;
                IngameCollidableObjects ico = movable.GetComponent("IngameCollidableObjects") as IngameCollidableObjects;

                if (ico == null) {
                    continue;
                }
                for (int i = 0; i < ico.isInLevelCollider.Length; i++) {
                    if (ico.isInLevelCollider[i] == gameObject) {
                        ico.isInLevelCollider[i] = null;
                    }
                }
                ico.isInLevelCollider = FW.Script.Transform.RemoveNullEntriesFomArray(ico.isInLevelCollider);
            }

            for (int r = 0; r < allMissions.Length; r++) {
                if (allMissions[r] == null) continue;
                allMissions[r].ResetMe(false);

            }
            ResetRegisteredObjects();
        }
        else {
            // reconnecte all duplicated old checkpoint with this old objects.
            for (int structNr = 1; structNr < objStruct.Length; structNr++) {
                ReconnectSimiliarObjects(structNr);
            }
            checkPointSetupReady = false;
        }


    }

    public void AddGameObjectToReset(GameObject obj) {
        allChildsFromResetObjs = new GameObject[obj.GetAllChildGameObjects().Length + 1];
        int n = 0;
        foreach (GameObject go in obj.GetAllChildGameObjects()) {
            allChildsFromResetObjs[n] = go;
            n++;
        }
        allChildsFromResetObjs[n] = obj;
    }
    public void AddGameObjectToReset(GameObject[] obj) {
        allChildsFromResetObjs = new GameObject[0];
        foreach (GameObject go in obj) {
            GameObject[] childs = go.GetAllChildGameObjects();
            if (childs != null && childs.Length > 0) {
                foreach (GameObject child in childs) {
                    allChildsFromResetObjs = FW.Script.Transform.AddTo<GameObject>(allChildsFromResetObjs, null);
                    allChildsFromResetObjs[allChildsFromResetObjs.Length - 1] = child;
                    DebugExtension.DebugWireSphere(child.transform.position, Color.red, child.transform.localScale.x, 5);
                }
            }
            else {
                allChildsFromResetObjs = FW.Script.Transform.AddTo<GameObject>(allChildsFromResetObjs, null);
                allChildsFromResetObjs[allChildsFromResetObjs.Length - 1] = go;
                DebugExtension.DebugWireSphere(go.transform.position, Color.cyan, go.transform.localScale.x, 5);
            }

        }
    }

    void FadeAndStart() {
        System.Random r = new System.Random();
        Vector3 pos = new Vector3(r.Next(5000), r.Next(5000), 1000 + r.Next(5000));
        for (int i = 0; i < 20; i++) {
            SphereCollider sc = GetComponent<SphereCollider>();

            Vector3 posTemp = Vector3.zero;
            foreach (Transform gooTr in goosTr) {
                posTemp += gooTr.position;
            }
            posTemp.z = sc.center.z;
            posTemp = transform.TransformPoint(posTemp);
            if (Vector3.Distance(posTemp, Camera.main.transform.position) < sc.radius) return;
            pos = posTemp;
            break; // because still outside bigger collider
        }

        IngameGooMainGoo.instance.FollowGoo(pos, transform.position);
    }

    void OnTriggerEnter(Collider col) {
        // reached by a goo: from now on the swarm starts over here, the checkpoint before is done
        if (activatedOnce || col.tag != "gooPartA") return;
        activatedOnce = true;
        gotPlayedAlready = true;
        gooCount = goosToActivate;
        CheckPoint old = Globals.globals.data.checkpointToPlay;
        if (old != null && old != this) old.DisableOldCheckPoint();
        Globals.globals.data.checkpointToPlay = this;
        system.AddActiveCheckpoint(transform);
        if (system.ingamePoints != null) system.ingamePoints.SetCheckpoint(this);
        if (system.inlay != null) energyWeHad = system.inlay.energyWeHave;
        cameraTr = new GameObject("CameraAtCheckPoint").transform;
        cameraTr.position = Camera.main.transform.position;
        cameraTr.parent = transform;
        camRot = Camera.main.transform.rotation;

        foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.enabled = true;
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.Play();
        if (activateSound != null && audioSettings != null && system.soundScript != null)
            system.soundScript.PlaySoundAtPos(activateSound, transform.position, audioSettings);
    }

    public void DisableOldCheckPoint() {

        if (duplicatedObjs != null && duplicatedObjs.Length > 0) {
            // reconnect
            for (int i = 1; i < duplicatedObjs.Length; i++) {
                for (int j = 0; j < duplicatedObjs[i].GetComponentInChildren<CheckPoint>().objStruct.Length; j++) {
                    duplicatedObjs[i].GetComponentInChildren<CheckPoint>().objStruct[j] =
                        duplicatedObjs[0].GetComponentInChildren<CheckPoint>().objStruct[j];
                }
            }
        }
        if (nextCheckpoint != null && nextCheckpoint.Length > 0) {
            resetTriggers = new bool[RegisterDeviceIDForAds.NUMBEROFTRIGGERTYPES];
            foreach (CheckPoint cp in nextCheckpoint) {
                CheckPoint tempCheckPoint = cp.transform.GetComponent<CheckPoint>(); // no need to duplicate, we use the children
                tempCheckPoint.otherObjToReset = objsToReset;
                tempCheckPoint.ReconnectSimiliarObjects(0); // first objStruct has to be the gameobject array
                resetTriggers[(int)(cp.transform.GetComponentInChildren<CollisionObject>().triggerType)] = true;
                tempCheckPoint.resetTriggers = resetTriggers;
            }
        }
        checkPointSetupReady = true;
        gameObject.SetActive(false);
    }

    void VisualizeCheckPoint() {
#if UNITY_EDITOR

        SphereCollider sc = GetComponent<SphereCollider>();
        Vector3 posTemp = Vector3.zero;
        if (Application.isPlaying && IngameGooMainGoo.instance.gooScript != null && Vector3.Distance(IngameGooMainGoo.instance.transform.position, transform.position) < sc.radius * 2) {
            return;
        }
        if (goosTr == null || goosTr.Length == 0) {
            if (collisionScriptHeight == system.startCheckpoint.collisionScriptHeight
                && collisionScriptDistance == system.startCheckpoint.collisionScriptDistance
                && goosToActivate == system.startCheckpoint.goosToActivate) {
                // is System start checkpoint
                goosTr = new Transform[1];
                if (IngameGooMainGoo.instance.mainGooS == null) {
                    goosTr[0] = transform;
                }
                else {
                    goosTr[0] = IngameGooMainGoo.instance.mainGooS.transform;
                }
            }
            else {
                if (goosToActivate == 0) return;
                goosTr = new Transform[goosToActivate];
                for (int i = 0; i < goosToActivate; i++) {
                    goosTr[i] = transform;
                }
            }
        }
        SeedPad seedPad = FindObjectOfType(typeof(SeedPad)) as SeedPad;
        Material seedPadMat = null;
        Color seedPadColor1 = Color.clear;
        Color seedPadColor2 = Color.clear;
        if (seedPad != null && seedPad.meshTrans != null) {
            seedPadMat = seedPad.meshTrans.GetComponent<Renderer>().sharedMaterial;
            seedPadColor1 = seedPadMat.GetColor("_OutlineColor");
            seedPadColor2 = seedPadMat.GetColor("_EmitColor");
        }
        if (goosTr != null && goosTr.Length > 0) {
            foreach (Transform goTr in goosTr) {
                if (UnityEditor.AssetDatabase.GetAssetPath(goTr) != null && UnityEditor.AssetDatabase.GetAssetPath(goTr).Length > 0) {
                    for (int i = 0; i < goosTr.Length; i++) {
                        if (goosToActivate == 0) break;
                        goosTr[i] = transform;
                    }
                    if (Event.current.type == EventType.MouseDown) Event.current.Use();
                    goosToActivate = 0;
                }
            }
        }

        if (gooPrefab != null && gooPrefab.transform.GetComponentInChildren<MeshFilter>() != null) {
            if (goosToActivate > 0 && goosTr.Length < goosToActivate) {
                int i = goosTr.Length;
                while (i < goosToActivate)
                {
                    GameObject gooClone = GameObject.Instantiate(gooPrefab) as GameObject;
                    gooClone.hideFlags = HideFlags.HideAndDontSave;
                    posTemp = Random.insideUnitSphere;
                    gooClone.transform.localPosition = posTemp + this.transform.position;
                    gooClone.name = "G " + (goosTr.Length + 1);
                    Transform[] temp = goosTr;
                    goosTr = new Transform[goosTr.Length + 1];

                    int n = 0;
                    foreach (var ds in temp) {
                        goosTr[n] = ds;
                        n++;
                    }

                    goosTr[n] = gooClone.transform;
                    i++;
                }
            }
            if (goosToActivate > 0 && goosTr.Length > goosToActivate) {
                int gooToDestroyCount = goosTr.Length - goosToActivate;
                while (gooToDestroyCount > 0) {

                    goosTr = FW.Script.Transform.RemoveFromList(goosTr, goosTr[goosTr.Length - 1]);
                    gooToDestroyCount--;
                }

            }
            if (goosToActivate == 0) {

                while (goosTr.Length > 0) {
                    if (goosTr.Length == 1) if (goosToActivate == 0 && goosTr[goosTr.Length - 1] == transform) break;
                    goosTr = FW.Script.Transform.RemoveFromList(goosTr, goosTr[goosTr.Length - 1]);
                }
            }
        }

        for (int i = 0; i < goosTr.Length; i++) // gehe alle childs durch
        {
            DebugExtension.DebugWireSphere(goosTr[i].position, Color.green, sc.radius * 0.2f);
            if (gooPrefab.GetComponentInChildren<MeshFilter>() != null) {
                Graphics.DrawMesh(gooPrefab.GetComponentInChildren<MeshFilter>().sharedMesh, goosTr[i].position, goosTr[i].rotation, seedPadMat, 0);
            }

        }
#endif
    }

    public void Replace(MissionTriggerClass oldMtc, MissionTriggerClass newMtc) {
        if (allMissions.Contains<MissionTriggerClass>(oldMtc)) {
            allMissions[System.Array.IndexOf(allMissions, oldMtc)] = newMtc;
        }
    }
}
