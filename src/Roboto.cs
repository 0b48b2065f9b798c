/*
 * Animates body, head and both arms by picking a random action when a countdown runs out. Each
 * frame it resets all four parts to the root rotation, then poses them from the time left.
 */
using UnityEngine;

public class Roboto : MonoBehaviour
{
    /// <summary>
    /// Action 0 has no pose and lasts 2 to 9 seconds. Actions 1 to 3 last 2 seconds.
    /// </summary>
    int action;
    float actionTime;
    public Transform body, head, armR, armL;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        actionTime -= Time.deltaTime;
        if(actionTime < 0)
        {
            action = Random.Range(0, 4);
            if(action == 0)
            {
                actionTime = Random.Range(2, 10);
            }
            else
            {
                actionTime = 2;
            }
        }
        // 2 s × 180 = 360. A 2 s action sweeps one full turn as the timer runs down to zero.
        float auxAngle = actionTime * 180;
        // Resetting each frame keeps the Rotate calls below from accumulating.
        body.rotation = transform.rotation;
        head.rotation = transform.rotation;
        armR.rotation = transform.rotation;
        armL.rotation = transform.rotation;
        switch (action)
        {
            case 1:
                body.Rotate(0, auxAngle, 0);
                break;
            case 2:
                head.Rotate(0, auxAngle, 0);
                armR.Rotate(auxAngle, 0f, 0f);
                armL.Rotate(auxAngle, 0f, 0f);
                break;
            case 3:
                // The sine of the sweep gives a ±45° swing, one full cycle per 2 s action.
                float angle = Mathf.Sin(auxAngle * Mathf.Deg2Rad) * 45;
                body.Rotate(0f, angle, 0f);
                head.Rotate(0f, -angle, 0f);
                armR.Rotate(-angle, 0, 0);
                armL.Rotate(angle, 0, 0);
                break;
        }
        
        
    }
}
