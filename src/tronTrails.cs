/*
 * Runs a trail mini-game in which each car leaves a ring of stretched cube pieces behind it, items
 * respawn every 20 seconds and two wall sets rise in turn. Start pools maxTrailCount cubes per car
 * out of sight and creates the first items. Update lays a new piece every 0.25 s through
 * putTrails, shrinks the oldest piece and bridges the gap to each car every frame, and tops up
 * each car's life. tronItem calls addTrailtoCar, which lengthens a car's ring and reports scores
 * to miniGamesSystem.
 */
using UnityEngine;

public class tronTrails : MonoBehaviour
{

    public GameObject system;

    public GameObject cube;
    public GameObject[] cars;
    public GameObject item;

    public Transform itemsContainer;
    public Transform itemsGenerationPoints;

    public Transform gWalls1;
    public Transform gWalls2;

    private bool gWalls1Active;
    private bool gWalls2Active;

    int maxTrailCount = 110;
    int initialTailSize = 10;

    float itemTimer = 20.0f;

    /// <summary>
    /// Piece pool indexed [car, slot]. Only slots below trailCount[car] are reused; the rest stay
    /// where they were last put, which at first is the hidden position.
    /// </summary>
    private GameObject[,] trails;
    /// <summary>
    /// One extra piece per car that joins the newest placed piece to the car's rear, refreshed
    /// every frame.
    /// </summary>
    private GameObject[] trailsBack;

    /// <summary>
    /// Per car, these arrays hold the active ring length, the next slot to write and the slot
    /// written last.
    /// </summary>
    private int[] trailCount;
    private int[] index;
    private int[] previousTrailIndex;

    float switchTimer = 0;

    int piecesPerPowerUp = 5;

    void Start ()
    {
        // Trail init
        trailCount = new int[cars.Length];
        index = new int[cars.Length];
        previousTrailIndex = new int[cars.Length];
        trails = new GameObject[cars.Length, maxTrailCount];

        for (int i = 0; i < cars.Length; i++)
        {

            trailCount[i] = initialTailSize;
            index[i] = 0;
            previousTrailIndex[i] = 20;

            for (int j = 0; j < maxTrailCount; j++)
            {
                trails[i, j] = Instantiate(cube);
                // The rear point, 2.25 units behind the car, is where every piece is laid.
                trails[i, j].transform.position = cars[i].transform.position - cars[i].transform.forward * 2.25f;

                // Getting the trails out of sight
                trails[i, j].transform.position += new Vector3(0.0f, -1000.0f, 0.0f);
            }

        }
        
        // Trails back
        trailsBack = new GameObject[cars.Length];
        for (int i = 0; i < cars.Length; i++)
        {
            trailsBack[i] = Instantiate(cube);
            trailsBack[i].transform.position = cars[i].transform.position - cars[i].transform.forward * 2.25f;

            // Getting the trails out of sight
            trailsBack[i].transform.position += new Vector3(0.0f, -1000.0f, 0.0f);

            // Moves each ring forward one slot, so index becomes 1 and previousTrailIndex 0 before
            // the first putTrails.
            index[i]++;
            if (index[i] > trailCount[i] - 1)
            {
                index[i] = 0;
            }
            previousTrailIndex[i] = index[i] - 1;
            if (previousTrailIndex[i] < 0)
            {
                previousTrailIndex[i] = trailCount[i] - 1;
            }
        }

        generateItems();

    }
	
    void Update ()
    {
        switchTimer += Time.deltaTime;
        if (switchTimer > 0.25f)
        {
            switchTimer = 0.0f;
            putTrails();
        }

        animatePieces();

        // Items timer
        itemTimer -= Time.deltaTime;
        if (itemTimer < 0.0f)
        {
            // The first expiry raises wall set 1, and every later one raises wall set 2; each
            // expiry also replaces all items.
            itemTimer = 20.0f;
            // Growing Walls
            if (gWalls1Active)
            {
                gWalls2Active = true;
            }
            else
            {
                gWalls1Active = true;
            }
            generateItems();
        }

        // Growing Walls
        growingWalls();

        // Restore Life
        cars[0].gameObject.GetComponent<PlayerCar>().restoreLife();
        // Needs at least four cars, with PlayerCar on cars[0] and IA_Car on cars[1] to cars[3].
        cars[1].gameObject.GetComponent<IA_Car>().restoreLife();
        cars[2].gameObject.GetComponent<IA_Car>().restoreLife();
        cars[3].gameObject.GetComponent<IA_Car>().restoreLife();

    }

