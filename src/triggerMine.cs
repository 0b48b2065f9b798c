/*
 * Mine that snaps to the ground below it and arms 0.8 seconds after spawning. When the player's
 * car or an AI car named AI (1) to AI (5) then enters, it calls Mine on that car, spawns the
 * explosion and destroys itself. Start performs the ground snap, Update arms it, and
 * OnTriggerEnter does the rest.
 */
using UnityEngine;

public class triggerMine : MonoBehaviour {

    public GameObject explosion;

    // Use this for initialization
    void Start () {
        // Ground mask covering every layer except those in the value 4 and layers 10 and 11.
        LayerMask layerMask = 4;
        layerMask = layerMask | 1 << 10;
        layerMask = layerMask | 1 << 11;
        layerMask = ~layerMask;

        RaycastHit hit;

        // Sphere cast of radius 0.1 up to 100 units down; with no hit, the mine stays at its spawn
        // point.
        if (Physics.SphereCast(transform.position, 0.1f, -Vector3.up, out hit, 100, layerMask))
        {
            transform.position = hit.point;
            transform.LookAt(hit.point + hit.normal);
        }

    }

    float lifeTime;
    bool triggerActive;

	// Update is called once per frame
	void Update () {
        lifeTime += Time.deltaTime;
        if (lifeTime>0.8f)
        {
            triggerActive = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Entries before arming are ignored. Because this reacts only on entry, a car already
        // inside when the mine arms sets it off only after leaving and coming back.
        if (triggerActive)
        {
        switch (other.name)
        {
            // The player uses PlayerCar.Mine and the AI names use IA_Car.Mine; other names do
            // nothing. Destroying itself makes the mine single use.
            case "carPlayer":
                other.gameObject.GetComponent<PlayerCar>().Mine();
                Instantiate(explosion, transform.position, transform.rotation);
                Destroy(gameObject);
                break;
                case "AI (1)":
                other.gameObject.GetComponent<IA_Car>().Mine();
                Instantiate(explosion, transform.position, transform.rotation);
                Destroy(gameObject);
                break;
                case "AI (2)":
                other.gameObject.GetComponent<IA_Car>().Mine();
                Instantiate(explosion, transform.position, transform.rotation);
                Destroy(gameObject);
                break;
                case "AI (3)":
                other.gameObject.GetComponent<IA_Car>().Mine();
                Instantiate(explosion, transform.position, transform.rotation);
                Destroy(gameObject);
                break;
                case "AI (4)":
                other.gameObject.GetComponent<IA_Car>().Mine();
                Instantiate(explosion, transform.position, transform.rotation);
                Destroy(gameObject);
                break;
                case "AI (5)":
                other.gameObject.GetComponent<IA_Car>().Mine();
                Instantiate(explosion, transform.position, transform.rotation);
                Destroy(gameObject);
                break;
        }
        }
    }
}
