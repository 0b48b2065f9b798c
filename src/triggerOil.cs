/*
 * Oil slick that settles onto the surface below it when it is spawned. It stays inert for its
 * first 0.8 seconds, then applies the oil effect to the player car or a known AI car that enters
 * its trigger. Start places it once, Update arms it, and OnTriggerEnter acts only once it is
 * armed.
 */
using UnityEngine;

public class triggerOil : MonoBehaviour
{
    float lifeTime = 0.0f;
    bool triggerActive = false;

    // Use this for initialization
    void Start () {
		
        // Move Oil hit to ground
        RaycastHit hit;
        // Sets bits 2, 10 and 11; inverting the mask lets the cast hit every layer except those
        // three.
        LayerMask mask = ((1 << 2) | (1 << 10) | (1 << 11));
        mask = ~mask;
        if (Physics.SphereCast(transform.position, 0.1f, -Vector3.up, out hit, 100.0f, mask))
        {
            transform.position = hit.point;
            // Turns the forward axis along the surface normal so the slick lies on slopes as well
            // as flat ground.
            transform.LookAt(hit.point + hit.normal);
        }

    }
	
    // Update is called once per frame
    void Update ()
    {

        lifeTime += Time.deltaTime;

        // Once lifeTime passes 0.8 seconds, triggerActive stays true; nothing resets it.
        if (lifeTime > 0.8f)
        {
            triggerActive = true;
        }

    }

    void OnTriggerEnter(Collider other)
    {

        if (triggerActive == true)
        {

            // Matching is by exact object name, and any other collider is ignored.
            switch (other.name)
            {
                case "carPlayer":
                    other.gameObject.GetComponent<PlayerCar>().Oil();
                    break;
                case "AI (1)":
                    other.gameObject.GetComponent<IA_Car>().Oil();
                    break;
                case "AI (2)":
                    other.gameObject.GetComponent<IA_Car>().Oil();
                    break;
                case "AI (3)":
                    other.gameObject.GetComponent<IA_Car>().Oil();
                    break;
                case "AI (4)":
                    other.gameObject.GetComponent<IA_Car>().Oil();
                    break;
                case "AI (5)":
                    other.gameObject.GetComponent<IA_Car>().Oil();
                    break;
             }

        }

    }


}
