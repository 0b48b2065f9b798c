/*
 * Gives a turbo boost, through turboBoost on the PlayerCar or IA_Car component, to the player car
 * or an AI car named "AI (1)" to "AI (5)" that enters this trigger.
 */
using UnityEngine;

public class triggerTurbo : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        
        // Other names get no boost, and a car is boosted again on every new entry.
        switch (other.name)
        {
            case "carPlayer":
                other.gameObject.GetComponent<PlayerCar>().turboBoost();
                break;
            case "AI (1)":
                other.gameObject.GetComponent<IA_Car>().turboBoost();
                break;
            case "AI (2)":
                other.gameObject.GetComponent<IA_Car>().turboBoost();
                break;
            case "AI (3)":
                other.gameObject.GetComponent<IA_Car>().turboBoost();
                break;
            case "AI (4)":
                other.gameObject.GetComponent<IA_Car>().turboBoost();
                break;
            case "AI (5)":
                other.gameObject.GetComponent<IA_Car>().turboBoost();
                break;
        }

    }

}
