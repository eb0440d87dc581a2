/*
 * Runs the ball's throw as a state machine. AwaitThrow waits for a press on the ball or the
 * practice area. Throw samples the mouse into vStart, vEnd and the swipe times until release, a
 * stall or MaxSwipeDistance. CalculateThrow turns the swipe's length and sideways drift into a
 * launch velocity through CalculatedThrow. Active calls checkForScore every frame until the ball
 * settles. checkForScore finds where the ball crosses the hoop plane and reports a make or miss
 * once to MainGameScript. reset puts the ball back at its start and re-enters Idle; the Definition
 * setter rescales stroke length and accuracy.
 */
using System;
using UnityEngine;

public class BasketBall_Script : StateMachine<BasketBall_Script>
{
	[HideInInspector]
	public IGameScript MainGameScript;
	[HideInInspector]
	public Camera mainCamera;
	[HideInInspector]
	public PowerBarScript powerBar;

	#region Public Script Variables

	public PhysicMaterial backBoardMaterial;		// physics material for interacting with backboard
	public TrailRenderer trailRenderer;				// trail renderer reference
	public Material trailMaterial; 					// trail renderer normal material
	public Material slamDunkTrailMaterial; 			// trail renderer slamdunk material
	public Material fireBall;
	public Material simplifyBall;
	public Material magicBall;
	public Material timeBall;
	public BallDefinition m_defaultDefinition;

	#region sound clips
	public AudioClip bounceSound;
	public AudioClip netSound;
	public AudioClip throwSound;			// playback on ball throw.
	#endregion

	#endregion

	// private variables
	private bool m_bSlamDunked;
	private bool m_bBouncer;
	private bool m_bBackboard;
	private bool m_bCollision;
	/// <summary>
	/// Set by both throw methods and cleared by reset. It gates the magic steering in FixedUpdate,
	/// stops FixedUpdate from moving m_throwEndTime, and makes isBallTouched use a small circle
	/// instead of the pre-throw box.
	/// </summary>
	private bool m_bThrown;						// has the ball been thrown
	private bool m_bScored;
	/// <summary>
	/// Both times come from Time.realtimeSinceStartup. SwipeSpeed divides by their difference, so
	/// they must be on the same clock.
	/// </summary>
	private float m_throwStartTime;				// time swipe started.
	private float m_throwEndTime;				// time swipe ended.

	/// <summary>
	/// Set by setMagicOn and cleared by reset. While true, CalculateThrow launches as an automatic
	/// throw and FixedUpdate steers the ball toward the hoop.
	/// </summary>
	private bool m_bMagicOn;
	/// <summary>
	/// Zeroed at launch and advanced by the Active state each frame. The ball counts as finished
	/// only once this passes 1 s with near-zero speed.
	/// </summary>
	private float m_fShotTime;

	public GameObject scoreLocation;
    public float OptimalVelocity = 8.75f;
    /// <summary>
    /// getVelocity maps power 0 to 1 onto this range, so power 0.5 gives 7.5.
    /// </summary>
    public float MinVelocity = 5f;
    public float MaxVelocity = 10f;
    public float Elevation = 1f;

    public float MinStrokeLength = 250f; // stroke length required for normal strength sweet spot at 100% power

    public float MaxStrokeLength = 500; // stroke length required for maximum sweet spot size at 100% power

    /// <summary>
    /// setPower and getPower scale this by Screen.height / 800. At 350 on a 1600-pixel screen, a
    /// full-power stroke is 700 pixels.
    /// </summary>
    public float StrokeLength = 350f; // stroke length required for normal strength sweet spot at 100% power

    /// <summary>
    /// The Definition setter lerps ThrowTime between these two values.
    /// </summary>
    public float MinThrowTime = 0.5f;
    public float MaxThrowTime = 2f;
    public float ThrowTime = 1f;

	private MeshFilter filter;
	
	/// <summary>
	/// The Definition setter sets these to 1 - accuracy / 12, so an accuracy of 6 gives 0.5. The
	/// direction multiplier shrinks the sideways part of the swipe before it becomes the aim angle.
	/// </summary>
	private float m_distanceMultiplier = 1f;
	private float m_directionMultiplier = 0.5f;

    /// <summary>
    /// CalculatedThrow_original treats power above this as too long and power below it as too
    /// short.
    /// </summary>
    public float OptimalPower = 0.75f;
	
	[HideInInspector] 
	public float m_fDificulty = 1f;
    private bool m_bBallTouched;

	/// <summary>
	/// Screen positions in pixels. vStart is the press point and vEnd follows the held mouse.
	/// vLastPos is the last point where the swipe was still moving, used for stall detection.
	/// </summary>
	private Vector3 vStart = new Vector3();
	private Vector3 vEnd = new Vector3();
	private Vector3 vLastPos = new Vector3();

	/// <summary>
	/// Captured in Awake before the first reset, which restores the ball to this local position.
	/// </summary>
	private Vector3 m_localPosition = new Vector3();

	/// <summary>
	/// True while the Throw state is still sampling the swipe. FixedUpdate also uses it to keep
	/// pushing m_throwEndTime forward while the button is held.
	/// </summary>
	private bool m_updateSwipe;
	private bool m_startSwipe;
	
	[HideInInspector]
    public bool m_bCheckForScore = true;

	/// <summary>
	/// The ball's position on the previous checkForScore call. It is used to interpolate where the
	/// ball crossed the hoop height.
	/// </summary>
	private Vector3 m_vLastPosition = new Vector3();

