/*
 * Spawns the player prefab at this object's position and rotation on start, through the Zenject
 * container when one was injected, otherwise with plain Instantiate. In multiplayer it then
 * connects to the network.
 */
using UnityEngine;
using Zenject;

public class PlayerSpawn : MonoBehaviour
{
	[SerializeField] GameObject menPrefab;
	bool isMen;
	[Inject] DiContainer _container;
	// Use this for initialization
	[ContextMenu("SpawnPlayer")]
	void Start ()
	{
		GameObject go = null;
		if (_container == null)
			go = Instantiate(menPrefab, this.transform.position, this.transform.rotation) as GameObject;
		else
		{
			go = _container.InstantiatePrefab(menPrefab);
			go.transform.position = this.transform.position;
			go.transform.rotation = this.transform.rotation; 
		}
		if (MySingleton.isMultiplayerEnabled)
		{
			NetworkController _networkController = NetworkController.Instance;
			_networkController.Connect();
			// Authorization only runs if connecting left a TcpServer in place.
			if (_networkController.TcpServer != null)
				_networkController.Authorization();
		}
	}
}
