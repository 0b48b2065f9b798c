/*
 * Runs a checkpoint chase around the player. Each frame it measures the player-to-checkpoint
 * distance. While the player's car is running, it shows a left or right turn panel. When the
 * player comes within hitoRadius, it moves the checkpoint. The default mode drops the checkpoint
 * 80 to 179 units away in a random direction, but only on a "raceTrack" surface lower than 12,
 * which it confirms with a downward raycast. questMode2 places it 520 to 800 units ahead, within
 * 40° of the player's heading. It only snaps that spot to the track later, through
 * checkCheckPointPosition, once the player is more than 120 units away. Both modes spawn
 * pickItemParts at the old spot and credit miniGamesSystem with time and a hit.
 */
using UnityEngine;
public class QuestGenerator : MonoBehaviour
{
    public Transform player, checkPoint;
    public GameObject turnRightPanel, turnLeftPanel, system, pickItemParts;
    public bool questMode2;
    /// <summary>
    /// dist is recomputed at the top of Update and read by both direction methods. Each showturn
    /// timer keeps its panel on for a short hold after a sharp angle.
    /// </summary>
    float dist, showturnR_time, showturnL_time, hitoRadius;
    // Start is called before the first frame update
    void Start()
    {
        // Read once, so later changes to globalVariables.hitoRadius have no effect here.
        hitoRadius = globalVariables.hitoRadius;
    }

