/*
 * Trail power-up: when the player car or "AI (1)" to "AI (3)" enters its trigger, it adds trail
 * pieces for that car through tronTrails on its grandparent, spawns pickItemParts and removes
 * itself.
 */
using UnityEngine;

public class tronItem : MonoBehaviour {

    public GameObject pickItemParts;

	void Start ()
    {
		
	}

    void OnTriggerEnter(Collider other)
    {
        // Car numbers 0 to 3 index tronTrails.cars, so that array must list the player first, then
        // AI (1) to AI (3) in order. Other names, including AI (4) and AI (5), are ignored.
        switch (other.name)
        {
            case "carPlayer":
                transform.parent.parent.GetComponent<tronTrails>().addTrailtoCar(0);
                Instantiate(pickItemParts, transform.position, transform.rotation);
                Destroy(this.gameObject);
                break;
            case "AI (1)":
                transform.parent.parent.GetComponent<tronTrails>().addTrailtoCar(1);
                Instantiate(pickItemParts, transform.position, transform.rotation);
                Destroy(this.gameObject);
                break;
            case "AI (2)":
                transform.parent.parent.GetComponent<tronTrails>().addTrailtoCar(2);
                Instantiate(pickItemParts, transform.position, transform.rotation);
                Destroy(this.gameObject);
                break;
            case "AI (3)":
                transform.parent.parent.GetComponent<tronTrails>().addTrailtoCar(3);
                Instantiate(pickItemParts, transform.position, transform.rotation);
                Destroy(this.gameObject);
                break;
        }

    }

}
