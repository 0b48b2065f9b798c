/*
 * Short-lived spinning shield that, every frame, pushes away each car whose center is between 1.2
 * and 3 units from it, spawning sparks toward that car. It removes itself after 9 seconds. The car
 * list comes from raceState on the object named "System" in Start, which Unity runs before the
 * first Update.
 */
using UnityEngine;

public class triggerShield : MonoBehaviour {

    Transform[] cars;
    float lifeTime = 9.0f;
    public GameObject sparcks;

    void Start () {

        cars = GameObject.Find("System").GetComponent<raceState>().getCars();

    }
	
    // Update is called once per frame
    void Update ()
    {

        // Deleting
        lifeTime -= Time.deltaTime;
        // Destroy takes effect at the end of the frame, so the bump check below still runs this
        // frame.
        if (lifeTime < 0.0f)
        {
            Destroy(this.gameObject);
        }

        // Rotation
        transform.Rotate(Random.Range(0, 90), Random.Range(0, 90), Random.Range(0, 90));

        // Bollencke Detect
        for (int i = 0; i < cars.Length; i++)
        {

            float distToCar = Vector3.Distance(transform.position, cars[i].transform.position);

            // Cars nearer than 1.2 units are not bumped.
            if (distToCar > 1.2f && distToCar < 3.0f)
            {

                // Calcule rebote
                Vector3 rebote = cars[i].transform.position - transform.position;
                // Unit vector from the shield toward the car, e.g. a car 2 units along +x gives
                // (1, 0, 0).
                rebote.Normalize();

                // send info to car for rebote
                if (cars[i].name == "carPlayer")
                {
                    cars[i].gameObject.GetComponent<PlayerCar>().shieldBumped(rebote);
                }
                else
                {
                    cars[i].gameObject.GetComponent<IA_Car>().shieldBumped(rebote);
                }

                // Sparks appear one unit from the shield center toward the car.
                Instantiate(sparcks, transform.position + rebote, transform.rotation);

            }

        }

    }

    
}
