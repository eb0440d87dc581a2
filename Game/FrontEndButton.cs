/*
 * Button item that swaps between up and down materials, cross-fades clips registered as up_anim
 * and down_anim, and plays the panel's pressed and released sounds before passing each input
 * callback on to FrontEndItem. Awake sets the released event to "On" plus the object's name and
 * clears the pressed event, so a release sends that message and a press sends none. itemStart, run
 * from the base Start, applies the up material and registers the clips under the names the
 * handlers play.
 */
using UnityEngine;

[AddComponentMenu("CyraRel/Frontend/Button")]
public class FrontEndButton : FrontEndItem
{
	PlaneMesh	textureItem	= null;

	public TextMesh	textItem			= null;
	public PlaneMesh iconItem			= null;
	public Material	upMaterial			= null;
	public Material	downMaterial		= null;
	public AnimationClip downAnim		= null;
	public AnimationClip upAnim			= null;

	/// <summary>
	/// The sounds come from the parent panel, not from the button itself.
	/// </summary>
	public AudioClip downSound			{ get { return Panel.PressedAudio; } }
	public AudioClip upSound			{ get { return Panel.ReleasedAudio; } }
	public AudioClip errorSound			{ get { return Panel.ErrorAudio; } }

	// Use this for initialization
	void Awake ()
	{
		Globals.checkLicenseState ();

		setReleasedEvent(getOnUpMethod());
		setPressedEvent(string.Empty);

		textureItem	= GetComponent<PlaneMesh>();
	}

	public override void itemStart()
	{
		renderer.material = upMaterial;

		updateAnims ();
	}

	/// <summary>
	/// Clears whatever is registered under the two names before adding the current clips, so it can
	/// be called again after upAnim or downAnim change; a null clip leaves its name unregistered.
	/// </summary>
	public void updateAnims()
	{
		if (animation != null)
		{
			if (animation.GetClip("up_anim") != null)
			{
				animation.RemoveClip("up_anim");
			}
			if (animation.GetClip("down_anim") != null)
			{
				animation.RemoveClip("down_anim");
			}

			if (upAnim != null)
			{
				animation.AddClip(upAnim, "up_anim");
			}
			if (downAnim != null)
			{
				animation.AddClip(downAnim, "down_anim");
			}
		}
	}

	/// <summary>
	/// Unlike itemStart this checks for a renderer and an up material and does nothing when either
	/// is missing.
	/// </summary>
	public void updatePlane()
	{
		if (renderer != null && upMaterial != null)
		{
			renderer.sharedMaterial = upMaterial;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public override void OnPressed()
	{
		if (downMaterial != null)
		{
			renderer.sharedMaterial = downMaterial;
		}

		if (animation != null)
		{
			animation.CrossFade("down_anim", 0.1f);
		}

		if (downSound != null && gameObject != null)
		{
			AudioSource.PlayClipAtPoint(downSound, gameObject.transform.position);
		}

		base.OnPressed();
	}

	/// <summary>
	/// Entering while the button is held plays down_anim, so sliding back onto a held button shows
	/// it pressed again; OnExit restores up_anim.
	/// </summary>
	public override void OnEnter()
	{
		base.OnEnter (); 

		if (animation != null)
		{
			animation.CrossFade("down_anim", 0.1f);
		}
	}

	public override void OnExit()
	{
		base.OnExit();

		if (animation != null)
		{
			animation.CrossFade("up_anim", 0.1f);
		}
	}
	
	public override void OnReleased()
	{
		if (upMaterial != null)
		{
			renderer.sharedMaterial = upMaterial;
		}

		if (animation != null)
		{
			animation.CrossFade("up_anim", 0.1f);
		}

		if (upSound != null && gameObject != null)
		{
			AudioSource.PlayClipAtPoint(upSound, gameObject.transform.position);
		}

		// The base release sends the released handler only if no repeat events fired during this
		// press.
		base.OnReleased ();
	}
}
