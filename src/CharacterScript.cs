/*
 * Idle animation for a bird-like character. On a random timer in FixedUpdate it picks one of four
 * poses: a turn to a nearby random point, a double blink, a tweet, or a turn toward the main
 * camera with a random lean. Every fixed step then advances the chosen behaviour and the blink
 * timers. A head turn moves from the previous interest point to the new one by a spring value, and
 * LookAt queues a point that forces the next pose to turn to it.
 */
using UnityEngine;

public class CharacterScript : MonoBehaviour
{
    private Vector3 currentLookat = new Vector3(0, 0, 0);

    private enum Behavior
    {
        None,
        TurnToInterest,
        Tweet,
    };

    public Transform head;
    public Transform eyelids;
    public Transform beak;

    public float headDamping = 0.2f;
    public float headStiffness = 10f;
    public float randomLookatHeight = 0.3f;

    public float tweetBob = 0.1f;
    public float tweetTime = 0.2f;            // time to keep beak open

    public float blinkDelayWhenTurning = 0.5f;
    public float blinkTime = 0.1f;            // how long to close eyes for blinking
    public float blinkInterval = 0.2f;            // interval between consecutive blinks (2 bl.)

    public float turnHeadBob = 2f;
    public float headTurnSpeed = 0.3f;
    public float minTime = 0.5f;			// min & max time between actions
    public float maxTime = 2f;

    public float headLean = 45f;						// lean amount when looking at camera

    public float maxHeadTurn = 45f;						// in degrees

    public bool changePoseAutomatically = true;		// set to prevent automatic pose selection

    public bool random = true;							// if false, use next action from RandomValue + 1

    public Vector3 interestPoint = new Vector3(0, 0, 0);					// position that bird will turn towards

    /// <summary>
    /// Chooses which per-step update runs: head turning, beak timing, or nothing.
    /// </summary>
    private Behavior state;

    /// <summary>
    /// Where the current head turn started; spring.Value blends from here to interestPoint.
    /// </summary>
    private Vector3 prevPOI;

    private Spring spring = new Spring();

    private float timeLeftToNextPose = 0;

    /// <summary>
    /// The pose picked last. Sequential mode steps from it, and preventSamePoseTwice compares
    /// against it.
    /// </summary>
    private int lastRandomValue = -1;

    private Vector3 originalHeadPos;
    private Quaternion originalHeadRotation;

    private float lean = 0f;

    // blinking
    private bool blinkWait = false;
    private float blinkTimer;
    private int blinksLeft;

    private float tweetTimer;

    public bool preventSamePoseTwice = false;

    bool usePendingLookat = false;
    public Vector3 pendingLookat;

    void Awake()
    {
        originalHeadPos = head.localPosition;
        originalHeadRotation = head.localRotation;
    }

    void Start()
    {
        // The first look target is one unit along +X from the head.
        interestPoint = head.position + new Vector3(1f, 0, 0f);
        currentLookat = interestPoint;
    }

    public void ResetHead()
    {
        head.localPosition = originalHeadPos;
        head.localRotation = originalHeadRotation;
        state = Behavior.None;
        // Puts off the next automatic pose for maxTime and blinks once at once.
        timeLeftToNextPose = maxTime;
        Blink(1);
    }

    void LookAt(Vector3 point)
    {
        // Held until the next ChangePose, which then forces a turn to this point.
        pendingLookat = point;
        usePendingLookat = true;
    }

    void FixedUpdate()
    {
		if (changePoseAutomatically)
		{
			if (timeLeftToNextPose <= 0)
			{
				// The next pose comes after a uniform random time in [minTime, maxTime].
				timeLeftToNextPose = (Random.value * (maxTime - minTime)) + minTime;
				ChangePose();
			}
			else
			{
				timeLeftToNextPose -= Time.fixedDeltaTime;
			}
		}
        switch (state)
        {
            case Behavior.TurnToInterest:
                LookToInterestPoint();
                break;
            case Behavior.Tweet:
                UpdateTweet();
                break;
        }

        UpdateBlink();
    }

    void LookToInterestPoint()
    {
        spring.Update(Time.fixedDeltaTime);

        // At spring.Value 0 the look target is the old point, and at 1 it is the new interest
        // point.
        currentLookat = prevPOI + ((interestPoint - prevPOI) * spring.Value);
        Vector3 v = currentLookat - head.position;
        Quaternion rot = Quaternion.LookRotation(v, Vector3.up);
        // The look rotation is followed by -90 degrees about X and then the lean about Y.
        Quaternion offset = Quaternion.Euler(-90, 0, 0);

        Quaternion leanAngle = Quaternion.Euler(0, lean, 0);
        rot = rot * offset * leanAngle;
        head.rotation = rot;

        // The head is drawn back by turnHeadBob at the start of a turn and returns as spring.Value
        // reaches 1.
        Vector3 nudge = new Vector3(0, 0, (1f - spring.Value) * -turnHeadBob);
        head.localPosition = originalHeadPos + nudge;
    }

