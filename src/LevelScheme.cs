/*
 * Tags a scene object with a scheme number that LevelSetup matches.
 */
using UnityEngine;

public class LevelScheme : MonoBehaviour
{
	public int levelScheme;
}
