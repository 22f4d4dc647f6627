/*
 * A shared splash effect that is moved to the hit point and emitted on demand. colorVar emits five
 * lumps from the second lump system; otherwise it emits five lumps and eight legs.
 */
using UnityEngine;

public class JellySplash : MonoBehaviour
{
    ParticleSystem particleLegs, particleLumps1, particleLumps2;

    void Awake()
    {
        particleLegs = transform.FindChild("ParticleLegs").GetComponent<ParticleSystem>();
        particleLumps1 = transform.FindChild("ParticleLumps1").GetComponent<ParticleSystem>();
        particleLumps2 = transform.FindChild("ParticleLumps2").GetComponent<ParticleSystem>();
    }

    public void DoSplash (Vector3 pos, bool colorVar)
    {
        transform.position = pos;
        if (colorVar)
        {
            particleLumps2.Emit(5);
        }
        else {
            particleLumps1.Emit(5);
            particleLegs.Emit(8);
        }
        
    }
}
