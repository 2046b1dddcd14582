/*
 * Drives a loading scene. Awake fits a texture plane to the screen and sets up the black fade
 * plane. Start widens the camera's field of view for the screen shape, keeps this object through
 * the load and runs the loading coroutine. The coroutine loads the scene asynchronously, tells the
 * new scene's System object when it is done, and then removes this object. Dimensions holds the
 * reference sizes; HelperFunctions builds, sizes and fades the black plane kept in the static
 * fadeToBlackObj.
 */
using System.Collections;
using UnityEngine;

public class EmptyLoadingScene : MonoBehaviour {
	public GameObject textureObjectToFit;
	public Camera cameraToFit;
	public int sceneNrToLoad = 0;	

	int cameraClippingPlane; // 0 bottom
	
	GameObject fadeToBlackObject;

	/// <summary>
	/// Static z at which these planes are placed, shared by all callers.
	/// </summary>
	public static int zPosForAdditiveSceneLoad = 0;

	void Awake() {
		if (cameraToFit == null) cameraToFit = Camera.main;
		
		if (textureObjectToFit != null)
		{
			// The 1.03 factor makes the plane slightly larger than the view: about 6.2 by 10.3
			// with the default dimensions.
			HelperFunctions.SetToAspect(ref textureObjectToFit, zPosForAdditiveSceneLoad, true, true, 1.03f);
			// On the first call fadeToBlackObj is null, so a new black plane is built next to the
			// texture object; otherwise the existing plane is reused and grown in.
			HelperFunctions.FadeInstant(HelperFunctions.fadeToBlackObj, zPosForAdditiveSceneLoad, 0, textureObjectToFit.transform);
			if (fadeToBlackObject != null) {
				Graphics.DrawMesh(textureObjectToFit.GetComponent<MeshFilter>().sharedMesh, fadeToBlackObject.transform.position, fadeToBlackObject.transform.rotation, textureObjectToFit.GetComponent<MeshRenderer>().sharedMaterial, 0);
			}
		}
	}
	
	void Start () {
		
		float versatz;
		// The reference aspect is 1 / 1.66, about 0.602; dividing the camera's aspect by it gives
		// the screen's shape relative to that reference.
		versatz = Dimensions.refAspectX / Dimensions.refAspectY;
		versatz = cameraToFit.aspect / versatz;
		// The distance of the Range result from 1 is halved: a result of 1.2 gives 1.1, widening
		// the field of view by 10%.
		versatz = (CustomMath.Utils.Range (versatz, 0.6875f, 0.9583f, 1.2f, 1f) - 1) / 2 + 1;
		
		cameraToFit.fieldOfView = cameraToFit.fieldOfView * versatz;

		// Kept through the load, so that the routine can tell the next scene's system it is done.
		DontDestroyOnLoad(gameObject);
		StartCoroutine(LoadYourAsyncScene());
	}
	
	public static class Dimensions {
		static Dimensions() {
		}
		
		public static int cameraWidth = 480;
		public static int cameraHeight = 800;
		public static float refAspectX = 1;
		/// <summary>
		/// Width-to-height reference ratio; the plane sizes in SetToAspect use it.
		/// </summary>
		public static float refAspectY = 1.66f;
		
		
		/// <summary>
		/// Half-height used for every plane size below; a full plane is 2 × 5 = 10 high before
		/// scaling.
		/// </summary>
		public static int camOrthoSize = 5;
		public static int[] zLayerSorting = new int[]{-100, 100, 200};
		
		/// <summary>
		/// Any existing black plane is destroyed first and a new one is built, since SetToAspect only
		/// resizes an object it is given.
		/// </summary>
		public static void ScaleIngameFadeBlackObject(Transform trToScale, float scale) {
			if (HelperFunctions.fadeToBlackObj != null) Object.Destroy(HelperFunctions.fadeToBlackObj);
			// With no object given but a parent, this builds a new plane at z -1001 with alpha 0.
			HelperFunctions.FadeInstant(null, -1001, 0, FW.Get.EmptyLoadingScene.UiController().transform);
			// Without a target, the plane goes on the standard layer at z -1001 and is parented to
			// the UI controller.
			if (trToScale == null) {
				HelperFunctions.SetToAspect( ref HelperFunctions.fadeToBlackObj, 
					-1001,
					true, // standard
					true, 
					scale * 1.03f);
				return;
			}
			// With a target, the plane sits one unit behind the target's z, truncated to an
			// integer, keeps its parent and layer, and is then grown in by FadeInstant.
			HelperFunctions.SetToAspect( ref HelperFunctions.fadeToBlackObj, 
				(int)(trToScale.transform.position.z + 1),
				false,
				false, 
				scale * 1.03f);
			HelperFunctions.FadeInstant(HelperFunctions.fadeToBlackObj, (int)(trToScale.transform.position.z + 1), 0, FW.Get.EmptyLoadingScene.UiController().transform);
		}

	}

