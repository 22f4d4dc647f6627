/*
 * Converts main-camera viewport points into world positions. Each method passes the camera's x
 * minus the argument as the viewport distance. Left, Right and PositionZ return only z, so
 * horizontal screen positions are read along world z. Width, Height and Scale measure between
 * corner points at the same distance. AudioPan is a separate linear mapping from z to stereo pan.
 */
using UnityEngine;

public static class ScreenToWorldHelper {

    public static float AudioPan(float z)
    {
        // Example: z = 3 gives 0.45; z = 5 gives 0.75, clamped to 0.6.
        float pan = z * 0.15f;
        return Mathf.Clamp(pan, -0.6f, 0.6f);
    }

	public static Vector3 TopLeft(float height){
		return Camera.main.ViewportToWorldPoint(new Vector3(0, 1, Camera.main.transform.position.x - height));
	}

	public static Vector3 TopRight(float height){
		return Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.transform.position.x - height));
	}

    public static Vector3 TopCenter(float height)
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(.5f, 1, Camera.main.transform.position.x - height));
    }

    public static Vector3 BottomLeft(float height)
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.transform.position.x - height));
	}
	
	public static Vector3 BottomRight(float height)
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(1, 0, Camera.main.transform.position.x - height));
    }

    public static Vector3 BottomCenter(float height)
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(.5f, 0, Camera.main.transform.position.x - height));
    }
    public static Vector3 MiddleCenter(float height)
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(.5f, .5f, Camera.main.transform.position.x - height));
    }

    public static Vector3 MiddleLeft(float height)
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(0, .5f, Camera.main.transform.position.x - height));
    }
	
	public static Vector3 MiddleRight(float height)
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(1, .5f, Camera.main.transform.position.x - height));
    }
    /// <summary>
    /// percent runs from 0 at the left edge to 1 at the right, along the bottom of the view.
    /// </summary>
    public static float PositionZ(float percent, float height)
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(percent, 0, Camera.main.transform.position.x - height)).z;
    }

	public static float Width(float height)
    {
		return Vector3.Distance(TopLeft(height), TopRight(height));
	}

    public static float Height(float height)
    {
		return Vector3.Distance(TopLeft(height), BottomLeft(height));
	}

    public static float Left(float height)
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.transform.position.x - height)).z;
    }

    public static float Right(float height)
    {
        return Camera.main.ViewportToWorldPoint(new Vector3(1, 0, Camera.main.transform.position.x - height)).z;
    }

    /// <summary>
    /// Returns (1, visible height, visible width) at that distance, with width and height measured
    /// along the bottom and left edges.
    /// </summary>
    public static Vector3 Scale(float depth)
    {
		float width = Vector3.Distance(ScreenToWorldHelper.BottomLeft(depth), ScreenToWorldHelper.BottomRight(depth));
		float height = Vector3.Distance(ScreenToWorldHelper.BottomLeft(depth), ScreenToWorldHelper.TopLeft(depth));
		return new Vector3(1f, height, width);
	} 

    public static Vector3 MousePosition(float depth)
    {
        // Unlike the other methods, depth here is used directly as the distance from the camera.
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, depth);

        return Camera.main.ScreenToWorldPoint(mousePos);

    }
}
