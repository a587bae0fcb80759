/*
 * Caches this object's AudioSource in a static field during Awake, reachable through the class.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioHandler : MonoBehaviour
{
    [NonSerialized]
    public static AudioSource thisAudioSource;
	
    void Awake()
    {
        thisAudioSource = gameObject.GetComponent(typeof(AudioSource)) as AudioSource;
    }
}
