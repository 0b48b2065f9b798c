/*
 * Builds an endless, twisting road ahead of the player, placing one shape piece per frame while
 * its generation point is within 260 units of the player. Update steers the generation point,
 * calls Generate to place and color pieces (sometimes as a split double road), and calls
 * checkForDelete to remove pieces left behind. It also ends the run if the player falls far below
 * the road, and once a second reports the distance covered to the system. Pieces cycle through 25
 * colored materials built in Start from the shad shader.
 */
using UnityEngine;

public class trialsGenerator : MonoBehaviour {

    public GameObject system;

    public GameObject item;
    public GameObject shape;
    public Shader shad;
    /// <summary>
    /// Filled in Start with 25 materials, which Generate uses in turn through matNum.
    /// </summary>
    Material[] materials;

    /// <summary>
    /// Pieces left before the next item; because it starts at 0, the first piece already spawns
    /// one.
    /// </summary>
    int countForItemSpawning;

    public Transform container;

    /// <summary>
    /// Current road heading, eased each frame toward newDir.
    /// </summary>
    Vector3 dir = Vector3.right;

    Vector3 newDir = Vector3.right;

    public Transform player;
    public Transform clouds;

    /// <summary>
    /// Position of the next piece; it advances 5 units per piece.
    /// </summary>
    Vector3 genPoint = Vector3.zero;

    int piezesCount;

     // Use this for initialization
    void Start () {

        materials = new Material[25];

        for (int i=0; i<25; i++)
        {
            materials[i] = new Material(shad);
        }

        materials[0].color = new Color(0, 0, 1f); 
        materials[1].color = new Color(0, 0.25f, 1); 
        materials[2].color = new Color(0, 0.5f, 1);
        materials[3].color = new Color(0, 0.75f, 1);
        materials[4].color = new Color(0, 1f, 1);
        materials[5].color = new Color(0, 1f, 0.75f);
        materials[6].color = new Color(0, 1f, 0.5f);
        materials[7].color = new Color(0, 1f, 0.25f);
        materials[8].color = new Color(0, 1f, 0f);
        materials[9].color = new Color(0.25f, 1f, 0f);
        materials[10].color = new Color(0.25f, 1f, 0f);
        materials[11].color = new Color(0.5f, 1f, 0f);
        materials[12].color = new Color(0.75f, 1f, 0f); 
        materials[13].color = new Color(1f, 1f, 0f); 
        materials[14].color = new Color(1f, 0.75f, 0f); 
        materials[15].color = new Color(1f, 0.5f, 0f); 
        materials[16].color = new Color(1f, 0.25f, 0f); 
        materials[17].color = new Color(1f, 0f, 0f);
        materials[18].color = new Color(1f, 0f, 0.25f); 
        materials[19].color = new Color(1f, 0f, 0.5f);
        materials[20].color = new Color(1f, 0f, 0.75f); 
        materials[21].color = new Color(1f, 0f, 1f); 
        materials[22].color = new Color(0.75f, 0f, 1f);
        materials[23].color = new Color(0.5f, 0f, 1f);
        materials[24].color = new Color(0.25f, 0f, 1f);
    }
	
	// Update is called once per frame
	void Update () {

        float dist = Vector3.Distance(genPoint, player.position);

        if (dist<260)
        {
            // 19% chance per frame to choose a new heading. x is fixed at 1 before normalizing, so
            // the road never turns back along x, while y climbs or drops and z swings to the
            // sides.
            if (Random.Range(0, 100) > 80)
            {
                newDir = new Vector3(1f, Random.Range(-0.4f, 0.5f), Random.Range(-1.5f, 1.5f));
                newDir.Normalize();
            }
            // Moving 20% of the way toward newDir each frame smooths the turns.
            dir = Vector3.Lerp(dir, newDir, 0.2f);
            dir.Normalize();
            genPoint += dir * 5;
            clouds.position = genPoint + new Vector3(20, 0, 0);
            Generate();

            checkForDelete();

        }


        // Falling more than 250 units below the generation point during a run deals 100 damage and
        // shows the retry panel.
        if (((player.position.y) < (genPoint.y-250)) && player.gameObject.GetComponent<PlayerCar>().running)
        {
            player.gameObject.GetComponent<PlayerCar>().hitLife(100);
            GameObject.Find("System").GetComponent<miniGamesSystem>().invokePanelRetryNext();
        }

        if (timeSwitcher > 0)
        {
            timeSwitcher -= Time.deltaTime;
        }
        else
        {
            timeSwitcher = 1f;
            // Each second, the distance covered since the last check is added with a 1.5 factor,
            // so moving 10 units adds 15.
            totalDistanceRunned += (Vector3.Distance(player.position, playerOldPos)) * 1.5f;
            playerOldPos = player.position;
            system.GetComponent<miniGamesSystem>().setDistanceRunned(totalDistanceRunned);
        }

    }

