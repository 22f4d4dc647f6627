/*
 * At Awake, resizes the object to the camera's view width and height plus Padding, measured at the
 * object's own x. MyX and MyY choose which local scale axis receives each size.
 */
using UnityEngine;

public class ScaleToCamera : MonoBehaviour 
{
	public enum Axis {X,Y,Z};
	
	public bool ScaleX = true;
	public Axis MyX;
	
	public bool ScaleY = true;
	public Axis MyY = Axis.Y;
	
	public Vector2 Padding;
	
	void Awake()
	{
		float width = ScreenToWorldHelper.Width(transform.position.x) + Padding.x;
		float height = ScreenToWorldHelper.Height(transform.position.x) + Padding.y;

        float x = transform.localScale.x;
        float y = transform.localScale.y;
        float z = transform.localScale.z;

		if(ScaleX)
		{
			if(MyX == Axis.X)
                x = width;
			else if(MyX == Axis.Y)
                y = width;
            else if (MyX == Axis.Z)
                z = width;
		}
		
		// Applied after width, so height wins if both map to the same axis.
		if(ScaleY)
		{
			if(MyY == Axis.Y)
                y = height;
			else if(MyY == Axis.X)
                x = height;
            else if (MyY == Axis.Z)
                z = height;
		}
		
        transform.localScale = new Vector3(x, y, z);
	}
}
