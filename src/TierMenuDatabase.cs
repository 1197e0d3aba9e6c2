/*
 * Holds an inspector-edited list of tier menu entries, each one a texture and a title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TierMenuDatabase : MonoBehaviour
{
	[Serializable]
    public class TierMenuInfo
    {
		public Texture texture;
		public string title;
    }
	
	public List<TierMenuInfo> tiers;
}