	/// <summary>
	/// The Throw state accumulates stall time here. Any movement resets it, and so does a swipe
	/// still shorter than MinimumSwipeDistance.
	/// </summary>
	private float m_stoppedTime;

	public float LastSwipeSpeed { get; private set; }
	public float SwipeVelocity { get; private set; }
	public float ThrowVelocity { get; private set; }
	public float ThrowDistance { get; private set; }

	/// <summary>
	/// A percentage: CalculatedThrow accepts a distance error up to half of it over 100. The
	/// default of 20 gives ±0.1 on the normalised swipe distance.
	/// </summary>
	public float SweetSpotSize { get; set; }

	// powerup type currently applied to the ball
	public PowerUpType PowerUp { get; set; }

	private BallDefinition m_definition;
	public BallHistory History { get; private set; }
	/// <summary>
	/// The getter falls back to m_defaultDefinition when none is assigned. The setter reads fields
	/// of the new value, so it needs a non-null definition. throwTime and meterSize are on a 0 to
	/// 10 scale: a meterSize of 5 lerps StrokeLength halfway, to 375.
	/// </summary>
	public BallDefinition Definition
	{
		get
		{
			return m_definition != null ?
				m_definition :
				m_defaultDefinition;
		}
		set
		{
			m_definition = value;
			ThrowTime = Mathf.Lerp(
				MinThrowTime, 
				MaxThrowTime, 
				m_definition.throwTime / 10.0f);

			StrokeLength = Mathf.Lerp(
				MinStrokeLength,
				MaxStrokeLength,
				m_definition.meterSize / 10.0f);

			m_distanceMultiplier = 1.0f -
				m_definition.distanceAccuracy / 12.0f;

			m_directionMultiplier = 1.0f -
				m_definition.directionAccuracy / 12.0f;
		}
	}

	public float SwipeDuration
	{
		get
		{
			return m_throwEndTime - m_throwStartTime;
		}
	}

	public bool CheckForScore
	{
		get
		{
			return m_bCheckForScore;
		}
		set
		{
			m_bCheckForScore = value;
		}
	}

	/// <summary>
	/// Set by AwaitThrow when the press hit the practice area rather than the ball. Such swipes are
	/// measured but return to AwaitThrow without a launch.
	/// </summary>
	public bool PracticeThrow { get; set; }

	/// <summary>
	/// The start position is stored before reset runs, because reset writes m_localPosition back
	/// onto the transform.
	/// </summary>
	private void Awake()
	{
		m_localPosition = transform.localPosition;
		filter = GetComponent<MeshFilter>();
		this.SweetSpotSize = 20.0f;
		reset();
		History = gameObject.GetComponent<BallHistory>();
	}
	
	private void Start()
	{

	}

    private void FixedUpdate()
    {
	    if (m_bCheckForScore)
	    {
		    if (m_bThrown)
		    {
			    // Magic steering works on the horizontal plane only. It takes the angle between
			    // the ball's velocity and the direction to the hoop. Two cross products then give
			    // a sideways vector that opposes the velocity's drift off that line.
			    if (m_bMagicOn)
			    {
					Vector3 toDesired = scoreLocation.transform.position - transform.position;
					Vector3 ballVelocity = rigidbody.velocity;
			
					toDesired.y = 0.0f;
					toDesired.Normalize();
					ballVelocity.y = 0.0f;
					ballVelocity.Normalize();
					
					float fAngle = Mathf.Acos( Vector3.Dot(toDesired, ballVelocity));
					if (fAngle > 0.0f)
					{			
						Vector3 vCross = Vector3.Cross(ballVelocity, toDesired);
						vCross.Normalize();
						
						toDesired = Vector3.Cross(vCross, toDesired);
						toDesired.Normalize();
						
						// The force scales with the angle: a 90° miss (π/2) gives 20 m/s² and a
						// full reversal gives 40.
						toDesired *= ((fAngle / Mathf.PI) * 40.0f);
						rigidbody.AddForce(toDesired, ForceMode.Acceleration);
					}
			    }
		    }
	    }
	    // While the swipe is being sampled and the button is held before a throw, the end time
	    // tracks the present, so SwipeDuration grows with the hold.
	    if (m_updateSwipe)
	    {
		    if (Input.GetMouseButton(0))
		    {
			    if (m_bThrown == false)
			    {
				    m_throwEndTime = Time.realtimeSinceStartup;
			    }
		    }
	    }
    }
	
	/// <summary>
	/// Restores the start position and syncs the rigidbody to it. It clears the throw, dunk,
	/// collision and backboard flags, resets difficulty and magic, and restores the normal trail.
	/// It then re-enters Idle. Scoring flags are not cleared here; AwaitThrow's clearScore does
	/// that.
	/// </summary>
	public void reset() 
	{
		this.transform.localPosition = m_localPosition;
		rigidbody.position = transform.position;

        rigidbody.AddForce(new Vector3(0.0f, 0.0f, 0.0f), ForceMode.VelocityChange);
        
        PowerUp = PowerUpType.None;  

		m_bThrown = false;
		m_bSlamDunked = false;
		m_bBouncer = false;
		m_bCollision = false;
		m_bBackboard = false;
		m_fDificulty = 1.0f;
		m_bMagicOn = false;
		// set trail renderer to normal
		if (trailRenderer != null)
			trailRenderer.material = trailMaterial;			

		ChangeState(Idle);
	} // end reset

