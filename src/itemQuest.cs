/*
 * Trigger pickup: when an object named "carPlayer" enters, it restores that car's life, spawns
 * pickItemParts here and destroys itself.
 */
using UnityEngine;

public class itemQuest : MonoBehaviour {
	public GameObject pickItemParts;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other)
	{

		if (other.name == "carPlayer") {

			other.gameObject.GetComponent<PlayerCar>().restoreLife();
			Instantiate(pickItemParts,transform.position,transform.rotation);
			Destroy(this.gameObject);
		}

	}

}
