/*
 * Pickup that adds time when the player's car touches it. Entering the trigger calls the system's
 * addTime, spawns the pickItemParts effect at the item and removes the item. With autoDestuct set,
 * it also removes itself after 40 seconds.
 */
using UnityEngine;

public class timeItem : MonoBehaviour {

    public GameObject pickItemParts;
    public bool autoDestuct;

    // Use this for initialization
    void Start () {
	
	}

    float lifeTime;

    // Update is called once per frame
    void Update () {
    if (autoDestuct == true)
            {
            lifeTime += Time.deltaTime;

            if (lifeTime > 40)
            {
                Destroy(gameObject);
            }
            }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "carPlayer")
        {
            GameObject.Find("System").gameObject.GetComponent<miniGamesSystem>().addTime();
            Instantiate(pickItemParts, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }
}
