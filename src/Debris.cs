/*
 * Debris piece that stays fully visible for two seconds, fades its material alpha to zero over a
 * quarter second, then destroys itself.
 */
using UnityEngine;

public class Debris : MonoBehaviour
{
    float timeToFade = 2.0f;
    float timeToDie = 0.25f;
    float dieTimer;

	void Start()
	{
        dieTimer = timeToDie;
	}
	
	void Update()
	{
        if (timeToFade > 0)
        {
            timeToFade -= Time.deltaTime;
            return;
        }

        if (dieTimer > 0)
        {
            dieTimer -= Time.deltaTime;
            // Linear fade: halfway through, with 0.125 s left, alpha is 0.5.
            float scale = dieTimer / timeToDie;
            Color c = gameObject.renderer.material.color;
            c.a = scale;
            gameObject.renderer.material.color = c;
        }
        else
        {
            Destroy(gameObject);
        }
	}
}
