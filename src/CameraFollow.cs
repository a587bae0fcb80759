using System;
using UnityEngine;

[Serializable]
public class CameraFollow : MonoBehaviour
{
    public GameObject target;
    public float limitMin = 1.5f;
    public float limitMax = 102.5f;
	
    void Update()
    {
        // Only x follows the target, clamped so the view stops at the scene's ends.
        float xClamped = Mathf.Clamp(target.transform.position.x, limitMin, limitMax);
        transform.position = transform.position with { x = xClamped };
		
        // Snapping to multiples of 1/64 keeps the camera on whole screen pixels; 64 is the 16 pixels
        // per unit at the default 4× scaling, the density PixelPerfectRendering sizes the view for.
        float roundBy = 64f;
        float xRounded = Mathf.Round(transform.position.x * roundBy) / roundBy;
        float yRounded = Mathf.Round(transform.position.y * roundBy) / roundBy;
		transform.position = transform.position with { x = xRounded };
		transform.position = transform.position with { y = yRounded };
    }
}
