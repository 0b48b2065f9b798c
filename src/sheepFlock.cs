/*
 * Steers a group of child animals and scores when enough of them gather at a moving goal. Start
 * hands the car to every child's sheep component and then places the goal. Each Update runs three
 * grouping passes that issue moveTo orders, spins the goal, and once a second counts the animals
 * near it. Children 0 to 3 act as leaders that keep spaced around their shared center, and every
 * later child follows them. The flock needs at least four children with sheep components, because
 * the leader passes read children 0 to 3 directly.
 */
using UnityEngine;

public class sheepFlock : MonoBehaviour {

    public Transform car;
    public Transform goal;

    /// <summary>
    /// Read once in Start, so children added or removed later are not counted.
    /// </summary>
    int sheepCount;
    float countTimer;

    AudioSource _audio;

    // Use this for initialization
    void Start () {
        sheepCount = transform.childCount;
        for (int i=0; i<sheepCount; i++)
        {
            transform.GetChild(i).gameObject.GetComponent<sheep>().setShepherdCar(car);
        }

        _audio = GetComponent<AudioSource>();

        newMarkPosition();
    }
	
	// Update is called once per frame
	void Update () {
        centerGrouping();
        joinFlock();
        leaderGrouping();
        goal.Rotate(0, Time.deltaTime * 60, 0);
        countTimer += Time.deltaTime;
        // Once per second, if more than 100 animals are within 15 units of the goal, the system's
        // bowlHit is called, the sound plays and the goal moves.
        if (countTimer>1f)
        {
            countTimer = 0;
            int _count = countSheepsAtMark();
            if (_count>100)
            {
                GameObject.Find("System").GetComponent<miniGamesSystem>().bowlHit();
                _audio.Play();
                newMarkPosition();
            }
        }
    }

    /// <summary>
    /// Sends both animals to points mirrored away from their midpoint. For positions (0,0,0) and
    /// (4,0,0) the midpoint is (2,0,0), so the first heads to (-2,0,0) and the second to (6,0,0).
    /// </summary>
    void separateSheep(int sheep1, int sheep2)
    {
            Vector3 pos = transform.GetChild(sheep1).transform.position + transform.GetChild(sheep2).transform.position;
            pos *= 0.5f;
            Vector3 pos2 = transform.GetChild(sheep1).transform.position - pos;
            pos2 += transform.GetChild(sheep1).transform.position;
            transform.GetChild(sheep1).gameObject.GetComponent<sheep>().moveTo(pos2);
            pos2 = transform.GetChild(sheep2).transform.position - pos;
            pos2 += transform.GetChild(sheep2).transform.position;
            transform.GetChild(sheep2).gameObject.GetComponent<sheep>().moveTo(pos2);
    }

