/*
 * Spins the object about its local z axis at angularSpeed degrees per second.
 */
using UnityEngine;

public class windmill : MonoBehaviour
{
    public float angularSpeed = 30.0f;

	void Start ()
    {
		
	}
	
	void Update ()
    {

        transform.Rotate(0.0f, 0.0f, angularSpeed * Time.deltaTime);

    }

}