	public static class HelperFunctions {
		public static GameObject fadeToBlackObj = null;

		/// <summary>
		/// Does nothing when there is no UI controller or no object. z is written relative to the
		/// controller's z; standard puts the object on layer 9. Size example: orthoSize 5, aspect
		/// 0.602, factor 1 gives 6.02 by 10.
		/// </summary>
		public static void SetToAspect( ref GameObject obj, int zPos = 3, bool standard = true, bool setPos = true, float multiplySize = 1) {
			if (FW.Get.EmptyLoadingScene.UiController() == null) return;
            if (obj == null) return;
			if (setPos) obj.transform.parent = FW.Get.EmptyLoadingScene.UiController().transform;
			obj.transform.localPosition = new Vector3( 0, 0, zPos - FW.Get.EmptyLoadingScene.UiController().transform.position.z);			
			if (standard) obj.layer = 9;
			
			float XSize =
				2 * Dimensions.camOrthoSize * (Dimensions.refAspectX / Dimensions.refAspectY) * multiplySize;
			float YSize =
				2 * Dimensions.camOrthoSize * multiplySize;
			obj.transform.localScale = new Vector3(
				XSize, YSize, 1);
			
		}
		
		/// <summary>
		/// Center puts y at 0, because its orthSize term is multiplied by zero; top and bottom are
		/// mirror images and shift by half the object's height in ortho units.
		/// </summary>
		public static void AlignY(ref GameObject obj, float orthSize, AlignTo align = AlignTo.center) {
			switch (align) {
				case AlignTo.top:
					obj.transform.localPosition = new Vector3(
						0, 
						orthSize * (1 - (Dimensions.refAspectX / Dimensions.refAspectY)) + orthSize * -obj.transform.localScale.y/(2 * Dimensions.camOrthoSize), 
						obj.transform.localPosition.z);
					break;
				case AlignTo.center:
					obj.transform.localPosition = new Vector3(
						0, 
						0 + 0*orthSize * (1 - (Dimensions.refAspectX / Dimensions.refAspectY)), 
						obj.transform.localPosition.z);
					break;
				case AlignTo.bottom:
					obj.transform.localPosition = new Vector3(
						0, 
						orthSize * (-1 + (Dimensions.refAspectX / Dimensions.refAspectY)) + orthSize * obj.transform.localScale.y/(2 * Dimensions.camOrthoSize),
						obj.transform.localPosition.z);
					break;
			}
		}
		
		public static void FadeInstant(GameObject useThis, int zPos, float fadeTo, Transform parent = null) {
			// Stores useThis as the shared plane even when it is null; the null case is replaced
			// by a new plane below.
			fadeToBlackObj = useThis;
			Material mat;
			if (useThis != null) {
				fadeToBlackObj.transform.parent = FW.Get.EmptyLoadingScene.UiController().transform;
				fadeToBlackObj.transform.localPosition = new Vector3( 0, 0, zPos - FW.Get.EmptyLoadingScene.UiController().transform.position.z);			
				// The plane starts at 0.01 scale, with z scale 0, for FadeObjectInstant to grow
				// it.
				fadeToBlackObj.transform.localScale = new Vector3(0.01f, 0.01f, 0);
				fadeToBlackObj.GetComponentInChildren<Renderer>().sharedMaterial.SetFloat("_Alpha", fadeTo);
				// The grow coroutine runs through the UI controller's Call.
				FW.Get.EmptyLoadingScene.UiController().Call(FadeObjectInstant(fadeToBlackObj, 1f, 30f)); 
				return;
			}
			mat = new Material(Shader.Find("Alpha/AlphaOutline"));
			if (parent == null)
				fadeToBlackObj = new GameObject("BlackPlane");
			else fadeToBlackObj = new GameObject("BlackPlane_FadeToObject");
				
			
			Mesh mesh = new Mesh();
			mesh.name = "BlackPlaneMesh";
			MeshFilter mFilter = fadeToBlackObj.AddComponent<MeshFilter>();
			MeshRenderer mRenderer = fadeToBlackObj.AddComponent<MeshRenderer>();

			mat.SetFloat("_Alpha", fadeTo);			
			mat.SetColor("_Color", Color.black);
			mat.SetColor("_OutlineColor", Color.black);
			mat.SetFloat("_Cutoff", 0);
			mat.name = "BlackPlaneMat";
			mFilter.mesh = GetMesh.Basic48Mesh(ref mesh);
			mRenderer.sharedMaterial = mat;
			if (parent != null) {
				fadeToBlackObj.transform.position = parent.position; 
				fadeToBlackObj.transform.localScale = new Vector3( 1.1f, 1.1f, 1.1f);			
			}   
			// The plane is reparented to the controller only when no parent was given.
			HelperFunctions.SetToAspect( ref fadeToBlackObj, 
				zPos,
				false,
				parent == null, 
				1.0f);
			// The world z is then forced to zPos.
			fadeToBlackObj.transform.position = new Vector3(fadeToBlackObj.transform.position.x, fadeToBlackObj.transform.position.y, zPos);

			// For a parentless plane, a callback runs through Call with the plane and the object
			// named BorderMain, which must exist, or .transform throws. The callback unparents the
			// plane, moves it to BorderMain's x and y, and sets the shared material's alpha to 0.
			if (parent == null) FW.Get.EmptyLoadingScene.UiController().Call(( GameObject obj, Transform _parent) => {
                if (obj == null || _parent == null) return;
				obj.transform.parent = null;
				obj.transform.position = new Vector3(_parent.position.x, _parent.position.y, obj.transform.position.z);
				Material _mat = obj.GetComponentInChildren<MeshRenderer>().sharedMaterial;
				_mat.SetFloat("_Alpha", 0);
			}, fadeToBlackObj, GameObject.Find("BorderMain").transform);
			else {
				// With a parent, the plane starts fully transparent.
				mat.SetFloat("_Alpha", 0);
			}
			
		}
		private static
			IEnumerator FadeObjectInstant(
				GameObject obj, 
				float from, 
				float speed = 1
		)
		{
			// Alpha stays 0 through the loop, so only the break ends it. With speed 30 the
			// multiplier steps 2, 3, 4, 5, 6 and then reaches 20/3 and breaks. The scale
			// compounds: 0.01 × 2 × 3 × 4 × 5 × 6 = 7.2, over five frames.
			float multiplier = from;
			Material mat = obj.GetComponentInChildren<MeshRenderer>().sharedMaterial;
			
			mat.SetFloat("_Alpha", 0);

			while (mat.GetFloat("_Alpha") != 1) 
			{
				multiplier = Mathf.MoveTowards(multiplier, 20f/3f, speed/30f);
				if (multiplier >= 20f/3f) break;
				obj.transform.localScale = obj.transform.localScale * multiplier;
				yield return 0;
			}
			// Whatever the growth reached, the plane ends at 1.03 scale and full alpha.
			obj.transform.localScale = new Vector3( 1.03f, 1.03f, 1);			
			mat.SetFloat("_Alpha", 1);
		}
		
