using UnityEngine;
using System.Collections;

public partial class Inlay
{
    /// <summary>
    /// Shows the energy bar for the level's IngamePoints, places it and updates its energy every
    /// energybarUpdateSpeed seconds.
    /// </summary>
    public void ActivateIngame()
    {
        gameObject.SetActive(true);
        Initialise((IngamePoints)FindObjectOfType(typeof(IngamePoints)));
        StartAllOver(0f);
        CancelInvoke("UpdateEnergy");
        InvokeRepeating("UpdateEnergy", 0f, energybarUpdateSpeed);
    }

    IEnumerator DisableParticleSystemInSeconds(float seconds, ParticleSystem ps)
    {
        yield return new WaitForSeconds(seconds);
        ps.Stop();
    }
}
