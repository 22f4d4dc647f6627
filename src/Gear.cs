/*
 * A piece of gear that stays attached and inert, with gravity and collider off, until DropGear
 * detaches it and hands it to physics.
 */
using UnityEngine;

public class Gear : MonoBehaviour
{
    Rigidbody rBody;
    Collider col;

    public ParticleSystem ReleaseParticles;
    public bool Backpack;

    void Awake ()
    {
        rBody = GetComponent<Rigidbody>();
        rBody.useGravity = false;
        col = GetComponent<Collider>();
        col.enabled = false;
    }

    public void DropGear (Vector3 dir)
    {
        if (ReleaseParticles)
        {
            ReleaseParticles.Play();
        }
        col.enabled = true;
        transform.parent = null;
        rBody.isKinematic = false;
        rBody.useGravity = true;
        // Velocity is the given direction plus 6 units per second along +x; each torque component
        // lies in [-25, 25].
        rBody.velocity = dir + Vector3.right * 6f;
        rBody.AddTorque(new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f) * 50f);
        rBody.interpolation = RigidbodyInterpolation.Interpolate;
        Debug.Log("Dropped " + name);
    }
}