    void joinFlock()
    {
        for (int i=0; i<sheepCount; i++)
        {
            if (i>3)
            {
                // Followers only (index above 3), with a 29% chance per frame: a follower more
                // than 6 units from its nearest leader is sent to that leader.
                if (Random.Range(0,100)>70)
                {
                int partner = nearestLeader(i);
                if (partner>-1)
                {
                    float dist = Vector3.Distance(transform.GetChild(i).transform.position, transform.GetChild(partner).transform.position);
                    if (dist > 6)
                    {
                        transform.GetChild(i).gameObject.GetComponent<sheep>().moveTo(transform.GetChild(partner).transform.position);
                    }
                }
                }
            }

            if (i > 3)
            {
                // A separate 7% chance per frame sends the follower toward a random leader;
                // integer Random.Range(0, 4) gives 0 to 3.
                if (Random.Range(0, 100) > 92)
                {
                    transform.GetChild(i).gameObject.GetComponent<sheep>().moveTo(transform.GetChild(Random.Range(0, 4)).transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Linear search over all children except num. Returns -1 when no other child is closer than
    /// 1000 units, which includes a flock of one.
    /// </summary>
    int nearestSheep(int num)
    {
        float smallestDist = 1000;
        int goodSheep = -1;
        for (int i=0; i<sheepCount; i++)
        {
            if (i!=num)
            {
            float dist = Vector3.Distance(transform.GetChild(num).transform.position, transform.GetChild(i).transform.position);
            if (dist<smallestDist)
            {
                    smallestDist = dist;
                    goodSheep = i;
            }
            }
        }
        return goodSheep;
    }

    /// <summary>
    /// Same search limited to children 0 to 3, so it yields a leader index or -1.
    /// </summary>
    int nearestLeader(int num)
    {
        float smallestDist = 1000;
        int goodSheep = -1;
        for (int i = 0; i < 4; i++)
        {
            if (i != num)
            {
                float dist = Vector3.Distance(transform.GetChild(num).transform.position, transform.GetChild(i).transform.position);
                if (dist < smallestDist)
                {
                    smallestDist = dist;
                    goodSheep = i;
                }
            }
        }
        return goodSheep;
    }

    void leaderGrouping()
    {
        // Each leader has a 7% chance per frame to act. Under 6 units from its nearest leader the
        // pair is pushed apart; over 16 units both are sent toward each other; in between nothing
        // happens.
        for (int i=0; i<4; i++)
        {
            if (Random.Range(0, 100) > 92)
            {
                int partner = nearestLeader(i);
                if (partner > -1)
                {
                    float dist = Vector3.Distance(transform.GetChild(i).transform.position, transform.GetChild(partner).transform.position);
                    if (dist<6)
                    {
                        separateSheep(i, partner);
                    }
                    else if (dist>16)
                    {
                        transform.GetChild(i).gameObject.GetComponent<sheep>().moveTo(transform.GetChild(partner).transform.position);
                        transform.GetChild(partner).gameObject.GetComponent<sheep>().moveTo(transform.GetChild(i).transform.position);
                    }
                }
            }
        }
    }

    void centerGrouping()
    {
        // 4% chance per frame (96 to 99). The center is the mean of the four leaders. A leader
        // more than 12 from it is pulled in, and one under 5 is sent to its own position mirrored
        // away from the center.
        if (Random.Range(0, 100) > 95)
        {
            Vector3 center = transform.GetChild(0).transform.position;
            center += transform.GetChild(1).transform.position;
            center += transform.GetChild(2).transform.position;
            center += transform.GetChild(3).transform.position;
            center *= 0.25f;

            for (int i=0; i<4; i++)
            {
                float dist = Vector3.Distance(center, transform.GetChild(i).transform.position);
                if (dist>12)
                {
                    transform.GetChild(i).gameObject.GetComponent<sheep>().moveTo(center);
                }

                if (dist<5)
                {
                    Vector3 pos = transform.GetChild(i).transform.position - center;
                    pos += transform.GetChild(i).transform.position;
                    transform.GetChild(i).gameObject.GetComponent<sheep>().moveTo(pos);
                }
            }
        }
    }

    int countSheepsAtMark()
    {
        float minDist = 15;
        int count = 0;
        for (int i=0; i<sheepCount; i++)
        {
            if(Vector3.Distance(goal.position, transform.GetChild(i).transform.position)<minDist)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Puts the goal back at the origin and turns it by 0 to 259 whole degrees on top of its
    /// current heading, which Update also keeps spinning. It then pushes the goal 60 to 99 units
    /// along that heading.
    /// </summary>
    void newMarkPosition()
    {
        RaycastHit hit;

        goal.position = Vector3.zero;
        goal.Rotate(0, Random.Range(0, 260), 0);
        goal.position += goal.forward * Random.Range(60, 100);

        // A ray from 100 units above checks 200 units downward. A hit tagged raceTrack drops the
        // goal onto the track; any other hit retries with a new random spot by recursion; no hit
        // leaves the goal where it was pushed.
        if (Physics.Raycast(goal.position + Vector3.up * 100, -Vector3.up, out hit, 200))
        {
            if (hit.collider.tag=="raceTrack") {
                goal.position = hit.point;
            }
            else
            {
                newMarkPosition();
            }
        }

    }

}
