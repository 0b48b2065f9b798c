/*
 * Hazard that settles on the ground below it and, after a 0.8 second delay, calls Glue on any
 * listed car staying inside its trigger. Start sphere-casts down to snap it to the surface, Update
 * arms it, and OnTriggerStay applies the effect on every physics step while a car overlaps.
 */
using UnityEngine;

public class triggerGlue : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // The mask leaves out the layers in the value 4 plus layers 10 and 11, and hits all
        // others.
        LayerMask layerMask = 4;
        layerMask = layerMask | 1 << 10;
        layerMask = layerMask | 1 << 11;
        layerMask = ~layerMask;

        RaycastHit hit;

        // Sphere cast of radius 0.1 up to 100 units down. On a hit the object moves to the point
        // and faces along the surface normal; otherwise it stays where it spawned.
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

    void OnTriggerStay(Collider other)
    {
        if (triggerActive)
        {
            // Only these names react: the player gets PlayerCar.Glue and the five AI names get
            // IA_Car.Glue. Other colliders are ignored.
            switch (other.name)
            {
                case "carPlayer":
                    other.gameObject.GetComponent<PlayerCar>().Glue();
                    break;
                case "AI (1)":
                    other.gameObject.GetComponent<IA_Car>().Glue();
                    break;
                case "AI (2)":
                    other.gameObject.GetComponent<IA_Car>().Glue();
                    break;
                case "AI (3)":
                    other.gameObject.GetComponent<IA_Car>().Glue();
                    break;
                case "AI (4)":
                    other.gameObject.GetComponent<IA_Car>().Glue();
                    break;
                case "AI (5)":
                    other.gameObject.GetComponent<IA_Car>().Glue();
                    break;
            }
        }
    }
}
