 using UnityEngine;

/// <summary>
/// Game wheel.
/// Adds a torque force to the wheel sprite's rigid body.
/// The magnitude of the torque is randomized between a min max range.
/// A tick sound is played when the wheel pointer enters a new sector. 
/// </summary>
public class GameWheel : MonoBehaviour 
{
	public GameData gameData;
	public Rigidbody2D rb2D;

	public float torqueMin;
	public float torqueMax;
	public float torqueMultiplier;

	[Header("Wheel Pointer")]
	public Transform wheelPointerlTransform;
	public float wheelPointerAngle;

	[Header("Tick Sound")]
	public AudioSource tickSfx;

	[Header("Wheel Data")]
	public WheelScoreMapping wheelScoreMapping;

	private bool isLocked;
	private bool prevLockState;

	private float currentAngularVelocity;
	private float prevAngularVelocity;

	private int currentSector;
	private int previousSector;

	private float sectorAngle;

	void Start()
	{
		isLocked = false;

		currentAngularVelocity = 0f;
		prevAngularVelocity = 0f;

		// One sector per score entry, for example 8 entries give 45 degrees each. An empty set
		// would divide by zero.
		sectorAngle = 360f/wheelScoreMapping.getDataCount();
	}

    /// <summary>
    /// Spin wheel
    /// </summary>
	void OnMouseDown()
	{
		if(!isLocked)
		{
			// Random.Range with floats includes both ends. For example, a range of 2 to 4 with a
			// multiplier of 100 gives an impulse between 200 and 400.
			float torqueValue = torqueMultiplier * Random.Range(torqueMin, torqueMax);
			rb2D.AddTorque(torqueValue, ForceMode2D.Impulse);

			// Mask the Guess Button if visible
			gameData.HideGuessButton();

			// Lock wheel once it has been spun
			isLocked = true;
		}
	}

    /// <summary>
    /// Check the current sector of the wheel pointer based on its euler angles.   
    /// Play tick sound whenever the pointer touches a new sector.
    /// When the wheel has stopped revolving, select inner score based on sector and update data. 
    /// </summary>
	void FixedUpdate()
	{
		// Update angular velocities
		currentAngularVelocity = rb2D.angularVelocity;

		// Update current sector
		currentSector = (int)(transform.eulerAngles.z/sectorAngle);

		// A tick sounds on every sector change, including the first physics step after start,
		// because previousSector begins at 0.
		if(currentSector != previousSector)
		{
			// Player tick sound
			tickSfx.Play();

			// Swing pointer a bit
			wheelPointerlTransform.Rotate(Vector3.forward * wheelPointerAngle);
		}

        // When wheel has stopped spinning, send appropriate wheel score data to GameData
        if(isLocked && currentAngularVelocity == 0 && prevAngularVelocity != 0)
		{
			// The score is sent only on the single step where velocity first falls to exactly 0
			// while the wheel is locked. The index relies on eulerAngles.z being below 360, so it
			// stays within the entries.
			gameData.UpdateValues(wheelScoreMapping.wheelScoreDataSet[currentSector]);
		}

		// Update previous angular velocity
		prevAngularVelocity = currentAngularVelocity;

        // Update previous sector
        previousSector = currentSector;
	}

    /// <summary>
    /// Lock wheel into not spinnable state
    /// </summary>
	public void LockWheel()
	{
		isLocked = true;
	}

    /// <summary>
    /// Unlock wheel to be spinnable again
    /// </summary>
	public void UnlockWheel()
	{
		isLocked = false;
	}

	public bool GetLockState()
	{
		return isLocked;
	}

	public void SetTemporaryLock()
	{
		// The state is saved before forcing the lock so that ReleaseTemporaryLock can return to
		// it.
		prevLockState = isLocked;
		isLocked = true;
	}

	public void ReleaseTemporaryLock()
	{
		isLocked = prevLockState;
	}
}
