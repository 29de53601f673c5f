/*
 * Singleton holding a shared list of tree objects for other scripts.
 */
using System.Collections.Generic;
using GALMEZA.Patterns;
using UnityEngine;

public class TreeManager : Singleton<TreeManager>
{
	public List<GameObject> trees;
}