    Vector3 playerOldPos = Vector3.zero;
    float totalDistanceRunned = 0;

    int doubleRoadStep;

    int matNum;

    bool doubleRoad;
    bool doubleRoadSpiral;

    float timeSwitcher;

    void Generate()
    {
        piezesCount++;
        countForItemSpawning--;

        GameObject created = Instantiate(shape, genPoint, transform.rotation);
        created.transform.LookAt(created.transform.position + dir);
        created.SetActive(true);
        created.transform.SetParent(container);

        created.GetComponent<Renderer>().material = materials[matNum];

        // After 500 pieces, each new single piece has a 0.5% chance to start a double road.
        if (doubleRoad==false && piezesCount>500)
        {
            if (Random.Range(0f,100)>99.5f)
            {
                doubleRoad = true;
                doubleRoadStep = 0;
            }
        }

        if (doubleRoad == true)
        {
            doubleRoadStep++;
            // The side offset is sin(step × 9°) × 8: step 10 gives 8 units and step 20 gives 0, so
            // the two copies part and meet again.
            float stps = doubleRoadStep * 9;
            stps = (Mathf.Sin(stps*Mathf.Deg2Rad))*8;

            GameObject created2 = Instantiate(shape, genPoint, transform.rotation);
            created2.transform.LookAt(created.transform.position + dir);
            created2.SetActive(true);
            created2.transform.SetParent(container);
            created2.GetComponent<Renderer>().material = materials[matNum];

            // The spiral form also shifts the copies up and down in opposite directions. The shift
            // grows by 0.1 per step up to step 9, follows cos(step × 9°) × 8 with a roll from step
            // 10 to 49, then shrinks by 0.1 per step. The spiral ends after step 61.
            if (doubleRoadSpiral == true)
            {

                if (doubleRoadStep < 10)
                {
                    created.transform.position += created.transform.right * stps;
                    created2.transform.position -= created2.transform.right * stps;
                    created.transform.position += created.transform.up * doubleRoadStep * 0.1f;
                    created2.transform.position -= created2.transform.up * doubleRoadStep * 0.1f;
                }
                else if (doubleRoadStep<50)
                {
                    float stps2 = doubleRoadStep * 9;
                    stps2 = (Mathf.Cos(stps2*Mathf.Deg2Rad))*8;

                    created.transform.position += created.transform.right * stps;
                    created2.transform.position -= created2.transform.right * stps;
                    created.transform.position += created.transform.up * stps2;
                    created2.transform.position -= created2.transform.up * stps2;
                    created.transform.Rotate(stps*1.6f,0,0);
                    created2.transform.Rotate(-stps*1.6f,0,0);
                }
                else
                {
                    created.transform.position += created.transform.right * stps;
                    created2.transform.position -= created2.transform.right * stps;
                    created.transform.position += created.transform.up * (60 -doubleRoadStep) * 0.1f;
                    created2.transform.position -= created2.transform.up * (60 - doubleRoadStep) * 0.1f;
                }

                    // Ending a double road flips doubleRoadSpiral, so split and spiral forms
                    // alternate, starting with the plain split.
                    if (doubleRoadStep>60)
                    {
                        doubleRoadStep = 0;
                        doubleRoad = false;
                        doubleRoadSpiral = !doubleRoadSpiral;
                    }

            }
            else
            {
                created.transform.position += created.transform.right * stps;
                created2.transform.position -= created2.transform.right * stps;

                    // The plain split ends after step 21, just after the sine offset has passed
                    // back through zero.
                    if (doubleRoadStep > 20)
                    {
                        doubleRoadStep = 0;
                        doubleRoad = false;
                        doubleRoadSpiral = !doubleRoadSpiral;
                    }
            }

        }

        // Wraps matNum over 0 to 24, so colors repeat every 25 pieces.
        matNum++;
        if (matNum > materials.Length - 1)
        {
            matNum = 0;
        }

        // Items spawn only on single-road stretches, 1.3 units above the piece; the next item then
        // waits 40 to 69 pieces.
        if (doubleRoad == false)
        {
        if (countForItemSpawning<0)
        {
        GameObject created2 = Instantiate(item, genPoint + Vector3.up * 1.3f, transform.rotation);
        created2.SetActive(true);
        countForItemSpawning = Random.Range(40, 70);
        }
        }
    }

    void checkForDelete()
    {
       // Walks the container's children from last to first and destroys those more than 200 units
       // behind the player on x.
       for (int i = container.childCount-1; i>-1; i--)
        {
            if (container.GetChild(i).transform.position.x < (player.position.x-200))
            {
                Destroy(container.GetChild(i).gameObject);
            }
            
        }
    }
}
