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
        // 360 is half of a 720-pixel screen height; with 16 pixels per unit at 4× scaling this
        // gives 360 / 64 = 5.625 units.
        float num = 360f * (1f / (pixelsPerUnit * scaling));
        Camera.main.orthographicSize = num;
    }
}
