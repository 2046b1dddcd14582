/*
 * Copies this renderer's visibility into the becameVisible flag of the IngameNeededDotPlane given
 * in Init, which has to run before the object first turns visible or invisible.
 */
using UnityEngine;

public class InformAboutVisibility : MonoBehaviour {

    IngameNeededDotPlane script;

    public void Init(IngameNeededDotPlane indp)
    {
        script = indp;
    }

    void OnBecameVisible()
    {
        script.becameVisible = true;
    }

    void OnBecameInvisible()
    {
        script.becameVisible = false;
    }
}