    void growingWalls()
    {

        if (gWalls1Active)
        {

            if (gWalls1.position.y < 0.0f)
            {
                // The walls rise 0.5 units per second until y reaches 0 and are then pinned to the
                // world origin; e.g. a start at y = -4 takes 8 seconds.
                gWalls1.position += Vector3.up * 0.5f * Time.deltaTime;
            }
            else
            {
                gWalls1.position = Vector3.zero;
            }

        }

        if (gWalls2Active)
        {
            if (gWalls2.position.y < 0.0f)
            {
                gWalls2.position += Vector3.up * 0.5f * Time.deltaTime;
            }
            else
            {
                gWalls2.position = Vector3.zero;
            }
        }

    }

    void generateItems()
    {

        // Item Destroying
        if (itemsContainer.childCount > 0)
        {
            for (int i = itemsContainer.childCount - 1; i > -1; i--)
            {
                // Destroy is deferred to the end of the frame, so removed items still count as
                // children while the new ones are added.
                Destroy(itemsContainer.GetChild(i).gameObject);
            }
        }

        // Item Gernation
        for (int i = 0; i < itemsGenerationPoints.childCount; i++)
        {
            // The integer range is 0 to 99, so 49 of 100 values pass and each point spawns an item
            // about 49% of the time.
            if (Random.Range(0, 100) > 50)
            {
                // Integer offsets from -10 to 10 on x and z, placed 2 units up.
                Vector3 itemLocalPosition = new Vector3(Random.Range(-10, 11), 2.0f, Random.Range(-10, 11));
                GameObject myItem = Instantiate(item, itemsGenerationPoints.GetChild(i).transform.position + itemLocalPosition, transform.rotation);

                // Parenting
                myItem.transform.SetParent(itemsContainer);
                myItem.SetActive(true);
            }
        }

    }

    void putTrails()
    {

        for (int i = 0; i < cars.Length; i++)
        {

            // Calculate new position/scale
            Vector3 carPos = cars[i].transform.position - cars[i].transform.forward * 2.25f;

            // Uses the previous piece's x and z with the car's height, so the length measures only
            // horizontal distance.
            Vector3 currentPos = new Vector3(trails[i, previousTrailIndex[i]].transform.position.x, carPos.y, trails[i, previousTrailIndex[i]].transform.position.z);
            float dist = Vector3.Distance(currentPos, carPos);

            trails[i, index[i]].transform.position = carPos;
            // The 0.2 units of extra length make neighbouring pieces overlap; LookAt then turns
            // the piece's z axis toward the previous piece.
            trails[i, index[i]].transform.localScale = new Vector3(0.5f, 2.0f, dist + 0.2f);

            trails[i, index[i]].transform.LookAt(currentPos);

            // Shift Up index position
            index[i]++;
            // Wraps at the current ring length. With trailCount 10, the slots cycle from 0 to 9,
            // about 2.5 seconds of trail; a grown ring starts using its new slots as the index
            // reaches them.
            if (index[i] > trailCount[i] - 1)
            {
                index[i] = 0;
            }
            previousTrailIndex[i] = index[i] - 1;
            if (previousTrailIndex[i] < 0)
            {
                previousTrailIndex[i] = trailCount[i] - 1;
            }
        }

    }

    void animatePieces()
    {

        for (int i = 0; i < cars.Length; i++)
        {

            // Reduction scale
            Vector3 lastPiecePos = trails[i, index[i]].transform.localScale;
            // index[i] is the next slot to be overwritten, so this is the oldest piece, cut to 90%
            // of its length each frame.
            trails[i, index[i]].transform.localScale = new Vector3(lastPiecePos.x, lastPiecePos.y, lastPiecePos.z * 0.9f);

            // checking backups         
            // Calculate new position/scale
            Vector3 carPos = cars[i].transform.position - cars[i].transform.forward * 2.25f;

            Vector3 currentPos = new Vector3(trails[i, previousTrailIndex[i]].transform.position.x, carPos.y, trails[i, previousTrailIndex[i]].transform.position.z);
            float dist = Vector3.Distance(currentPos, carPos);

            trailsBack[i].transform.position = carPos;
            trailsBack[i].transform.localScale = new Vector3(0.5f, 2.0f, dist);

            trailsBack[i].transform.LookAt(currentPos);

        }

    }

    public void addTrailtoCar(int carNum)
    {

        // Each pickup adds five pieces, capped at 110.
        trailCount[carNum] += piecesPerPowerUp;

        if (trailCount[carNum] > maxTrailCount)
        {
            trailCount[carNum] = maxTrailCount;
        }


        changeScoreText();
    }

    void changeScoreText()
    {
        // Each car's score is the number of power-ups it has collected, (trailCount - 10) / 5;
        // e.g. 25 pieces gives 3, and the cap allows at most 20.
        system.GetComponent<miniGamesSystem>().tronScore((trailCount[0] - initialTailSize) / piecesPerPowerUp, (trailCount[1] - initialTailSize) / piecesPerPowerUp, (trailCount[2] - initialTailSize) / piecesPerPowerUp, (trailCount[3] - initialTailSize) / piecesPerPowerUp);
    }

}
