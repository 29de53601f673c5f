/*
 * Additively loads the scene named in the inspector once, when this component starts.
 */
using UnityEngine;

public class LoadAdditiveAtStart : MonoBehaviour
{
	[SerializeField] private string Name;

	private void Start()
	{
		Application.LoadLevelAdditive(Name);
	}
}
