using UnityEngine;

public class UIEggCharacter : MonoBehaviour
{
	public GameObject modelPrefab;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