	public void ResetPosition()
	{
	}
    /// <summary>
    /// Powerup types get their own material. Any other type uses a random entry of
    /// Definition.materials, or Definition.material when that array is null or empty. Random.Range
    /// with int bounds excludes the upper bound, so the index stays in range.
    /// </summary>
    public void setType(PowerUpType type)
    {
        PowerUp = type;
        if (type == PowerUpType.Fire)
        {    
            renderer.sharedMaterial = fireBall;        
        }
        else if (type == PowerUpType.Magic)
        {
            renderer.sharedMaterial = magicBall;  
        }
        else if (type == PowerUpType.Simplify)
        {
            renderer.sharedMaterial = simplifyBall;  
        }
        else if(type == PowerUpType.TimeExtend)
        {
            renderer.sharedMaterial = timeBall;
        }
		else if(Definition.materials != null &&
			Definition.materials.Length > 0)
		{
			renderer.sharedMaterial = 
				Definition.materials[
					UnityEngine.Random.Range(0, Definition.materials.Length)];
		}
		else
		{
			renderer.sharedMaterial = Definition.material;
		}
    } // end setType

    public void setDefaultBall()
    {
        setType(PowerUpType.None);
    } // end setDefaultBall
                                            
    public void setMagicOn()
    {
        m_bMagicOn = true;
    } // end setMagicOn
    
  
    /// <summary>
    /// Re-arms score detection for the next throw; AwaitThrow.Enter calls it.
    /// </summary>
    public void clearScore()
    {
        m_bCheckForScore = true;
        m_bScored = false;   
    } // end clearScore
    
    /// <summary>
    /// Without a scoreLocation, checking is switched off and nothing is reported. The 0.24 hoop
    /// radius scales with the parent's x scale, so a scale of 1.5 gives 0.36.
    /// </summary>
    public void checkForScore()
    {
    	float horzSize = 0.24f;
    	if(scoreLocation == null)
    	{
    	    m_bCheckForScore = false;
			m_bScored = false;		
			return;
    	}
        if(scoreLocation.transform.parent != null)
        {    	
        	horzSize *= scoreLocation.transform.parent.localScale.x;
    	}
		if (m_bCheckForScore)
		{
			float distance = scoreLocation.transform.position.y;
			// The crossing test runs once the ball was last at or above the hoop height, or is
			// moving down.
			if(m_vLastPosition.y >= distance || rigidbody.velocity.y < 0.0f)
			{
			
		        if (transform.position.y < distance)
				{
					// Fraction of the last step at which the ball reached hoop height. For a last
					// y of 3.1, a current y of 2.9 and a hoop at 3.0, delta is 0.5, so x and z are
					// taken at the step's midpoint.
					float delta = (distance - m_vLastPosition.y) / (transform.position.y - m_vLastPosition.y);
					float xpos = ((transform.position.x - m_vLastPosition.x) * delta) + m_vLastPosition.x;
					float zpos = ((transform.position.z - m_vLastPosition.z) * delta) + m_vLastPosition.z;
					xpos -= scoreLocation.transform.position.x;
					zpos -= scoreLocation.transform.position.z;
	                float radius = Mathf.Sqrt((xpos * xpos) + (zpos * zpos));
	                // A make also needs the previous position to have been at or above the plane.
	                // A ball that is falling but was never above the hoop ends the check as a
	                // miss.
	                if (radius < horzSize && m_vLastPosition.y >= distance)
					{
	                    m_bScored = true;
                	    
                	    if(netSound != null)
                	    {
                	    	AudioSource.PlayClipAtPoint(netSound, transform.position);
        				}
					}
					// Checking stops after the first crossing, whatever the result, so updateScore
					// is called only once per throw.
					m_bCheckForScore = false;			
	                if(MainGameScript != null)
	                {
	                    MainGameScript.updateScore(m_bScored, this);
	                }
				}
			}
		}
		// Updated on every call, even when checking is off, so the next crossing test starts from
		// the latest frame.
		m_vLastPosition = transform.position;
    } // end checkForScore
	
	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	/// <param name="collision">Collision.</param>
	private void OnCollisionEnter(Collision collision)
	{
		float fCollisionMagnitude = collision.relativeVelocity.magnitude;
		// Volume is the impact speed divided by 8, clamped to 0.1 to 1. A 4 m/s hit plays at 0.5.
		float fVolume = Mathf.Clamp(fCollisionMagnitude / 8.0f, 0.1f, 1.0f); // determince volume from velocity magnetude
		
		// check for bounce sound effect of material of the colided object
		if (collision.collider.gameObject.audio != null)
		{
			// A clip on the struck object's own AudioSource takes priority over the ball's
			// bounceSound.
			AudioSource.PlayClipAtPoint(collision.collider.gameObject.audio.clip, transform.position, fVolume);
		}
		// check for bounce sound effect with the ball
		else
		if (bounceSound != null)
		{
			AudioSource.PlayClipAtPoint(bounceSound, transform.position, fVolume);
		}
		
		m_bCollision = true;
		
		// check for back board
		if (collision.collider.sharedMaterial == backBoardMaterial)
		{
			// The backboard is recognised only by the collider's shared physics material matching
			// backBoardMaterial.
			m_bBackboard = true;
		}
	} // end OnCollisionEnter
	
	/// <summary>
	/// The inverse of getPower: it places vEnd straight above vStart at val times the screen-scaled
	/// stroke length.
	/// </summary>
	private void setPower(float val)
	{
		float fLength = this.StrokeLength * (Screen.height / 800.0f);
		float length = fLength * val;
		vEnd = vStart + new Vector3(0.0f, (length), 0.0f);
	}
	
