/*
 * Moves its object forward at 23 units per second. It destroys the object once it is more than 300
 * units from the object named carPlayer, or more than 200 units behind it along z.
 */
using UnityEngine;

public class train_Move : MonoBehaviour {

    Transform player;

    float speed = 23;


    float dist = 100;
	// Use this for initialization
	void Start () {
        player = GameObject.Find("carPlayer").transform;
    }
	
	// Update is called once per frame
	void Update () {
        dist = Vector3.Distance(transform.position, player.position);
        if (dist>300 || transform.position.z<player.position.z-200)
        {
            Destroy(gameObject);
        }
        transform.position += transform.forward * speed * Time.deltaTime;
    }
}
