/*
 * Fan that spins its wings and gear toward a blow or idle speed, ties sound pitch and volume to
 * the wing speed, and scrolls and shows a wind sheet while blowing. While a shot is in progress,
 * it also pushes objects in front of it. OnAction only toggles blow, and Update eases toward the
 * new state rather than switching at once.
 */
using UnityEngine;

public class Blower : MonoBehaviour
{
    private AudioSource audioSource;
    
    public GameObject windSheet;
	public RotateScript wings;
    public RotateScript gear;

    private float maxDistance = 10.0f;
    public float visualBlowSpeed = 720f;
    public float visualIdleSpeed = 100f;

    public bool blow = true;
    public float blowPower = 2.0f;
    public float windScroll = 1.0f;

    void Start() {
        audioSource = this.audio;
    }

    void Update() {
        float targetSpeed = visualIdleSpeed;

        if (blow) {
            // Handle audio
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }

            // Wing speed as a fraction of blow speed: at 360 of 720 deg/s, idx is 0.5, giving
            // pitch 0.25 and volume 1.
            float idx = wings.yDegreesPerSecond / visualBlowSpeed;

            audioSource.pitch = idx * 0.5f;
            audioSource.volume = Mathf.Min(1.0f, idx * 2.0f);

            targetSpeed = visualBlowSpeed;
            windSheet.renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2((Time.timeSinceLevelLoad * -windScroll), 0));
            if (!windSheet.active)
                windSheet.SetActiveRecursively(true);
        } else {
            if (audioSource.isPlaying)
            {
                float idx = wings.yDegreesPerSecond / visualBlowSpeed;
                audioSource.pitch = idx * 0.5f;
                audioSource.volume = Mathf.Min(1.0f, idx * 2.0f);
                // The sound stops once the wings come within a tenth of blow speed of their idle speed.
                if (idx - visualIdleSpeed / visualBlowSpeed < 0.1f)
                {
                    audioSource.Stop();
                }
            }

            if (windSheet.active)
                windSheet.SetActiveRecursively(false);
        }

        // Each frame closes twice deltaTime of the gap, an exponential approach. The gear gets the
        // opposite change, so it turns against the wings.
        float speedDiff = targetSpeed - wings.yDegreesPerSecond;
		
		wings.yDegreesPerSecond +=  speedDiff * Time.deltaTime * 2;
        gear.zDegreesPerSecond -= speedDiff * Time.deltaTime * 2;
    }

    void OnTriggerStay(Collider other) {
        if (!GameScript.Instance.ShotIsInProgress)
            return;
        if (!blow) return;

        Vector3 relPos = other.transform.position - transform.position;
        Vector3 blowDir = transform.rotation * new Vector3(1, 0, 0);
        // Distance along the fan's local x axis; objects behind it (dist of 0 or less) or beyond
        // maxDistance get no push.
        float dist = Vector3.Dot(relPos, blowDir);
        if (dist > 0 && dist <= maxDistance) {
            // Linear falloff: at dist 5 of 10, scale is 0.5. The push follows the line from fan to
            // object, not the fan's axis.
            float scale = 1 - (dist / maxDistance);
            other.rigidbody.AddForce(relPos.normalized * scale * blowPower * Time.fixedDeltaTime, ForceMode.Impulse);
        }
    }

    private void OnAction(ActionType type) {
        blow = !blow;
    }
}