    void UpdateBlink()
    {
        if (!blinkWait)
        {
            if (blinkTimer <= 0)
            {	// Blink eyes and start blinkWait timer 
                // Eyelids go back to rest, then wait blinkInterval before any blink still pending.
                eyelids.localRotation = Quaternion.identity;
                blinkWait = true;
                blinkTimer = blinkInterval;
            }
        }
        else
        {
            if (blinkTimer <= 0)
            {
                blinkWait = false;	// Stop waitTimer from ticking.
                if (blinksLeft > 0)
                {
                    // Blink(2) therefore runs as: blink, rest blinkTime, wait blinkInterval, blink
                    // again.
                    Blink(blinksLeft);
                }

            }
        }
        blinkTimer -= Time.fixedDeltaTime;
    }

    void Blink(int num)
    {
        Blink(num, 0f);
    }

    void Blink(int num, float delay)
    {
        // With a delay, the eyes stay at rest for that long and the full count is kept for later.
        // Without one, the first blink happens now and one is used up.
        blinkWait = !(delay <= 0);
        blinkTimer = blinkWait ? delay : blinkTime;

        if (!blinkWait)
        {
            eyelids.localRotation = Quaternion.Euler(180f, 0f, 0f);
            blinksLeft = num - 1;
        }
        else
        {
            blinksLeft = num;
        }
    }

    void UpdateTweet()
    {
        if (tweetTimer <= 0)
        {
            // After tweetTime the beak and head are reset, and this repeats each step until the
            // state changes.
            beak.localRotation = Quaternion.identity;
            head.localPosition = originalHeadPos;
        }
        else
        {
            tweetTimer -= Time.fixedDeltaTime;
        }
    }

    void Tweet()
    {
        beak.localRotation = Quaternion.Euler(50f, 0, 0);
        head.localPosition = originalHeadPos + new Vector3(0, 0, tweetBob);
        tweetTimer = tweetTime;
        audio.Play();
    }

    void FindInterestPoint(bool camera)
    {
        prevPOI = interestPoint;
        spring.stiffness = headStiffness;
        spring.damping = headDamping;
        spring.Reset(0f, 1f);

        if (camera)
        {
            interestPoint = Camera.main.transform.position;
            // The camera direction is cut to a point one unit from the head.
            interestPoint = head.position + (interestPoint - head.position).normalized;
            // Rounding value*4 gives 0 or 4 about one time in eight each, which lean one way or
            // the other; otherwise the lean is 0.
            switch (Mathf.RoundToInt(Random.value * 4))
            {
                case 0:
                    lean = headLean;
                    break;
                case 1:
                case 2:
                case 3:
                    lean = 0f;
                    break;
                case 4:
                    lean = -headLean;
                    break;
                default:
                    break;
            }

        }
        else
        {
            if (!usePendingLookat)
            {
                Vector3 dir = interestPoint - head.position;

                dir.Normalize();
                // Turns the current look direction by a random yaw of up to maxHeadTurn, then sets
                // its height to randomLookatHeight.
                dir = Quaternion.Euler(0, Random.value * maxHeadTurn, 0) * dir;
                dir.y = randomLookatHeight;

                interestPoint = head.position + dir;
            }
            else
            {
                interestPoint = pendingLookat;
                usePendingLookat = false;
            }

            lean = 0f;
        }
    }

    void ChangePose()
    {
        int random;
        if (this.random)
        {
            do
            {
                // Rounding value*3 makes 0 and 3 about half as likely as 1 and 2. With
                // preventSamePoseTwice set, it redraws until the pick differs from the last.
                random = Mathf.RoundToInt(Random.value * 3);
            } while (random == lastRandomValue && preventSamePoseTwice);
        }
        else
        {
            // Sequential mode cycles through 0, 1, 2, 3.
            random = (lastRandomValue + 1) % 4;
        }

        if (usePendingLookat)
        {
            // A queued LookAt overrides the pick, so the next pose always turns to it.
            random = 0;
        }

        ChangePose(random);
    }

    void ChangePose(int r)
    {
        switch (r)
        {
            case 0:
                FindInterestPoint(false);
                Blink(1, blinkDelayWhenTurning);
                state = Behavior.TurnToInterest;
                break;
            case 1:
                state = Behavior.None;
                Blink(2);
                break;
            case 2:
                state = Behavior.Tweet;
                Tweet();
                break;
            // Covers pose 3, a turn toward the camera.
            default:
                FindInterestPoint(true);
                Blink(1, blinkDelayWhenTurning);
                state = Behavior.TurnToInterest;
                break;
        }

        // Records the pose actually run, including a forced 0.
        lastRandomValue = r;
    }
}
