/*
 * Drives one flock animal that hops around on its own. Each Update checks the distance to the car,
 * flees or damages the car when close, and moves the animal forward while a timed action runs.
 * When the action timer runs out, selectAction picks the next action from obstacles, distance to
 * the car and chance. The action methods share the state and actionTime fields: state 0 stands
 * still, 1 walks, 2 runs, and actionTime counts down the seconds left. setShepherdCar must be
 * called before the first Update, which reads the car's position.
 */
using UnityEngine;

public class sheep : MonoBehaviour {

    /// <summary>
    /// Movement mode read by Update: 0 stands, 1 walks forward at speed, and above 1 adds half the
    /// speed again.
    /// </summary>
    int state;
    float actionTime;
    float speed = 4.5f;
    float jumpForce = 140f;
    float normalTime = 0.4f;
 
    Transform car;
    float dist = 100f;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        dist = Vector3.Distance(car.position, transform.position);

        // Within 6 units the animal flees only once its current action is almost over (under 0.1 s
        // left), so it does not restart the flight every frame. Within 2.2 units it also calls
        // hitLife(2.2f) on the car's PlayerCar.
        if (dist<6 && actionTime<0.1f)
        {
            if (dist<2.2f)
            {
                car.gameObject.GetComponent<PlayerCar>().hitLife(2.2f);
            }
            runAway();
        }

            if (actionTime > 0)
        {
            actionTime -= Time.deltaTime;
            if (state>0)
            {
                // With speed 4.5 a walking animal covers 4.5 units per second and a running one
                // 4.5 + 2.25 = 6.75.
                transform.position += transform.forward * speed * Time.deltaTime;
                if (state>1)
                {
                    transform.position += transform.forward * speed * 0.5f * Time.deltaTime;
                }
            }
        }
        else
        {
            selectAction();
        }
	}

    void selectAction()
    {
        RaycastHit hit;

        // The ray hits every layer except those set in the value 4.
        LayerMask layerMask = 4;
        layerMask = ~layerMask;

        if (Physics.Raycast(transform.position, transform.forward, out hit, 3f, layerMask))
        {
            // An obstacle within 3 units ahead sends the animal toward a point 5 units off the hit
            // surface along its normal, scattered by up to 3 units in x and z.
            moveTo(transform.position + hit.normal * 5f + new Vector3(Random.Range(-3f,3f), 0f, Random.Range(-3f,3f)));
        }
        else
        {
        // Integer Random.Range(0, 100) returns 0 to 99, so values above 66 give a 33% chance of a
        // hop in place.
        if (Random.Range(0, 100) > 66)
        {
            GetComponent<Rigidbody>().AddForce(Vector3.up * jumpForce);
            state = 0;
            actionTime = normalTime;
        }
        else
        {
            // Nearer than 10 it runs and from 10 to 19 it walks away. From 19 to 39 it walks away
            // 24% of the time, otherwise wanders a third of the time and waits the rest. Beyond 39
            // it wanders 14% of the time and waits otherwise.
            if (dist < 19)
            {
                if (dist < 10)
                {
                    runAway();
                }
                else
                {
                    walkAway();
                }
            }
            else if (dist < 39)
            {
                if (Random.Range(0, 100) > 75)
                {
                    walkAway();
                }
                else
                {
                    if (Random.Range(0, 100) > 66)
                    {
                        moveArround();
                    }
                    else
                    {
                        waiting();
                    }
                }
            }
            else
            {
                if (Random.Range(0, 100) > 85)
                {
                    moveArround();
                }
                else
                {
                    waiting();
                }
            }
        }
        }
    }

    public void setShepherdCar(Transform shp)
    {
        car = shp;
    }

    /// <summary>
    /// Facing is computed at the animal's own height so it does not tilt, then turned 180 degrees
    /// to point away from the car. Every moving action also starts with an upward hop force.
    /// </summary>
    void walkAway()
    {
        GetComponent<Rigidbody>().AddForce(Vector3.up * jumpForce);
        transform.LookAt(new Vector3(car.position.x, transform.position.y, car.position.z));
        transform.Rotate(0, 180, 0);
        state = 1;
        actionTime = normalTime;
    }

    void runAway()
    {
        GetComponent<Rigidbody>().AddForce(Vector3.up * jumpForce);
        transform.LookAt(new Vector3(car.position.x, transform.position.y, car.position.z));
        transform.Rotate(0, 180, 0);
        state = 2;
        actionTime = normalTime;
    }

    /// <summary>
    /// Also called by the flock. It takes effect only when the animal is waiting with under 2 s
    /// left, or when any action has under 0.1 s left; otherwise the order is dropped. A wait with 3
    /// s left ignores it, while the same wait at 1.5 s becomes a 0.4 s walk toward pos.
    /// </summary>
    public void moveTo(Vector3 pos)
    {
        if ((state==0 && actionTime<2f) || actionTime<0.1f)
        {
            GetComponent<Rigidbody>().AddForce(Vector3.up * jumpForce);
            transform.LookAt(new Vector3(pos.x, transform.position.y, pos.z));
            state = 1;
            actionTime = normalTime;
        }
    }

    void moveArround()
    {
        GetComponent<Rigidbody>().AddForce(Vector3.up * jumpForce);
        transform.Rotate(0, Random.Range(0, 360), 0);
        state = 1;
        actionTime = normalTime;
    }

    /// <summary>
    /// Stands still for a random 0.5 to 4 s. moveTo can cut the wait short once under 2 s remain.
    /// </summary>
    void waiting()
    {
        state = 0;
        actionTime = Random.Range(0.5f, 4f);
    }

}
