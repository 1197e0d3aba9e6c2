/*
 * Displays the player's money and animates it toward each new total. A Persistence.OnChanged
 * subscription sets the target, and Update moves the shown value a fraction of the remaining gap
 * each frame until its rounded value matches.
 */
using UnityEngine;

public class TotalMoney : MonoBehaviour 
{
    public float speed = 10.0f;

    private float current;
    private int targetMoney;
    private TextMesh moneyTextMesh;
    private bool running = false;
    

    void Start() 
    {
        current = Persistence.GetMoney();
        targetMoney = Persistence.GetMoney();
        moneyTextMesh = GetComponent<TextMesh>();
        moneyTextMesh.text = targetMoney.ToString();

        Persistence.OnChanged += new Persistence.ChangeHandler(PersistenceChanged);
    }

    void OnDestroy()
    {
        // A new delegate for the same method and instance removes the one added in Start, because
        // delegates compare by target and method.
        Persistence.OnChanged -= new Persistence.ChangeHandler(PersistenceChanged);
    }

    void PersistenceChanged()
    {
        running = true;
        targetMoney = Persistence.GetMoney();
    }

    void Update()
    {
        if (running)
        {
            float needed = targetMoney - current;
            // With speed 10 at 60 frames per second, about a sixth of the gap closes per frame:
            // going from 100 to 200 shows 117 first.
            current += needed * Time.deltaTime * speed;
            int intCurrent = Mathf.RoundToInt(current);
            moneyTextMesh.text = intCurrent.ToString();

            if (intCurrent == targetMoney)
            {
                running = false;
            }
        }
    }
}
