/*
 * Holds a public list of GameObjects, presumably grouped under one tag.
 */
using System.Collections.Generic;
using UnityEngine;

public class TagKeeper
{
	public List<GameObject> objectsWithTag = new List<GameObject>();
}
