/*
 * When one of six named objects enters this object's trigger, spawns hojas and removes this
 * object. A match needs the exact name, "carPlayer" or "AI (1)" through "AI (5)".
 */
using UnityEngine;

public class arbustoInteraccion : MonoBehaviour
{
    public GameObject hojas;
    private void OnTriggerEnter(Collider other)
    {
        // Any other name is ignored.
        switch (other.name)
        {
            case "carPlayer":
                // Leaves sit 0.15 units up and 0.15 units along the entering object's forward from
                // here. They copy that object's rotation.
                Instantiate(hojas, transform.position + (Vector3.up + other.transform.forward) * 0.15f, other.transform.rotation);
                Destroy(gameObject);
                break;
            case "AI (1)":
                Instantiate(hojas, transform.position + (Vector3.up + other.transform.forward) * 0.15f, other.transform.rotation);
                Destroy(gameObject);
                break;
            case "AI (2)":
                Instantiate(hojas, transform.position + (Vector3.up + other.transform.forward) * 0.15f, other.transform.rotation);
                Destroy(gameObject);
                break;
            case "AI (3)":
                Instantiate(hojas, transform.position + (Vector3.up + other.transform.forward) * 0.15f, other.transform.rotation);
                Destroy(gameObject);
                break;
            case "AI (4)":
                Instantiate(hojas, transform.position + (Vector3.up + other.transform.forward) * 0.15f, other.transform.rotation);
                Destroy(gameObject);
                break;
            case "AI (5)":
                Instantiate(hojas, transform.position + (Vector3.up + other.transform.forward) * 0.15f, other.transform.rotation);
                Destroy(gameObject);
                break;
        }
    }
}
