using UnityEngine;

public class zeppelin : MonoBehaviour {

    public float speed = 10.0f;
    public float rotSpeed = 10.0f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // Moving forward while turning traces a circle. The defaults close one every 36 s.
        transform.position += transform.forward * speed * Time.deltaTime;
        transform.Rotate(0.0f, rotSpeed * Time.deltaTime, 0.0f);

    }

}
