using UnityEngine;

public class GrassDebrisCollision : MonoBehaviour {

    public GameObject grassDebris;

    GameObject[] completeGrassDebris;

    /// <summary>
    /// The buffer holds 32 events; only the returned count is valid.
    /// </summary>
    ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[32];
    

    void OnParticleCollision(GameObject other)
    {
        int safeLength = particleSystem.GetCollisionEvents(other, collisionEvents);
        
        for (int i = 0; i < safeLength; i++)
        {
            // Only impacts with a speed of 4 or more into the surface (against its normal) spawn
            // debris. The other object, if it has a body, is then nudged randomly one way or the
            // other along that normal.
            if (Vector3.Dot(-collisionEvents[i].velocity, collisionEvents[i].normal) >= 4)
            {
                GameObject go = (GameObject)GameObject.Instantiate(grassDebris, collisionEvents[i].intersection, Quaternion.identity);

                if (!other.rigidbody)
                    continue;

                if (Random.Range(0, 2) == 1)
                    other.rigidbody.AddForce(collisionEvents[i].normal * 1);
                else
                    other.rigidbody.AddForce(-collisionEvents[i].normal * 1);

             }

        }
    }
}
