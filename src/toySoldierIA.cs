/*
 * Animates a standing figure that plays random idle and attack animations on its first child's
 * Animator, and falls flat when a car touches it. OnTriggerStay knocks it down and starts a 3
 * second timer. Update counts that timer down, then turns the figure to face the car and resumes
 * animating; at other times it occasionally picks a new random animation.
 */
using UnityEngine;

public class toySoldierIA : MonoBehaviour {

    Animator anim;
    Transform target;

    int state;
    /// <summary>
    /// Seconds left lying down; a positive value means the figure is knocked down.
    /// </summary>
    float hittedTime;

	// Use this for initialization
	void Start () {
        anim = transform.GetChild(0).GetComponent<Animator>();
        changeAnim();
	}
	
	// Update is called once per frame
	void Update () {
	
        if (hittedTime>0)
        {
            hittedTime -= Time.deltaTime;
            if (hittedTime>0)
            {
                // statico
            }
            else
            {
	            if (target!=null)
	            {
	                transform.LookAt(target);
	                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
	                changeAnim();
	            }
            }
        }
        else
        {
        // About a 1.2% chance per frame to pick a new animation.
        if (Random.Range(0f,100)>98.8f)
        {
            changeAnim();
        }
        }
	}

    void changeAnim()
    {
        // Integer Random.Range(0, 3) gives 0, 1 or 2; 0 falls to the default stand trigger.
        state = Random.Range(0, 3);

        switch (state)
        {
            case 1:
            anim.SetTrigger("attack01");
            break;
            case 2:
            anim.SetTrigger("attack02");
            break;
            default:
            anim.SetTrigger("stand");
            break;
        }

        // Puts child 0 back on the root, undoing the 0.6 drop applied when knocked down.
        transform.GetChild(0).transform.position = transform.position;
    }

    void OnTriggerStay(Collider other)
    {
        switch (other.name)
        {
            case "carPlayer":
            case "AI (1)":
            case "AI (2)":
            case "AI (3)":
            case "AI (4)":
            case "AI (5)":

            target = other.transform;
            // Runs every physics step while the car stays inside, so the 3 s timer keeps
            // restarting and the figure stays down until 3 s after the car leaves.
            hittedTime = 3;
            anim.SetTrigger("stand");
            transform.eulerAngles = new Vector3(90, transform.eulerAngles.y, 0);
            transform.GetChild(0).transform.position = transform.position + new Vector3(0,-0.6f,0);

            break;
        }
    }

}
