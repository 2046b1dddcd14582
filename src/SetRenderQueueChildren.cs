/*
 * In Awake, sets the render queue of every renderer below this object, inactive ones included, to
 * m_queue. Because the material property is used, each renderer's material is instanced.
 */
using UnityEngine;

public class SetRenderQueueChildren : MonoBehaviour {

    public int m_queue;

	// Use this for initialization
	void Awake () {
        Renderer[] allRenderers = gameObject.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in allRenderers) {
            r.material.renderQueue = m_queue;
        }
	}
}