	/// <summary>
	/// Vertical swipe length in pixels divided by the screen-scaled stroke length. A 350-pixel
	/// upward swipe with a 700-pixel stroke gives 0.5. The result is not capped at 1.
	/// </summary>
	private float getPower()
	{
		Vector3 vDiff = vEnd-vStart;	
		float fLength = this.StrokeLength * (Screen.height / 800.0f);
		float length = Mathf.Abs(vDiff.y)/fLength; 
		if (length<0.0f)
		{
			length = 0.0f;
		}
		return length;
	} // end getPower
	
	/// <summary>
	/// Clamps power to 0 to 1, sets the volume to 0.75 of it, and lerps the speed between
	/// MinVelocity and MaxVelocity.
	/// </summary>
	private float getVelocity(out float fVolume)
	{		
		float power = getPower();
		if(power < 0.0f)
		{
			power = 0.0f;
		}
		if(power > 1.0f)
		{
			power = 1f;
		}  
		fVolume = power*0.75f;   
		// multiple the min and max speed by the speed bar
		power = ((MaxVelocity - MinVelocity) * power) + MinVelocity;
		
		return power; // returns velocity
	} // end getVelocity
	
	/// <summary>
	/// A power-based throw. The power's distance from OptimalPower, scaled by m_distanceMultiplier,
	/// shifts the target distance and height. The same ballistic solve as CalculatedThrow then
	/// follows, with the apex 0.5 + 1.5 × power above the hoop.
	/// </summary>
	public void CalculatedThrow_original(bool bAuto)
	{
		Vector3 targetPoint = ((Game_Script)MainGameScript).currentCourt.scoreLocation.transform.position;
		
		// calculate the planar distance between the ball and the target point
		Vector3 vPlanarDistance = targetPoint - transform.position;
				 
		// get the gravity of the level   
		float gravity = 9.8f;
		
		// calculate the angle elevation of the vStart and vEnd of the swipe
		Vector3 vDiff = vEnd-vStart;
		float fElevationAngle = Mathf.Atan2(0.0f, Mathf.Abs(vDiff.y)); // want the y differnce in the start and end point of the swipe / range is -pi / +pi
		
		// calculate the vertical distance between the target and the ball
		float fHoopHeight = targetPoint.y;
		
		// remove height offset
		vPlanarDistance.y = 0.0f;
		
		// calculate the planar distance
		float fPlanarDistance = vPlanarDistance.magnitude;
				
		// amount of power both from the user swiping and from the power bar (distance offset) 
		float fordistanceFactor = getPower() - OptimalPower;
		
		// modify the height offset by the velocity added to it by the power
		float fHeightOffset = 0.5f + getPower() * 1.5f;
		
				
		// check for AI routine
		if(bAuto == false)
		{
		    // calculate the distance offset based on the distance error (from the distance bar), and the height offset based one the height error (timing of use)
			float fHeightThresholdOffset = 0.5f;					
		    fordistanceFactor *= m_distanceMultiplier;
		    
		    // Errors under 0.5 are ignored. Otherwise a factor of 0.6 adds 3 to the distance and
		    // 2.4 to the hoop height, and -0.6 takes them away. The distance is floored at 2 and
		    // the height at the ball's own height.
		    if(Mathf.Abs(fordistanceFactor) < fHeightThresholdOffset)
		    {
		        fordistanceFactor = 0.0f;
		    }
		    
		    if(fordistanceFactor > 0.0f)
	        {
		        fPlanarDistance += 5.0f * Mathf.Pow(fordistanceFactor, 1.0f);
		        fHoopHeight += 4.0f * fordistanceFactor;
		    }
		    else
		    {
		        fPlanarDistance -= 5.0f * Mathf.Pow(-fordistanceFactor, 1.0f);   
		        fHoopHeight += 4.0f * fordistanceFactor;             
		    }
		    
		    if(fPlanarDistance < 2.0f)
		    {
		        fPlanarDistance = 2.0f;   
		    }
		    
		    if(fHoopHeight < transform.position.y)
		    {
		    	fHoopHeight = transform.position.y; 
		    }
		}	
		
		vPlanarDistance.Normalize();
		float hBallToHeight = fHoopHeight + fHeightOffset;
        float hDiff = hBallToHeight - transform.position.y;
        float ascent = Mathf.Sqrt(2.0f * gravity * hDiff);

        float upTime = ascent / gravity;
        float loopDist = Mathf.Sqrt(2.0f * gravity * fHeightOffset);
        // (a + b) / gravity == (ascent + loopDist) / gravity;
        float totalTime = upTime + ((loopDist) / gravity); 
        
        Vector3 vel = new Vector3(
        								vPlanarDistance.x * (fPlanarDistance / totalTime),
        								ascent,
                                        vPlanarDistance.z * (fPlanarDistance / totalTime));
		
		if (bAuto == false)
		{ 
		    vel = Quaternion.AngleAxis(fElevationAngle * (180.0f / Mathf.PI), Vector3.up) * vel; 		
		}         
 		
 		// this is here to zero out any forces from collisions in the scene before
        transform.parent.parent = null;
        // The body is made dynamic and its velocity zeroed, so the VelocityChange impulse sets the
        // launch velocity exactly.
        rigidbody.isKinematic = false;
        rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);

		// do the throw, sweet!
		rigidbody.AddForce(vel, ForceMode.VelocityChange);

		// lob shot timer
		m_fShotTime = 0.0f;

		// apply a velocity spin so we get a sweet flight arc
		if (rigidbody != null)
		{
			rigidbody.angularVelocity = transform.right * 3.0f;
		}
		
