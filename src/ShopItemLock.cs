/*
 * Shows the lock over a shop item. In LateUpdate it follows the item's position unless the item is
 * in use by the prize machine. Unlock destroys it at once when silent. Otherwise it bursts
 * particles, hides the lock mesh, plays its sound and is destroyed after one second.
 */
using UnityEngine;

public class ShopItemLock : MonoBehaviour
{

    const float killTimer = 1;

    ParticleSystem part;
    Renderer rend;
    AudioSource aSource;

    public ShopItem MyItem;

    Animator anim;

    int idle = Animator.StringToHash("Idle");

    void Awake()
    {
        part = GetComponentInChildren<ParticleSystem>();
        // The renderer is found by this exact child path, so it breaks if the hierarchy is
        // renamed.
        rend = transform.FindChild("Position/ShopLock").GetComponent<Renderer>();
        aSource = GetComponent<AudioSource>();
        anim = GetComponentInChildren<Animator>();
    }

    public void Unlock(bool silent)
    {
        if (silent)
        {
            Destroy(this.gameObject);
        }
        else
        {
            part.Emit(20);
            rend.enabled = false;
            aSource.Play();
            
            // The one-second delay lets the particles and sound finish after the mesh is hidden.
            Destroy(this.gameObject, killTimer);
        }
    }

    void LateUpdate()
    {
        if (!MyItem.UsedByPrizeMachine)
        {
            transform.position = MyItem.transform.position;
        }
    }

    public void Initialize()
    {
        // Starts the idle animation at a random point so locks do not animate in step.
        anim.Play(idle, -1, Random.value);
    }

}
