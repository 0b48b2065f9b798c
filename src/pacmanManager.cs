using UnityEngine;

/// <summary>
/// Reports collected pickups as 165 minus the children still under the first child.
/// </summary>
public class pacmanManager : MonoBehaviour {

	public GameObject sys;
	Transform container;

	// Use this for initialization
	void Start () {
		container = transform.GetChild (0).transform;
	}

	// Update is called once per frame
	void Update () {
		// Pushed every frame, so the score follows pickups as they are removed.
		sys.GetComponent <miniGamesSystem> ().setPacmanScore(165 - container.childCount);
	}
}
