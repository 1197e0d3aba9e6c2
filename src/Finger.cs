/*
 * Pairs an integer id with an untyped ArrayList of colliders.
 */
using UnityEngine;
using System.Collections;

public class Finger {
	public int id;
	public ArrayList colliders = new ArrayList();
}
