/*
 * Turret that spins its gun model and, after a 3 second delay, fires a hitscan shot about every
 * 0.12 seconds along its forward direction. Each shot casts a ray, deals 2 damage to a named car
 * it hits, plays the sound, spawns sparks and stretches the shot beam to the hit point. After 31
 * shots the turret destroys itself.
 */
using UnityEngine;

public class triggerMachineGun : MonoBehaviour {

    public Transform gun;
    public Transform shot;

    public GameObject sparcks;

    public GameObject particles;

    AudioSource _audio;

    int shotCount = 30;
    /// <summary>
    /// Countdown in seconds to the next shot; the first shot waits 3 s.
    /// </summary>
    float shotTime = 3;

    // Use this for initialization
    void Start () {
        _audio = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
        gun.Rotate(0,0,Time.deltaTime * 360);
        // The beam is hidden every frame and shown only on a firing frame, so each shot flashes
        // for a single frame.
        shot.gameObject.SetActive(false);


        if (shotTime<0)
        {
            shotTime = 0.12f;
            particles.SetActive(true);

            shot.gameObject.SetActive(true);
            shotCount--;

            // shotCount starts at 30, so it drops below 0 on the 31st shot. Destroy takes effect
            // at the end of the frame, so that shot still fires.
            if (shotCount<0)
            {
                Destroy(gameObject);
            }

        LayerMask layerMask = 4;
        layerMask = ~layerMask;

        RaycastHit hit;

        // The ray starts 0.15 units above the turret, reaches 200 units and skips the layers in
        // the value 4.
        if (Physics.Raycast(transform.position + Vector3.up * 0.15f, transform.forward, out hit, 200, layerMask))
        {
            switch (hit.collider.name)
            {
                case "carPlayer":
                    hit.collider.gameObject.GetComponent<PlayerCar>().hitLife(2);
                    break;
                case "AI (1)":
                    hit.collider.gameObject.GetComponent<IA_Car>().hitLife(2);
                    break;
                case "AI (2)":
                    hit.collider.gameObject.GetComponent<IA_Car>().hitLife(2);
                    break;
                case "AI (3)":
                    hit.collider.gameObject.GetComponent<IA_Car>().hitLife(2);
                    break;
                case "AI (4)":
                    hit.collider.gameObject.GetComponent<IA_Car>().hitLife(2);
                    break;
                case "AI (5)":
                    hit.collider.gameObject.GetComponent<IA_Car>().hitLife(2);
                    break;
            }

            _audio.Play();

            Instantiate(sparcks, hit.point + hit.normal * 0.2f, transform.rotation);

            // Places the beam at the midpoint of the ray and scales its depth with the hit
            // distance.
            shot.position = hit.point - transform.forward * (hit.distance * 0.5f);
            shot.localScale = new Vector3(0.2f, 0.2f, hit.distance * 1.8f);

        }
        else
        {
                // On a miss the beam is drawn 10 units ahead with a depth scale of 18, and no
                // damage, sound or sparks follow.
                shot.position = transform.position + transform.forward * 10 + transform.up * 0.15f;
                shot.localScale = new Vector3(0.2f, 0.2f, 18);
        }
        }
        else
        {
            shotTime -= Time.deltaTime;
        }

    }
}
