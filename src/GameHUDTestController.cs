/*
 * Holds a reference to a game HUD; its AddScore method has an empty body.
 */
using UnityEngine;

public class GameHUDTestController : MonoBehaviour {
	public GameHUDController gameHUD;


	void AddScore() {
	}
}