    // Update is called once per frame
    void Update()
    {
        // Computed before any branch, so the direction methods and pickup checks all see this
        // frame's distance.
        dist = Vector3.Distance(player.position, checkPoint.position);
        if (questMode2)
        {
            if (player.gameObject.GetComponent<PlayerCar>().running)
            {
                mostrarDireccionesMode2();

            }
            if (dist < hitoRadius)
            {
                newCheckPointPositionMode2();
            }
            // A mode-2 checkpoint starts at the player's height with no ground check. From here on
            // it keeps being ray-cast to the track every frame while it is more than 120 units
            // away.
            if (dist > 120)
            {
                checkCheckPointPosition();
            }
            
        }
        else { 
            if(player.gameObject.GetComponent<PlayerCar>().running)
            {
                mostrarDirecciones();

            }
            if (dist < hitoRadius)
            {
                // Parts spawn at the old spot before newCheckPointPosition moves the checkpoint.
                Instantiate(pickItemParts, checkPoint.position, checkPoint.rotation);
                newCheckPointPosition();
            }
        }
        // Child 0 spins at 90° per second of frame time, independent of frame rate.
        checkPoint.GetChild(0).transform.Rotate(0f, Time.deltaTime * 90f, 0f);
    }
    void mostrarDirecciones()
    {
        // In the player's local space x is right and z is forward. So Atan2(x, z) is the bearing
        // in degrees, from -180 to 180. Example: local (10, 0, 10) gives 45°.
        Vector3 aux = player.InverseTransformPoint(checkPoint.position);

        // 0 es adelante 90 good right
        float angle = Mathf.Atan2(aux.x, aux.z) * Mathf.Rad2Deg;
        // The panel shows past 100°. Only past 120° does it set a 0.5 s hold. Example: a bearing
        // of 130° followed by 90° keeps the panel lit until the timer drops to 0.1, about 0.4 s
        // later. A bearing of 110° shows it with no hold.
        if (angle > 100 || showturnR_time > 0.1f)
        {
            // Inside hitoRadius + 5 no hint is shown, even during a hold.
            if (dist > hitoRadius + 5)
            {
                turnRightPanel.SetActive(true);
                // Showing one panel hides the other. The left block runs second, so if both
                // qualify in one frame, the left panel wins.
                turnLeftPanel.SetActive(false);
                if (angle > 120)
                {
                    showturnR_time = 0.5f;
                }
            }
            else
                turnRightPanel.SetActive(false);
            
        }
        else
        {
            turnRightPanel.SetActive(false);
        }
        // The timer can end slightly below zero; any value of 0.1 or less counts as expired.
        if(showturnR_time > 0)
        {
            showturnR_time -= Time.deltaTime;
        }

        if (angle < -100 || showturnL_time > 0.1f)
        {
            if (dist > hitoRadius + 5)
            {
                turnLeftPanel.SetActive(true);
                turnRightPanel.SetActive(false);
                if (angle < -120)
                {
                    showturnL_time = 0.5f;
                }
            }
            else
                turnLeftPanel.SetActive(false);
        }
        else
            turnLeftPanel.SetActive(false);
        if(showturnL_time > 0)
        {
            showturnL_time -= Time.deltaTime;
        }
    }
    /// <summary>
    /// Same logic as mostrarDirecciones, but the thresholds are 40° and 60°, so mode-2 hints appear
    /// much earlier. Example: a bearing of 50° already lights the right panel.
    /// </summary>
    void mostrarDireccionesMode2()
    {
        Vector3 aux = player.InverseTransformPoint(checkPoint.position);

        // 0 es adelante 90 good right
        float angle = Mathf.Atan2(aux.x, aux.z) * Mathf.Rad2Deg;
        if (angle > 40 || showturnR_time > 0.1f)
        {
            if (dist > hitoRadius + 5)
            {
                turnRightPanel.SetActive(true);
                turnLeftPanel.SetActive(false);
                if (angle > 60)
                {
                    showturnR_time = 0.5f;
                }
            }
            else
                turnRightPanel.SetActive(false);

        }
        else
        {
            turnRightPanel.SetActive(false);
        }
        if (showturnR_time > 0)
        {
            showturnR_time -= Time.deltaTime;
        }

        if (angle < -40 || showturnL_time > 0.1f)
        {
            if (dist > hitoRadius + 5)
            {
                turnLeftPanel.SetActive(true);
                turnRightPanel.SetActive(false);
                if (angle < -60)
                {
                    showturnL_time = 0.5f;
                }
            }
            else
                turnLeftPanel.SetActive(false);
        }
        else
            turnLeftPanel.SetActive(false);
        if (showturnL_time > 0)
        {
            showturnL_time -= Time.deltaTime;
        }
    }
    void newCheckPointPosition()
    {
        // With int arguments, Random.Range excludes the maximum, giving 80 to 179.
        float dist = Random.Range(80, 180);
        checkPoint.position = player.position;
        // The yaw is added to the checkpoint's existing rotation, so directions accumulate across
        // pickups.
        checkPoint.Rotate(0f, Random.Range(0, 360), 0f);
        checkPoint.position += checkPoint.forward * dist;
        RaycastHit hit;
        // The ray starts at height 200 above the chosen x,z and is 300 long, so it finds surfaces
        // between y 200 and -100.
        if (Physics.Raycast(new Vector3(checkPoint.position.x, 200f, checkPoint.position.z), -Vector3.up, out hit, 300))
        {
            // A spot that is off-track or too high is rejected, and the method calls itself with a
            // fresh random direction and distance. Only the accepting call grants time and the
            // hit, so one pickup pays once.
            if (hit.collider.tag == "raceTrack")
            {
                if (hit.point.y < 12)
                {
                    system.GetComponent<miniGamesSystem>().addXTime(15);
                    system.GetComponent<miniGamesSystem>().bowlHit();
                    checkPoint.position = hit.point;
                }
                else
                    newCheckPointPosition();
            }
            else
                newCheckPointPosition();
        }
        else
        {
            newCheckPointPosition();
        }
    }
    void newCheckPointPositionMode2()
    {
        Instantiate(pickItemParts, checkPoint.position, checkPoint.rotation);
        // With float arguments, the distance is a continuous value from 520 to 800.
        float dist = Random.Range(520f, 800f);
        checkPoint.position = player.position;
        // The rotation resets to the player's yaw alone, so forward is horizontal. Example: player
        // yaw 90 and offset -20 place the checkpoint along yaw 70, at the player's height.
        checkPoint.rotation = Quaternion.Euler(0f, player.eulerAngles.y, 0f);
        checkPoint.Rotate(0f, Random.Range(-40f, 40f), 0f);
        checkPoint.position += checkPoint.forward * dist;
        // A scaled-up child 0 and a hidden child 1 mark an unconfirmed spot.
        // checkCheckPointPosition restores them once the spot lands on the track.
        checkPoint.GetChild(0).transform.localScale = new Vector3(3, 3, 3);
        checkPoint.GetChild(1).gameObject.SetActive(false);
        system.GetComponent<miniGamesSystem>().addXTime(23);
        system.GetComponent<miniGamesSystem>().bowlHit();
        // Adds 10 nitro here, with no cap.
        globalVariables.nitro += 10;
    }
    void checkCheckPointPosition()
    {
        RaycastHit hit;
        // Every layer except layer 2 is hit.
        LayerMask mask = 1 << 2;
        mask = ~mask;
        if (Physics.Raycast(new Vector3(checkPoint.position.x, 200, checkPoint.position.z), -Vector3.up, out hit, 300f, mask))
        {
            if (hit.collider.tag == "raceTrack")
            {
                checkPoint.position = hit.point;
                checkPoint.GetChild(0).transform.localScale = new Vector3(1, 1, 1);
                checkPoint.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                // A miss nudges the spot by up to 10 units per axis so the next frame tries
                // another x,z. The y change does not affect the cast, which always starts at 200.
                checkPoint.position += new Vector3(Random.Range(-10f, 10), Random.Range(-10f, 10), Random.Range(-10f, 10));
            }
        }
    }
}
