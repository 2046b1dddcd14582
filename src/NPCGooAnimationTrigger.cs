/*
 * Plays the assigned animation when a collider with GooControls enters;
 * RockBehaviour.BreakToPieces also plays it.
 */
using UnityEngine;

public class NPCGooAnimationTrigger : MonoBehaviour {

    public Animation ani;

    
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.GetComponent<GooControls>())
        {
            ani.Play();
        }
    }
}
