using System;
using UnityEngine;

[Serializable]
public class PixelPerfectRendering : MonoBehaviour
{
    public float pixelsPerUnit = 16f;
    public float scaling = 4f;
    public int screenHeight = 720;

    void Awake()
    {
        // Half the screen height in units; a 720-pixel screen with 16 pixels per unit at 4× scaling
        // gives 360 / 64 = 5.625 units.
        float num = screenHeight / 2f * (1f / (pixelsPerUnit * scaling));
        Camera.main.orthographicSize = num;
    }
}
