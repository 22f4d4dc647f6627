/*
 * Moves a dropped object down under growing gravity until it passes the gameplay surface height,
 * then pushes it back up with a buoyant force, splashing once on the first crossing. Once it has
 * touched the surface and is above it again with a non-negative downward speed, falling stops and
 * SurfaceFloat takes over. Setup supplies the splash, and Drop starts the fall.
 */
using UnityEngine;
using System.Xml.Serialization;

public class FallToSurface : MonoBehaviour
{
    private const string startFloating = "StartFloating";
    public ShopItem.IAPType ThisIAP;
    
	public float Gravity = 100.0f;

    public float FloatForce = 100.0f;

    public float MaxDownSpeed = 20.0f;

	public float MaxUpSpeed = 10.0f;

	FallSplash fallSplash;

	Coin coin;

    Gameplay gameplay;

    bool fall;

	SurfaceFloat surfaceFloat;
	
	float fallSpeed;

	bool touchedSurface;

    DiveMaterialSwapper[] materialSwappers;

	Friend friend;
    
    void Awake()
    {
		friend = GetComponent<Friend> ();
        gameplay = FindObjectOfType<Gameplay>();
		coin = GetComponent<Coin>();
		surfaceFloat = GetComponent<SurfaceFloat>();
		surfaceFloat.enabled = false;
        materialSwappers = GetComponentsInChildren<DiveMaterialSwapper>();
    }

    void LateUpdate()
    {
        if (fall)
        {
            if (transform.position.y > gameplay.SurfaceHeight && fallSpeed <= MaxDownSpeed)
            {
                // Positive fallSpeed means downward; at Gravity 100 and a 0.02 s frame it grows by
                // 2, capped at MaxDownSpeed.
                fallSpeed += Time.smoothDeltaTime * Gravity;
                if (fallSpeed > MaxDownSpeed) fallSpeed = MaxDownSpeed;

				if (fallSpeed >= 0 && touchedSurface)
				{
					fall = false;
					surfaceFloat.enabled = true;
				}
            }
            else
            if (fallSpeed > -MaxUpSpeed)
            {
                // Below the surface, FloatForce lowers the speed toward -MaxUpSpeed, lifting the
                // object back up.
                fallSpeed -= Time.smoothDeltaTime * FloatForce;
				if (fallSpeed < -MaxUpSpeed) fallSpeed = -MaxUpSpeed;
            }

            transform.Translate(Vector3.down * Time.smoothDeltaTime * fallSpeed, Space.World);

			// touchedSurface makes the splash and the Dropped call fire once per drop; Drop resets
			// it.
			if (transform.position.y < gameplay.SurfaceHeight && !touchedSurface)
			{
				touchedSurface = true;
				fallSplash.Splash(new Vector3(transform.position.x, gameplay.SurfaceHeight, transform.position.z));
                if (friend)
                    friend.Dropped();
			}
        }
    }

    public void DivingMaterials()
    {
        for (int i = 0; i < materialSwappers.Length; i++)
        {
            materialSwappers[i].Dive();
        }
    }
	
	public void Drop()
	{
		if (coin)
		{
			coin.Spawn();
		}
		fall = true;
		touchedSurface = false;
	}
	
	public void Speak()
	{
		if (friend)
			friend.Speak(true);
	}

	public void Setup(FallSplash newSplash)
	{
		fallSplash = newSplash;
		surfaceFloat.enabled = false;
	}
}
