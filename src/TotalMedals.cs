/*
 * Shows the player's total unlocked feather count once, when the scene starts.
 */
using UnityEngine;

public class TotalMedals : MonoBehaviour 
{
    public TextMesh medals;

    void Start() 
    {
        medals.text = Persistence.GetTotalUnlockedFeathers().ToString();
    }
}
