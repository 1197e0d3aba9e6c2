/*
 * Marks a scene object with a public integer number and no behaviour.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class FlybyPointScript : MonoBehaviour
{
    public int number;
}