		public static
			IEnumerator AlphaDisable(GameObject toDisable, float fromA, float toB, float duration) {
			Material mat = null;
			if (toDisable.GetComponentInChildren<MeshRenderer>() != null) mat = toDisable.GetComponentInChildren<MeshRenderer>().sharedMaterial;
			float vval;
			vval = fromA;
			if (mat == null) {
				yield break;
			}
			mat.SetFloat("_Alpha", vval);
			
			if (duration <= 0)
			{
				mat.SetFloat("_Alpha", vval);
				toDisable.SetActive(false);
				yield break;
			}
			
			float vstep;
			vstep = 1 / duration;
			while (duration > 0) {
				vval= Mathf.MoveTowards(vval, toB, vstep * Time.deltaTime);
				duration -= Time.deltaTime;
				mat.SetFloat("_Alpha", vval);
				yield return 0;
			}

			toDisable.SetActive(false);
		}


		public enum AlignTo {
			top,
			center,
			bottom
		}
	}


	IEnumerator LoadYourAsyncScene()
	{
		// load asynchr
		AsyncOperation async = Application.LoadLevelAsync(sceneNrToLoad);
		// this one is for blackfading
		Material mat;
		Texture2D tex;
		if (textureObjectToFit != null)
		{   
			mat = textureObjectToFit.GetComponentInChildren<MeshRenderer>().sharedMaterial;
			tex = mat.GetTexture("_MainTex") as Texture2D;
			mat.mainTexture = tex;
			
			
		}
		// Needs fadeToBlackObj with a Renderer on the object itself. The wait is half the alpha in
		// seconds: alpha 1 gives 0.5 s.
		float alpha = HelperFunctions.fadeToBlackObj.GetComponent<Renderer>().sharedMaterial.GetFloat( "_Alpha" );
		yield return new WaitForSeconds(alpha / 2);

		// Scene numbers above 99 also show the handheld activity indicator.
		if (sceneNrToLoad > 99) {
			Handheld.StartActivityIndicator();
			yield return 0;
		}
		float before = 0;
		// Polls once a frame until the load completes.
		while (!async.isDone)
		{
			if (before < async.progress) {
				alpha = HelperFunctions.fadeToBlackObj.GetComponent<Renderer>().sharedMaterial.GetFloat( "_Alpha" );
				alpha = (before - async.progress) / 10;
			}
			before = async.progress;
			yield return 0;
		}
		// Waits one more frame after the load before looking up System.
		yield return 0;
		
		
		// The loaded scene must contain an object named System with a SystemInit, or this throws.
		GameObject.Find("System").GetComponent<SystemInit>().LoadingSceneFinished();

		yield return 0;
		// Kept only for the load; a level loaded later starts without waiting for it.
		Destroy(gameObject);

    }	

}
