/*
 * One-shot jump pad for the player only. The first time carPlayer enters, it calls Jump on its
 * PlayerCar and the system's bowlHit, then ignores every later entry.
 */
using UnityEngine;

public class triggerJump : MonoBehaviour {

    bool touched;

	void OnTriggerEnter(Collider other)
    {
        if (!touched)
        {
            switch (other.name)
            {
                case "carPlayer":
                other.gameObject.GetComponent<PlayerCar>().Jump();
                GameObject.Find("System").GetComponent<miniGamesSystem>().bowlHit();
                touched = true;
                break;
            }
        }
    }

}