		// play throwing sound effect
        if (throwSound != null)
		{
			// normalize from 0.5 to 1.0
			float fThrowVolume = 0.5f + (getPower() * (1.0f - 0.5f));
            // Throw volume is 0.5 + 0.5 × power, so a power of 0.6 plays at 0.8.
            AudioSource.PlayClipAtPoint(throwSound, transform.position, fThrowVolume);
		}
		
		m_bThrown = true;
	} // end Throw
	
	/// <summary>
	/// Horizontal distance from the ball to the current court's score location. It requires
	/// MainGameScript to be a Game_Script.
	/// </summary>
	public float DesiredDistance
	{
		get
		{
			Game_Script game = (MainGameScript as Game_Script);

			Vector3 targetPoint = game.currentCourt.scoreLocation.transform.position;
			Vector3 vPlanarDistance = targetPoint - transform.position;

			float fPlanarDistance = Mathf.Sqrt(
					vPlanarDistance.x * vPlanarDistance.x + 
					vPlanarDistance.z * vPlanarDistance.z);

			return fPlanarDistance;
		}
	}

	/// <summary>
	/// Maps the hoop distance onto the 1.5 to 7.5 m throw range without clamping. 4.5 m gives 0.5,
	/// and distances beyond 7.5 m exceed 1.
	/// </summary>
	public float DesiredDistanceNormalised
	{
		get
		{
			float normalised =
				(DesiredDistance - minThrowDistance) /
				(maxThrowDistance - minThrowDistance);
			return normalised;
		}
	}

	private float minSpeed = 8.0f;
	private float maxSpeed = 15.0f;
	private float minThrowDistance = 1.5f;
	private float maxThrowDistance = 7.5f;
	private float minHeight = 0.6f;
	private float maxHeight = 1.75f;

	/// <summary>
	/// Mathf.Lerp clamps its t, so this stays within 8 to 15. A normalised distance of 0.5 gives
	/// 11.5.
	/// </summary>
	public float DesiredSwipeSpeed
	{
		get
		{
			float desiredSwipeSpeed =
				Mathf.Lerp(
					minSpeed,
					maxSpeed,
					DesiredDistanceNormalised);

			return desiredSwipeSpeed;
		}
	}

	/// <summary>
	/// The swipe length that would carry the ball exactly to the hoop, lerped between
	/// minSwipeDistance and MaxSwipeDistance.
	/// </summary>
	public float DesiredSwipeDistance
	{
		get
		{
			float desiredSwipeDistance =
				Mathf.Lerp(
					minSwipeDistance,
					MaxSwipeDistance,
					DesiredDistanceNormalised);

			return desiredSwipeDistance;
		}
	}

	public float MinSwipespeed
	{
		get
		{
			return minSpeed;
		}
	}

	public float MaxSwipespeed
	{
		get
		{
			return maxSpeed;
		}
	}

	/// <summary>
	/// Computes and applies the launch. For a player throw, the swipe length picks the flight
	/// distance and apex height, and sideways drift turns the throw about the vertical axis. An
	/// automatic throw uses the true hoop distance and no rotation. It also sets the on-screen
	/// feedback status.
	/// </summary>
	public void CalculatedThrow(bool bAuto)
	{
		Vector3 targetPoint =
			((Game_Script)MainGameScript).currentCourt.scoreLocation.transform.position;

		// calculate the planar distance between the ball and the target point
		Vector3 vPlanarDistance = 
			targetPoint - transform.position;

		const float gravity = 9.8f;

		// calculate the angle elevation of the vStart and vEnd of the swipe
		Vector3 vDiff = vEnd - vStart;
		// The angle is in degrees. A swipe of 50 pixels sideways and 200 up, with a multiplier of
		// 0.5, gives atan2(25, 200) ≈ 7.1°. That counts as a right miss and rotates the launch by
		// that much.
		float elevationAngle = 
			Mathf.Atan2(vDiff.x * m_directionMultiplier, Mathf.Abs(vDiff.y)) * Mathf.Rad2Deg; // want the y differnce in the start and end point of the swipe / range is -pi / +pi

		float fHoopHeight = targetPoint.y;

		// remove height offset
		vPlanarDistance.y = 0.0f;

		float fPlanarDistance = vPlanarDistance.magnitude;

		float distanceFactor = 1f;
		string feedback = string.Empty;

		if (!bAuto)
		{
			// The swipe length as a fraction of the swipe range, compared with the fraction that
			// would reach the hoop.
			float normalised =
				(SwipeDistance - minSwipeDistance) /
				(MaxSwipeDistance - minSwipeDistance);

			float delta = normalised - DesiredDistanceNormalised;

			// minimum distance error to be considered a successful throw
			float successBounds = (SweetSpotSize / 100.0f) * 0.5f;

			// Within tolerance, the error is snapped away so the ball flies the exact hoop
			// distance. Feedback then depends only on whether the aim angle is outside ±2°.
			if(Mathf.Abs(delta) <= successBounds)
			{
				// correct the normalised error
				normalised = DesiredDistanceNormalised;

				if(elevationAngle < -2)
				{
					feedback = "fe_left";
				}
				else if(elevationAngle > 2)
				{
					feedback = "fe_right";
				}
				else
				{
					feedback = "fe_perfect";
				}
			}
			else if(delta < 0)
			{
				feedback = "fe_toosoft";
			}
			else
			{
				feedback = "fe_toohard";
			}

			// Flight distance comes from the swipe, not the real distance, so a short swipe lands
			// short. The apex rises from 0.6 to 1.75 m above the hoop with the same fraction.
			fPlanarDistance = Mathf.Lerp(
				minThrowDistance,
				maxThrowDistance,
				normalised);

			distanceFactor = Mathf.Lerp(
				minHeight,
				maxHeight,
				normalised);
		}
		else
		{
			float normalised =
				(fPlanarDistance - minThrowDistance) /
				(maxThrowDistance - minThrowDistance);

			// An automatic throw takes only the apex height from the real distance.
			distanceFactor =
				Mathf.Lerp(
					minHeight,
					maxHeight,
					normalised);
		}

		vPlanarDistance.Normalize();

		float hBallToHeight = fHoopHeight + distanceFactor;
		float hDiff = hBallToHeight - transform.position.y;
		// The vertical launch speed needed to reach the apex, hDiff above the ball.
		float ascent = Mathf.Sqrt(2.0f * gravity * hDiff);

		// Flight time is the rise to the apex plus the fall of distanceFactor back to hoop height.
		// For a ball at 1 m, a hoop at 3 m and an apex offset of 1, ascent ≈ 7.67 and the total
		// time ≈ 0.78 + 0.45 = 1.23 s. A 5 m distance then gives a horizontal speed of about 4.06
		// m/s.
		float upTime = ascent / gravity;

		float loopDist = 0f;
		if (distanceFactor > 0){		
			loopDist = Mathf.Sqrt(2.0f * gravity * distanceFactor);
		}
		// (a + b) / gravity == (ascent + loopDist) / gravity;
		float totalTime = 
			upTime + ((loopDist) / gravity); 
        
        Vector3 vel = new Vector3(
        	vPlanarDistance.x * (fPlanarDistance / totalTime),
        	ascent,
			vPlanarDistance.z * (fPlanarDistance / totalTime));

		if (!bAuto)
		{
			vel = Quaternion.AngleAxis(
				elevationAngle,
				Vector3.up) * vel;
		}
        // Debug.Break pauses the editor when the solve gives a zero time or distance, or a NaN
        // velocity.
        if(totalTime==0 || fPlanarDistance==0 || float.IsNaN(vel.x))
        {
        	Debug.Break();
        }
 		// this is here to zero out any forces from collisions in the scene before
        transform.parent.parent = null;
        // The body is made dynamic and its velocity zeroed, so the VelocityChange impulse becomes
        // the exact launch velocity.
        rigidbody.isKinematic = false;
        rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);

		// do the throw, sweet!
		rigidbody.AddForce(vel, ForceMode.VelocityChange);

		ThrowVelocity = vel.magnitude;

		// lob shot timer
		m_fShotTime = 0.0f;

		
		// apply a velocity spin so we get a sweet flight arc
		if (rigidbody != null)
		{
			// A fixed 3 rad/s spin about the ball's right axis.
			rigidbody.angularVelocity = transform.right * 3.0f;
		}
		
		// play throwing sound effect
        if (throwSound != null)
		{
			// normalize from 0.5 to 1.0
			float fThrowVolume = 0.5f + (getPower() * (1.0f - 0.5f));
            AudioSource.PlayClipAtPoint(throwSound, transform.position, fThrowVolume);
		}
		
		m_bThrown = true;

		// Feedback stays empty for automatic throws.
		ThrowIndicatorScript.Instance.Status = feedback;
	}
	
	/// <summary>
	/// Checks only on the frame the button goes down. A raycast hit on the ball's own collider
	/// counts. If that misses, a screen-space fallback applies: before a throw, a box 75 pixels
	/// either side, from 100 below to 200 above the ball's screen point. After a throw, a 40-pixel
	/// circle.
	/// </summary>
	private bool isBallTouched()
	{
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 vMouse = Input.mousePosition;

            Camera cam = Camera.mainCamera;

            RaycastHit hit;
            Ray ray = cam.ScreenPointToRay(vMouse);
            if (Physics.Raycast(ray, out hit, 1000f))
            {
                if (hit.collider.gameObject != null)
                {
                    if (hit.collider.gameObject == gameObject)
                    {
                        return true;
                    }
                }
            }

            Vector3 vToScreen = vMouse - cam.WorldToScreenPoint(gameObject.transform.position);

            if (!m_bThrown)
            {
                if (Mathf.Abs(vToScreen.x) < 75.0f && vToScreen.y < 200f && vToScreen.y >= -100f)
                {
                    return true;
                }
            }
            else
            {
                float d = vToScreen.x * vToScreen.x + vToScreen.y * vToScreen.y;
                float r = 40f;
                if (d < r * r)
                    return true;
            }
        }
		return false;
    } // end isBallTouched

    /// <summary>
    /// Any hit from the HUD camera's ray on the HUD object's layer counts as a practice-area press.
    /// </summary>
    private bool isPracticeAreaTouched()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Game_Script game = (MainGameScript as Game_Script);
			Ray ray = game.m_hud.HudCamera.ScreenPointToRay(Input.mousePosition);

			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000f, 1 << game.m_hud.gameObject.layer))
			{
				return true;
			}
		}
		return false;
	}

	public bool isThrown()
	{
		return m_bThrown;
	}
	
	/// <summary>
	/// Fires once per throw until reset. The horizontal components of the direction to the hoop are
	/// weighted by 1.25 before normalising. If that direction does not point down, the ball is sent
	/// straight down instead. Velocity is replaced by a 7.5 m/s impulse.
	/// </summary>
	private void SlamDunk()
	{	
		if (m_bSlamDunked == false)
		{
			Vector3 dunk = scoreLocation.transform.position - transform.position;
			dunk.x *= 1.25f; dunk.z *= 1.25f;
			dunk.Normalize();
			
			if(dunk.y >= 0.0f)
			{
				dunk = -Vector3.up;
			}
			
			rigidbody.velocity = new Vector3(0,0,0);
			rigidbody.AddForce(dunk * 7.5f, ForceMode.VelocityChange);

			m_bSlamDunked = true;
			if (trailRenderer != null)
				trailRenderer.material = slamDunkTrailMaterial;
		}
	} // end SlamDunk

    public bool isSlamdunk()
    {
        return m_bSlamDunked;
    }
    
    public bool isBouncer()
    {
        return m_bBouncer;
    }
    
    public bool hasCollided()
    {
        return m_bCollision;
    }
	
	public bool hitBackboard()
	{
		return m_bBackboard;
	}
	
	public bool isScored()
	{
		return m_bScored;
	}

	private static float minSwipeDistance;
	
	public static float MinimumSwipeDistance
	{
		get
		{
			return minSwipeDistance;
		}
	}

	/// <summary>
	/// Gets the maximum distance the player must swipe to give the ball
	/// as much power as possible whilst remaining in control.
	/// </summary>
	/// <value>The max swipe distance.</value>
	private static float m_maxSwipeDistance = -1.0f;
	public static float MaxSwipeDistance
	{
		get
		{
			return m_maxSwipeDistance;
		}
	}

	/// <summary>
	/// Half the screen height, measured as Screen.height over Globals.Dpi, capped at 2.25. A
	/// 1920-pixel screen at 320 dpi gives 6, then 3, then the cap. It is read once, when the class
	/// is first used.
	/// </summary>
	static BasketBall_Script()
    {
        m_maxSwipeDistance = -1.0f;

        float physicalHeight = Screen.height / Globals.Dpi;
        m_maxSwipeDistance = physicalHeight * 0.5f;
		if(m_maxSwipeDistance > 2.25f)
		{
			m_maxSwipeDistance = 2.25f;
		}
	}

	/// <summary>
	/// The straight-line screen distance of the swipe, passed through Globals.GetInches so it
	/// compares with MaxSwipeDistance.
	/// </summary>
	public float SwipeDistance
	{
		get
		{
			Vector3 delta = vEnd - vStart;
			return Globals.GetInches(Mathf.Sqrt(
				delta.x * delta.x + delta.y * delta.y));
		}
	}

	/// <summary>
	/// Returns 0 unless the end time is after the start time, which also avoids dividing by zero.
	/// </summary>
	public float SwipeSpeed
	{
		get
		{
			if(m_throwEndTime > m_throwStartTime)
			{
				float speed = SwipeDistance / (m_throwEndTime - m_throwStartTime);
				return speed;
			}

			return 0f;
		}
	}

	/// <summary>
	/// Positive values mean the swipe was faster than needed for the hoop distance.
	/// </summary>
	public float SwipeSpeedError
	{
		get
		{
			return SwipeSpeed - DesiredSwipeSpeed;
		}
	}

	/// <summary>
	/// Positive values mean the swipe was longer than needed for the hoop distance.
	/// </summary>
	public float SwipeDistanceError
	{
		get
		{
			return SwipeDistance - DesiredSwipeDistance;
		}
	}

    /// <summary>
    /// Each state is a single static instance shared by every ball, so any fields on a state object
    /// are shared as well.
    /// </summary>
    public static State<BasketBall_Script> Idle = new state_Idle();
    public static State<BasketBall_Script> AwaitThrow = new state_AwaitThrow();
    public static State<BasketBall_Script> CalculateThrow = new state_CalculateThrow();
    public static State<BasketBall_Script> Throw = new state_Throw();
    public static State<BasketBall_Script> Active = new state_Active();
    public static State<BasketBall_Script> Finished = new state_Finished();
    public static State<BasketBall_Script> Replay = new state_Replay();

    public class state_Idle : State<BasketBall_Script>
    {
        public override void Enter()
        {
            Owner.ResetPosition();
            // Kinematic, so physics leaves the resting ball where reset put it.
            Owner.rigidbody.isKinematic = true;

            Owner.m_bBallTouched = false;
        }
    }

    public class state_AwaitThrow : State<BasketBall_Script>
    {
        public override void Enter()
        {           
            Owner.ResetPosition();
            // Re-arms score detection and zeroes the power bar before the next swipe.
            Owner.clearScore();
			Owner.rigidbody.isKinematic = true;

            Owner.m_bBallTouched = false;
			if(Owner.powerBar != null)
			{
				Owner.powerBar.setPower(0.0f);
			}
        }

        public override void Execute()
        {
            bool touched;
			// The ball is tested first. The practice area is tested only when the ball was not
			// hit, so PracticeThrow is true only for practice-area presses.
			if ((touched = Owner.isBallTouched())
				|| Owner.isPracticeAreaTouched())
            {
				ThrowIndicatorScript.Instance.Status = string.Empty;
				Owner.PracticeThrow = touched ? false : true;
                Owner.vStart = Input.mousePosition;
                Owner.vEnd = Input.mousePosition;
                Owner.m_throwStartTime = Time.realtimeSinceStartup;
                Owner.m_throwEndTime = Time.realtimeSinceStartup;
                Owner.ChangeState(Throw);
            }
        }

        public override void Exit()
        {
        }

        public override bool OnMessage(Message msg)
        {
            // A HitBall message moves straight to Active without any swipe or launch.
            if(msg.m_Hash == Messages.HitBall)
            {
                Owner.ChangeState(Active);
                return true;
            }
            return base.OnMessage(msg);
            
        }
    }
	
    public class state_Throw : State<BasketBall_Script>
    {
        private float m_stoppedTime;
        private float ballDist;

        public override void Enter()
        {

            // Starts sampling: stall detection measures from the press point.
            Owner.vLastPos = Owner.vStart;
            Owner.m_updateSwipe = true;
            Owner.m_startSwipe = true;

            m_stoppedTime = 0.0f;

            // calculate how far away the ball is from the camera so we can map
            // mouse coordinates to world positions
            ballDist = Vector3.Dot(
                Owner.transform.position -
                Owner.mainCamera.transform.position,
                Owner.mainCamera.transform.forward);
        }

        public override void Execute()
        {
            if (Owner.m_updateSwipe)
            {
                if (Input.GetMouseButton(0))
                {
					// While the button is held, vEnd follows the mouse.
					Owner.vEnd = Input.mousePosition;

                    // reset start time if player isn't swiping the correct distance
                    if (Owner.SwipeDistance < MinimumSwipeDistance)
                    {
                        Owner.m_throwStartTime = Time.realtimeSinceStartup;
                        Owner.m_stoppedTime = 0.0f;
                    }
                    else
                    {
						// Moving less than 0.01 × deltaTime since vLastPos counts as stalled.
						// After more than 0.5 s stalled, sampling ends and the stall is taken off
						// the end time. FixedUpdate kept advancing that time during the pause.
						if(Globals.GetInches((Owner.vEnd - Owner.vLastPos).magnitude) < 0.01f * Time.deltaTime)
						{
							Owner.m_stoppedTime += Time.deltaTime;
							if(Owner.m_stoppedTime > 0.5f)
							{
								Owner.m_throwEndTime -= Owner.m_stoppedTime;
								Owner.m_updateSwipe = false;
							}
						}
                        else
                        {
                            Owner.m_stoppedTime = 0.0f;
							Owner.vLastPos = Owner.vEnd;
                        }
				   }
				}
				
				// Sampling also ends on release or once the swipe reaches MaxSwipeDistance.
				if (Input.GetMouseButtonUp(0) || Owner.SwipeDistance >= MaxSwipeDistance)
                {
                    Owner.m_updateSwipe = false;
                }
            }

            if (Owner.m_updateSwipe == false)
            {
                // fling forward and not too hard
                if (Owner.vEnd.y > Owner.vStart.y && Owner.SwipeDistance > MinimumSwipeDistance 
					&& Owner.m_throwEndTime > Owner.m_throwStartTime)	
                {	
					// Swipes slower than 1.5 report too slow and launch nothing; practice swipes
					// are also discarded after measuring.
					if(Owner.SwipeSpeed < 1.5f)
					{
						ThrowIndicatorScript.Instance.Status = "fe_tooslow";
						Owner.ChangeState(AwaitThrow);
					}
					else if(Owner.PracticeThrow)
					{
						Owner.ChangeState(AwaitThrow);
					}
					else
					{
                    	Owner.ChangeState(CalculateThrow);
					}
                }
                else
                {
                    Owner.ChangeState(AwaitThrow);
                }
            }
        }

        public override void Exit()
        {
        }
	}

    public class state_CalculateThrow : State<BasketBall_Script>
    {
        public override void Enter()
		{
			bool bAuto = false;
			// Magic makes the throw automatic: it flies the exact hoop distance with no sideways
			// rotation.
			Owner.CalculatedThrow( (Owner.m_bMagicOn || bAuto) ? true:false );
            Owner.MainGameScript.SendMessage(Messages.BallThrown);
            ChangeState(Active);
        }

        public override void Exit()
        {
            // Recording starts on leaving this state, so History begins right after the launch.
            Owner.History.StartRecording();
        }
    }
	
	public class state_Active : State<BasketBall_Script>
    {

        public override void Enter()
        {
        }

        public override void Execute()
        {
            // Checks for a score every frame while the ball is in flight.
            Owner.checkForScore();
            // The throw ends when the ball is nearly still after more than 1 s of flight, or has
            // dropped below -0.12 in height.
            if (Owner.rigidbody.velocity.magnitude <= 0.01f && Owner.m_fShotTime > 1.0f
				|| Owner.transform.position.y < -0.12f)
            {
                Owner.ChangeState(Finished);
            }
            else
            {
                Owner.m_fShotTime += Time.deltaTime;

                // A press on the ball while scoring is still undecided triggers the slam dunk.
                if(Owner.m_bCheckForScore && Owner.isBallTouched())
                {
                    Owner.SlamDunk();
                }
            }
        }

        public override void Exit()
        {
        }

        public override bool OnMessage(Message msg)
        {
            if (msg.m_Hash == Messages.Reset)
            {
                Owner.ChangeState(Idle);
                return true;
            }
            // Unlike Finished, other messages are not passed to the base handler.
            return false;
        }
    }

    public class state_Replay : State<BasketBall_Script>
    {
        public override void Enter()
        {
            // Replay plays back History's recording and ends playback on exit.
            Owner.History.StartPlayback(false);
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
            Owner.History.EndPlayback();
        }
    }

    public class state_Finished : State<BasketBall_Script>
    {
        public override void Enter()
        {
            // Tells the game once, on entry, that the throw is over.
            if(Owner.MainGameScript != null)
            {
                Owner.MainGameScript.SendMessage(Messages.Finished);
            }
        }

        public override void Execute()
        {
            
        }

        public override void Exit()
        {
        }

        public override bool OnMessage(Message msg)
        {
            if (msg.m_Hash == Messages.Reset)
            {
                Owner.ChangeState(Idle);
                return true;
            }
            return base.OnMessage(msg);
        }
    }

}
