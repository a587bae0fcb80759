using System;
using UnityEngine;

[Serializable]
public class InteractionControls : MonoBehaviour
{
    public GameObject target;
    public bool open;
    public float targetValue;
    public GameObject infoRoot;
    public float infoRootOffset;
	
    /// <summary>
    /// Starts the label collapsed so it only grows in once something is in range.
    /// </summary>
    void Awake()
    {
        float num = 0f;
        Vector3 vector = infoRoot.transform.localScale with { x = num };
        infoRoot.transform.localScale = vector;
    }
	
    /// <summary>
    /// Follows the player and eases the label's width and height toward open (1) or closed (0).
    /// </summary>
    void Update()
    {
        transform.position = target.transform.position;
		// The label opens only while the player can still act; during the ending it closes even if
		// still in range.
		if (open == true && ((PlayerControls)target.GetComponent(typeof(PlayerControls))).hasControls)
		{
            targetValue = 1f;
			// Jumps a collapsed label straight to 0.25 so the lerp starts from a visible width
			// instead of crawling up from zero.
			if (infoRoot.transform.localScale.x < 0.25f)
			{
				float num = 0.25f;
				Vector3 vector = infoRoot.transform.localScale with { x = num };
				infoRoot.transform.localScale = vector;
			}
		}
		else
		{
			targetValue = 0f;
			// A label that has nearly shrunk (below 0.25) is snapped shut rather than left
			// lingering at a tiny width.
			if (infoRoot.transform.localScale.x < 0.25f)
			{
				float num2 = 0f;
				Vector3 vector2 = infoRoot.transform.localScale with { x = num2 };
				infoRoot.transform.localScale = vector2;
			}
		}
        // 25 × deltaTime is the lerp fraction per frame; at 60 fps that is about 0.42, so the
        // label settles within a handful of frames.
        float num3 = Mathf.Lerp(infoRoot.transform.localScale.x, targetValue, 25f * Time.deltaTime);
        Vector3 vector3 = infoRoot.transform.localScale with { x = num3 };
		infoRoot.transform.localScale = vector3;
        // The label rises to half of targetValue, so it sits 0.5 above its parent when open.
        float num4 = Mathf.Lerp(infoRoot.transform.localPosition.y, targetValue / 2f, 25f * Time.deltaTime);
        Vector3 vector4 = infoRoot.transform.localPosition with { y = num4 };
		infoRoot.transform.localPosition = vector4;
	}
	
    /// <summary>
    /// Objects with InteractionObject take priority; doors are recognised purely by the names
    /// "enter" and "exit".
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.GetComponent(typeof(InteractionObject)) != null)
        {
            open = true;
            ((PlayerControls)target.GetComponent(typeof(PlayerControls))).atInteraction = other.transform.GetComponent(typeof(InteractionObject)) as InteractionObject;
            ((TextMesh)infoRoot.transform.Find("text").GetComponent(typeof(TextMesh))).text = ((InteractionObject)(other.transform.GetComponent(typeof(InteractionObject)))).examineText;
            ((TextMesh)infoRoot.transform.Find("text_shadow").GetComponent(typeof(TextMesh))).text = ((InteractionObject)(other.transform.GetComponent(typeof(InteractionObject)))).examineText;
        }
        else if (other.transform.name == "enter" || other.transform.name == "exit")
        {
            ((PlayerControls)target.GetComponent(typeof(PlayerControls))).atDoor = other.gameObject;
        }
    }

    /// <summary>
    /// Leaving any interaction clears atInteraction even if another trigger is still overlapping.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.transform.GetComponent(typeof(InteractionObject)) != null)
        {
            open = false;
            ((PlayerControls)target.GetComponent(typeof(PlayerControls))).atInteraction = null;
        }
        else if (other.transform.name == "enter" || other.transform.name == "exit")
        {
            ((PlayerControls)target.GetComponent(typeof(PlayerControls))).atDoor = null;
        }
    }
}
