/*
 * Jump pad that calls Jump whenever the player's car or one of the AI cars named AI (1) to AI (5)
 * enters. The player uses PlayerCar and the others use IA_Car; other colliders are ignored. Unlike
 * triggerJump, it can fire any number of times.
 */
using UnityEngine;

public class triggerJump_race : MonoBehaviour {

	void OnTriggerEnter(Collider other)
    {
            switch (other.name)
            {
                case "carPlayer":
                other.gameObject.GetComponent<PlayerCar>().Jump();
                break;
                case "AI (1)":
                other.gameObject.GetComponent<IA_Car>().Jump();
                break;
                case "AI (2)":
                other.gameObject.GetComponent<IA_Car>().Jump();
                break;
                case "AI (3)":
                other.gameObject.GetComponent<IA_Car>().Jump();
                break;
                case "AI (4)":
                other.gameObject.GetComponent<IA_Car>().Jump();
                break;
                case "AI (5)":
                other.gameObject.GetComponent<IA_Car>().Jump();
                break;
            }
    }

}
