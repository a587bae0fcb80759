/*
 * Drives the floating info panel that tracks the player and reports what the player is standing
 * at. Trigger enters and exits set the player's atInteraction or atDoor and toggle open, and copy
 * the object's examineText into the panel's text and shadow meshes. Each frame, Update grows or
 * shrinks the panel's x scale, and raises or lowers it, toward targetValue.
 */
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
	
    void Awake()
    {
        // The panel starts collapsed to zero width.
        infoRoot.transform.localScale = infoRoot.transform.localScale with { x = 0f };
    }
	
    void Update()
    {
        transform.position = target.transform.position;
		// The panel shows only while the player still has controls, so it closes once the ending
		// sequence takes control away.
		if (open == true && ((PlayerControls)target.GetComponent(typeof(PlayerControls))).hasControls)
		{
            targetValue = 1f;
			// Opening jumps straight to quarter width, so the panel appears at a visible size
			// instead of easing up from nothing.
			if (infoRoot.transform.localScale.x < 0.25f)
			{
				infoRoot.transform.localScale = infoRoot.transform.localScale with { x = 0.25f };
			}
		}
		else
		{
			targetValue = 0f;
			// When closing, anything narrower than a quarter snaps to zero, so a sliver never
			// lingers.
			if (infoRoot.transform.localScale.x < 0.25f)
			{
				infoRoot.transform.localScale = infoRoot.transform.localScale with { x = 0f };
			}
		}
        // Each frame covers 25 × deltaTime of the remaining gap: at 60 fps that is about 0.42.
        // Mathf.Lerp clamps t, so frames longer than 0.04 s reach the target at once.
        float width = Mathf.Lerp(infoRoot.transform.localScale.x, targetValue, 25f * Time.deltaTime);
		infoRoot.transform.localScale = infoRoot.transform.localScale with { x = width };
        // The height targets half the width target: 0.5 when open, 0 when closed.
        float y = Mathf.Lerp(infoRoot.transform.localPosition.y, targetValue / 2f, 25f * Time.deltaTime);
		infoRoot.transform.localPosition = infoRoot.transform.localPosition with { y = y };
	}
	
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

    void OnTriggerExit(Collider other)
    {
        // Leaving an interaction closes the panel; leaving a door trigger clears atDoor through
        // the name check below.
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
