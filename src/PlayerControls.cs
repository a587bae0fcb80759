/*
 * Player controller. Update reads input, picks the animation state and plays its frames.
 * FixedUpdate turns that input into forces and jumps, but only while grounded. Grounding is
 * cleared at the end of each physics step and set again by OnCollisionStay. InteractionControls
 * fills atInteraction and atDoor from triggers. Return at an interaction runs the End coroutine,
 * which fades in the ending screen. Escape re-runs Awake to reset the scene.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public enum HeroStates
{
    Idle,
    Moving,
    Jumping,
    Using
}

[Serializable]
public class PlayerControls : MonoBehaviour
{
    public bool hasControls = true;
    public bool isGrounded = true;
    float onGroundTimer = 2f;
    bool lastGroundedState = true;
    float inputMovement;
    bool inputJump;
    public HeroStates thisState;
    /// <summary>
    /// One index is shared by all three animations. It is reset to 0 on every state change so it
    /// fits the new array.
    /// </summary>
    int frameInAnimation;
    float frameRate = 0.2f;
    /// <summary>
    /// Time.time at which the next animation frame is due.
    /// </summary>
    float lastFrameTime = 0.2f;
    /// <summary>
    /// The x position at the last facing flip, not at the last frame.
    /// </summary>
    float lastPositionX;
    public Sprite[] idleAnimation;
    public Sprite[] walkAnimation;
    public Sprite[] useAnimation;
    public InteractionObject atInteraction;
    public GameObject atDoor;
    private Vector3 startPosition = new Vector3(-2f, 0f, -0.15f);
    [NonSerialized]
    public static bool playBackgroundSounds;
    public AudioClip[] playSound;
    /// <summary>
    /// True from the start of End until the continue prompt shows, and blocks the Escape reset
    /// meanwhile.
    /// </summary>
    private bool endSequence;
	private SpriteRenderer endScreen_background;
	private SpriteRenderer endScreen_sprite;
	private TextMesh endScreen_line0;
	private TextMesh endScreen_line1;
    private TextMesh endScreen_topic;
	private TextMesh endScreen_continue;

    void OnCollisionStay(Collision collisionInfo)
    {
        ContactPoint[] contacts = collisionInfo.contacts;
        for (int i = 0; i < contacts.Length; ++i)
        {
            // A collision with the collider named edgeCollider never grounds the player.
            if (contacts[i].otherCollider.name == "edgeCollider")
            {
                return;
            }
            // This measures the angle between straight down and the direction from a point one
            // unit above the pivot to the contact. A contact directly below gives 0°. A contact
            // level with that point gives 90°, so walls do not ground the player.
            if (Vector3.Angle(contacts[i].point - (transform.position + new Vector3(0f, 1f, 0f)), -transform.up) < 40f)
            {
                isGrounded = true;
                // Touching ground is the only way out of Jumping.
                if (thisState == HeroStates.Jumping)
                {
                    thisState = HeroStates.Idle;
                    frameInAnimation = 0;
                    frameRate = 0.2f;
                }
            }
        }
    }

    /// <summary>
    /// Serves as both the initial setup and the Escape reset. It restores the start position,
    /// state, controls, info panels, inn doors and a hidden end screen.
    /// </summary>
    void Awake()
    {
        thisState = HeroStates.Idle;
        frameInAnimation = 0;
        frameRate = 0.2f;
        atInteraction = null;
        hasControls = true;
        transform.position = startPosition;
        transform.localScale = new Vector3(1f, 1f, 1f);
        lastPositionX = transform.position.x;
		float num = 0f;
		Vector3 vector = GameObject.Find("info_root").transform.localScale with { x = num };
		GameObject.Find("info_root").transform.localScale = vector;
        playBackgroundSounds = true;

		GameObject inn = GameObject.Find("inn");
		// The inn starts with its enter trigger active and its exit trigger off.
		inn.transform.Find("enter").gameObject.SetActive(true);
		inn.transform.Find("exit").gameObject.SetActive(false);
		GameObject infoRoot = GameObject.Find("Interactions").transform.Find("info_root").gameObject;
		num = 0f;
        vector = infoRoot.transform.localScale with { x = num };
		infoRoot.transform.localScale = vector;
		((InteractionControls)infoRoot.transform.parent.GetComponent(typeof(InteractionControls))).open = false;

		endSequence = false;
		// The object tagged EndScreen must have children named background, sprite, line0, line1,
		// topic and continue. A missing one makes the GetComponent call on a null transform throw.
		GameObject endScreen = GameObject.FindWithTag("EndScreen");
		endScreen_background = (SpriteRenderer)endScreen.transform.Find("background").GetComponent(typeof(SpriteRenderer));
		endScreen_sprite = (SpriteRenderer)endScreen.transform.Find("sprite").GetComponent(typeof(SpriteRenderer));
		endScreen_line0 = (TextMesh)endScreen.transform.Find("line0").GetComponent(typeof(TextMesh));
		endScreen_line1 = (TextMesh)endScreen.transform.Find("line1").GetComponent(typeof(TextMesh));
		endScreen_topic = (TextMesh)endScreen.transform.Find("topic").GetComponent(typeof(TextMesh));
		endScreen_continue = (TextMesh)endScreen.transform.Find("continue").GetComponent(typeof(TextMesh));
		// All six end-screen parts start fully transparent; End fades them in.
		num = 0f;
		Color color = endScreen_background.color with { a = num };
		endScreen_background.color = color;
		num = 0f;
		Color color2 = endScreen_sprite.color with { a = num };
		endScreen_sprite.color = color2;
		num = 0f;
		Color color3 = endScreen_line0.color with { a = num };
		endScreen_line0.color = color3;
		num = 0f;
		Color color4 = endScreen_line1.color with { a = num };
		endScreen_line1.color = color4;
		num = 0f;
		Color color5 = endScreen_topic.color with { a = num };
		endScreen_topic.color = color5;
		num = 0f;
		Color color6 = endScreen_continue.color with { a = num };
		endScreen_continue.color = color6;
    }

    void Update()
    {
        // After End finishes, hasControls stays false, so Escape, which restores it through Awake,
        // is the way back into play.
        if (Input.GetKeyDown(KeyCode.Escape) && endSequence == false)
            Awake();
        if (hasControls)
        {
            inputMovement = Input.GetAxis("Horizontal");
            // Space is latched here because GetKeyDown is true for only one frame, and that frame
            // may have no physics step. FixedUpdate consumes the flag.
            if (Input.GetKeyDown(KeyCode.Space))
                inputJump = true;
            else if (Input.GetKeyDown(KeyCode.Return) && atInteraction != null)
            {
                hasControls = false;
                thisState = HeroStates.Using;
                frameInAnimation = 0;
                frameRate = 0.2f;
                // Keeps the interaction passed in here, so leaving its trigger later, which nulls
                // atInteraction, does not affect the ending.
                StartCoroutine(End(atInteraction));
            }
            else if(atDoor != null)
            {
                // Up at the enter trigger swaps it for the sibling exit; Down at exit swaps back.
                if (Input.GetKeyDown(KeyCode.UpArrow) && atDoor.name == "enter")
                {
                    atDoor.SetActive(false);
                    atDoor.transform.parent.Find("exit").gameObject.SetActive(true);
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow) && atDoor.name == "exit")
                {
                    atDoor.SetActive(false);
                    atDoor.transform.parent.Find("enter").gameObject.SetActive(true);
                }
            }
        }
        // Speed does not change the Jumping or Using states. Using lasts until a reset.
        if (thisState != HeroStates.Jumping && thisState != HeroStates.Using)
        {
            if (rigidbody.velocity.magnitude < 0.5f)
            {
                if (thisState != HeroStates.Idle)
                {
                    thisState = HeroStates.Idle;
                    frameInAnimation = 0;
                    frameRate = 0.2f;
                }
            }
            else if (thisState != HeroStates.Moving)
            {
                thisState = HeroStates.Moving;
                frameInAnimation = 0;
                // Walking frames run faster, at 0.175 s each against 0.2 s for idle.
                frameRate = 0.175f;
            }
        }
        PlayAnimations();
    }
	
    void PlayAnimations()
    {
        // The 0.025 threshold measured from the last flip point stops jitter from flipping the
        // sprite. With lastPositionX 5 and x 4.97, the gap 0.03 turns the sprite left and moves
        // the reference to 4.97.
        if (lastPositionX - transform.position.x > 0.025f)
        {
            lastPositionX = transform.position.x;
			int num = -1;
			Vector3 vector = transform.localScale with { x = num };
			transform.localScale = vector;
        }
        else if (lastPositionX - transform.position.x < -0.025f)
		{
			lastPositionX = transform.position.x;
			int num2 = 1;
			Vector3 vector2 = transform.localScale with { x = num2 };
			transform.localScale = vector2;
		}
		if (thisState == HeroStates.Idle && Time.time > lastFrameTime)
        {
            lastFrameTime = Time.time + frameRate;
            ((SpriteRenderer)transform.GetComponent(typeof(SpriteRenderer))).sprite = idleAnimation[frameInAnimation];
            ++frameInAnimation;
            if (frameInAnimation > idleAnimation.Length - 1)
                frameInAnimation = 0;
        }
        if (thisState == HeroStates.Moving && Time.time > lastFrameTime)
        {
            lastFrameTime = Time.time + frameRate;
            // Footsteps fall on walk frames 1 and 3, checked against the frame about to be shown.
            if (playSound.Length > 0 && (frameInAnimation == 1 || frameInAnimation == 3))
            {
                AudioClip audioClip = playSound[UnityEngine.Random.Range(0, playSound.Length)];
                AudioSource.PlayClipAtPoint(audioClip, transform.position);
            }
            ((SpriteRenderer)transform.GetComponent(typeof(SpriteRenderer))).sprite = walkAnimation[frameInAnimation];
            ++frameInAnimation;
            if (frameInAnimation > walkAnimation.Length - 1)
                frameInAnimation = 0;
        }
        // The use animation does not wrap: the length guard holds its last frame.
        if (thisState == HeroStates.Using && Time.time > lastFrameTime && frameInAnimation < useAnimation.Length)
        {
            lastFrameTime = Time.time + frameRate;
            ((SpriteRenderer)transform.GetComponent(typeof(SpriteRenderer))).sprite = useAnimation[frameInAnimation];
			++frameInAnimation;
        }
    }
	
    void FixedUpdate()
    {
        // In the air, drag is off and input is dropped, so there is no air control and a mid-air
        // Space press is discarded.
        if (!isGrounded)
        {
            rigidbody.drag = 0f;
            inputMovement = 0f;
            inputJump = false;
        }
        else
        {
            // Drag 5 brakes the player on the ground once the horizontal input stops.
            rigidbody.drag = 5f;
            if (hasControls)
            {
                rigidbody.AddForce(Vector3.right * inputMovement * 30);
                if (inputJump)
                {
                    // The jump adds 7.5 to the current vertical velocity rather than replacing it.
                    float y = rigidbody.velocity.y + 7.5f;
                    var v = rigidbody.velocity with { y = y };
                    rigidbody.velocity = v;
                    inputJump = false;
                    thisState = HeroStates.Jumping;
                }
            }
        }
        // Horizontal movement is confined to x between -11.5 and 34.5.
        if (transform.position.x < -11.5f)
        {
			float x = -11.5f;
			Vector3 vector = transform.position with { x = x };
			transform.position = vector;
        }
        else if (transform.position.x > 34.5f)
        {
			float x2 = 34.5f;
			Vector3 vector2 = transform.position with { x = x2 };
			transform.position = vector2;
        }
        // Unity's callbacks such as OnCollisionStay run after FixedUpdate within the physics step.
        // So clearing the flag here means the next step sees grounded only if contact was reported
        // again.
        isGrounded = false;
    }
	
    IEnumerator End(InteractionObject thisInteraction)
    {
        playBackgroundSounds = false;
		endSequence = true;
		// A 0.5 s pause lets the use animation play before the screen changes.
		yield return new WaitForSeconds(0.5f);

		endScreen_sprite.sprite = thisInteraction.endingImage;
		endScreen_line0.text = thisInteraction.endingText_Line0;
		endScreen_line1.text = thisInteraction.endingText_Line1;
        endScreen_topic.text = thisInteraction.endingTopic;

		var fadeIn = 0.0f;
		while (fadeIn < 1.0f)
		{
			// Alpha rises by 2 per second, so each fade takes about 0.5 s: roughly 30 frames at 60
			// fps. It is clamped at exactly 1.
			var fadeSpeed = Time.deltaTime * 2;
			fadeIn += fadeSpeed;
			if (fadeIn > 1.0f)
				fadeIn = 1.0f;
			var alpha = fadeIn;
			var tempColor = endScreen_background.color with
			{
				a = alpha
			};
			endScreen_background.color = tempColor;
			alpha = fadeIn;
			tempColor = endScreen_sprite.color with
			{
				a = alpha
			};
			endScreen_sprite.color = tempColor;
			alpha = fadeIn;
			tempColor = endScreen_topic.color with
			{
				a = alpha
			};
			endScreen_topic.color = tempColor;
			yield return typeof(WaitForEndOfFrame);
		}

		// The text lines fade in 0.75 s after the image and topic.
		yield return new WaitForSeconds(0.75f);
		fadeIn = 0.0f;
		while (fadeIn < 1.0f)
		{
			var fadeSpeed = Time.deltaTime * 2;
			fadeIn += fadeSpeed;
			if (fadeIn > 1.0f)
				fadeIn = 1.0f;
			var alpha = fadeIn;
			var tempColor = endScreen_line0.color with
			{
				a = alpha
			};
			endScreen_line0.color = tempColor;
			alpha = fadeIn;
			tempColor = endScreen_line1.color with
			{
				a = alpha
			};
			endScreen_line1.color = tempColor;
			yield return typeof(WaitForEndOfFrame);
		}
		yield return new WaitForSeconds(1f);
		var a = 1;
		var tempColor2 = endScreen_continue.color with
		{
			a = a
		};
		endScreen_continue.color = tempColor2;
		// Clearing endSequence re-enables Escape once the continue prompt is visible.
		endSequence = false;
    }
}
