/*
 * Loops a sprite animation, showing one frame every frameTime seconds. When the frame about to be
 * shown equals playOnFrame, it plays a random clip from playSound at the object's position, but
 * only while PlayerControls.playBackgroundSounds is set. Its examine and ending fields are read by
 * InteractionControls and PlayerControls.
 */
using System;
using UnityEngine;

[Serializable]
public class InteractionObject : MonoBehaviour
{
    public Sprite[] interactionAnimation;
    public string examineText = string.Empty;
    public Sprite endingImage = null;
    public string endingTopic = string.Empty;
    public string endingText_Line0 = string.Empty;
    public string endingText_Line1 = string.Empty;
    public float frameTime = 0.3f;
    int frameInAnimation;
    float lastFrameTime = 0.2f;
    public AudioClip[] playSound;
    public int playOnFrame;
    
    void Start()
    {
        // Starting at a random frame puts several copies of the same object out of step.
        if (interactionAnimation.Length > 0)
            frameInAnimation = UnityEngine.Random.Range(0, interactionAnimation.Length - 1);
    }

    void Update()
    {
        if (Time.time > lastFrameTime)
        {
            if(interactionAnimation.Length > 0)
            {
                lastFrameTime = Time.time + frameTime;
                ((SpriteRenderer)transform.GetComponent(typeof(SpriteRenderer))).sprite = interactionAnimation[frameInAnimation];
                // The check runs before the index advances, so the sound matches the sprite being
                // shown on this tick.
                if (playOnFrame == frameInAnimation && playSound.Length > 0 && PlayerControls.playBackgroundSounds)
                {
                    // Random.Range with int bounds excludes the upper bound, so every clip index
                    // is reachable.
                    AudioClip audioClip = playSound[UnityEngine.Random.Range(0, playSound.Length)];
                    AudioSource.PlayClipAtPoint(audioClip, transform.position);
                }
                ++frameInAnimation;
                if (frameInAnimation > interactionAnimation.Length - 1)
                    frameInAnimation = 0;
            }
        }
    }
}
