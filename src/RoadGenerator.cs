/*
 * Builds endless road ahead of the player. Each new piece from roadPieces is instantiated at the
 * generationPoint transform, and generationPoint is then stepped forward and turned. Pieces are
 * parented under piecesContainer in creation order, so child index doubles as age. generateCars
 * reads those children as a route for hiWay_Car traffic, and checkForDestroyPieces removes child 0
 * once it is far behind. Update adds at most one piece per 0.25 s, and only while the generation
 * point is within 400 units and the minigame is running. Once a second it adds up the distance
 * travelled for miniGamesSystem, and traffic and time-item frequency scale with that distance.
 * Falling 250 units below the generation point ends the run.
 */
using UnityEngine;

public class RoadGenerator : MonoBehaviour
{
    /// <summary>
    /// pieceType indexes this array. generatePiece uses indices 0 to 10 and generatePlanarPiece
    /// uses 0 to 6, so non-planar mode needs at least 11 entries.
    /// </summary>
    public GameObject[] roadPieces;
    public GameObject hiWay_Car, timeItem, system;
    public Transform generationPoint, piecesContainer, player, ground;
    public bool planar;
    /// <summary>
    /// piecesCount is refreshed only in checkForDestroyPieces, so generateCars sees the count from
    /// an earlier pass. countForItemSpawning counts pieces since the last time item.
    /// </summary>
    int piecesCount, pieceType, countForItemSpawning;
    /// <summary>
    /// Every piece advances the generation point this far, 25 units, except 45° turns, which
    /// advance 24.7.
    /// </summary>
    float pieceSize = 25f;
    float angleY, angleX, dist, geneTime, totalDistanceRunned, timeSwitcher;
    Vector3 playerOldPos = Vector3.zero;
    // Start is called before the first frame update
    void Start()
    {
        // Seven straight pieces give 175 units of straight road before any random piece.
        for(int i = 0; i < 7; i++)
        {
            generateStraightPiece();
        }
        playerOldPos = player.position;
    }

    // Update is called once per frame
    void Update()
    {
        dist = Vector3.Distance(player.position, generationPoint.position);
        if(geneTime > 0)
        {
            geneTime -= Time.deltaTime;
        }
        else
        {
            // Once the road is 400 units ahead, generation pauses and geneTime stays expired.
            // Cleanup below then runs every frame.
            if (dist < 400 && !system.GetComponent<miniGamesSystem>().isEnded())
            {
                // Random.Range(0, 100) gives 0 to 99, so values above 75 give a 24% chance of a
                // straight piece.
                if(Random.Range(0,100) > 75)
                    generateStraightPiece();
                else
                if(planar)
                generatePlanarPiece();
                else
                generatePiece();
                generateCars();
                countForItemSpawning++;
                geneTime = 0.25f;
            }
            // These calls run whenever the timer has expired, whether or not a piece was made.
            checkForDestroyPieces();
            groundOrClouds();
        }
        if (timeSwitcher > 0)
        {
            timeSwitcher -= Time.deltaTime;
        }
        else
        {
            timeSwitcher = 1;
            // Uses straight-line displacement per one-second sample, scaled by 1.5. Example: 20
            // units moved adds 30.
            totalDistanceRunned += Vector3.Distance(player.position, playerOldPos)*1.5f;
            playerOldPos = player.position;
            system.GetComponent<miniGamesSystem>().setDistanceRunned(totalDistanceRunned);
        }
        
        // An item spawns when the counter reaches 7. Resetting to 2, 1 or 0 makes the next item
        // come after 5, 6 or 7 more pieces, which thins items out as distance grows past 2000 and
        // 4000.
        if(countForItemSpawning > 6)
        {
            if(totalDistanceRunned < 4000)
            {
                if (totalDistanceRunned < 2000)
                {
                    countForItemSpawning = 2;
                }
                else
                    countForItemSpawning = 1;
            }
            else
            countForItemSpawning = 0;
            spawnItem();
        }
        // Measured against the generation point, so a player who falls off the road far enough
        // below it loses all life and time.
        if(player.position.y < generationPoint.position.y - 250 && player.gameObject.GetComponent<PlayerCar>().running)
        {
            player.gameObject.GetComponent<PlayerCar>().hitLife(100);
            system.GetComponent<miniGamesSystem>().endTime();
        }
    }
    void groundOrClouds()
    {
        // In planar mode the ground plane tracks the player's x,z at height -0.1. Otherwise each
        // call has a 24% chance to move it near the generation point, offset by integer
        // world-space amounts: x -250 to 249, y 0 to 79, z -150 to 299.
        if (planar)
            ground.position = new Vector3(player.position.x, -0.1f, player.position.z);
        else
            if (Random.Range(0, 100) > 75)
            ground.position = generationPoint.position + new Vector3(Random.Range(-250, 250), Random.Range(0, 80), Random.Range(-150, 300));
    }
    /// <summary>
    /// More than 36 pieces is required, so index piecesCount - 13 and the others stay in range. All
    /// children are copied in order into rutaAux as the route.
    /// </summary>
    void generateCars()
    {
        if(piecesCount > 36)
        {
            Transform[] rutaAux;
            rutaAux = new Transform[piecesCount];
            for(int i = 0; i < piecesCount; i++)
            {
                rutaAux[i] = piecesContainer.transform.GetChild(i).transform;
            }
            if(totalDistanceRunned < 4000)
            {
                if (totalDistanceRunned < 2000)
                {
                    // Each band makes two independent spawn attempts from piece piecesCount - 12.
                    // The first faces and targets the next index with flag false; the second
                    // targets the previous index with flag true. Per-call chances are 24% and 29%
                    // under 2000, 44% and 49% under 4000, 64% and 69% under 6000, and 74% and 84%
                    // beyond.
                    if (Random.Range(0, 100) > 75)
                    {
                        GameObject hiWayGameObjectAux = Instantiate(hiWay_Car, piecesContainer.transform.GetChild(piecesCount - 12).transform.position, piecesContainer.transform.GetChild(piecesCount - 12).transform.rotation);
                        hiWayGameObjectAux.SetActive(true);
                        // Random.Range(1, 4) with ints passes 1, 2 or 3.
                        hiWayGameObjectAux.gameObject.GetComponent<hiWay_IA_Car>().setHiWayCar(rutaAux, player, piecesCount - 11, Random.Range(1, 4), false);
                        // The car is lifted 1.5 units above the piece's pivot, then turned to face
                        // its first target piece.
                        hiWayGameObjectAux.transform.position += new Vector3(0f, 1.5f, 0f);
                        hiWayGameObjectAux.transform.LookAt(piecesContainer.transform.GetChild(piecesCount - 11).transform.position);
                    }

                    if (Random.Range(0, 100) > 70)
                    {
                        GameObject hiWayGameObjectAux = Instantiate(hiWay_Car, piecesContainer.transform.GetChild(piecesCount - 12).transform.position, piecesContainer.transform.GetChild(piecesCount - 12).transform.rotation);
                        hiWayGameObjectAux.SetActive(true);
                        hiWayGameObjectAux.gameObject.GetComponent<hiWay_IA_Car>().setHiWayCar(rutaAux, player, piecesCount - 13, Random.Range(1, 4), true);
                        hiWayGameObjectAux.transform.position += new Vector3(0f, 1.5f, 0f);
                        hiWayGameObjectAux.transform.LookAt(piecesContainer.transform.GetChild(piecesCount - 13).transform.position);
                    }
                }
                else
                {
                    if (Random.Range(0, 100) > 55)
                    {
                        GameObject hiWayGameObjectAux = Instantiate(hiWay_Car, piecesContainer.transform.GetChild(piecesCount - 12).transform.position, piecesContainer.transform.GetChild(piecesCount - 12).transform.rotation);
                        hiWayGameObjectAux.SetActive(true);
                        hiWayGameObjectAux.gameObject.GetComponent<hiWay_IA_Car>().setHiWayCar(rutaAux, player, piecesCount - 11, Random.Range(1, 4), false);
                        hiWayGameObjectAux.transform.position += new Vector3(0f, 1.5f, 0f);
                        hiWayGameObjectAux.transform.LookAt(piecesContainer.transform.GetChild(piecesCount - 11).transform.position);
                    }

                    if (Random.Range(0, 100) > 50)
                    {
                        GameObject hiWayGameObjectAux = Instantiate(hiWay_Car, piecesContainer.transform.GetChild(piecesCount - 12).transform.position, piecesContainer.transform.GetChild(piecesCount - 12).transform.rotation);
                        hiWayGameObjectAux.SetActive(true);
                        hiWayGameObjectAux.gameObject.GetComponent<hiWay_IA_Car>().setHiWayCar(rutaAux, player, piecesCount - 13, Random.Range(1, 4), true);
                        hiWayGameObjectAux.transform.position += new Vector3(0f, 1.5f, 0f);
                        hiWayGameObjectAux.transform.LookAt(piecesContainer.transform.GetChild(piecesCount - 13).transform.position);
                    }
                }
            }
            else if(totalDistanceRunned < 6000)
            {

                if (Random.Range(0, 100) > 35)
                {
                    GameObject hiWayGameObjectAux = Instantiate(hiWay_Car, piecesContainer.transform.GetChild(piecesCount - 12).transform.position, piecesContainer.transform.GetChild(piecesCount - 12).transform.rotation);
                    hiWayGameObjectAux.SetActive(true);
                    hiWayGameObjectAux.gameObject.GetComponent<hiWay_IA_Car>().setHiWayCar(rutaAux, player, piecesCount - 11, Random.Range(1, 4), false);
                    hiWayGameObjectAux.transform.position += new Vector3(0f, 1.5f, 0f);
                    hiWayGameObjectAux.transform.LookAt(piecesContainer.transform.GetChild(piecesCount - 11).transform.position);
                }

                if (Random.Range(0, 100) > 30)
                {
                    GameObject hiWayGameObjectAux = Instantiate(hiWay_Car, piecesContainer.transform.GetChild(piecesCount - 12).transform.position, piecesContainer.transform.GetChild(piecesCount - 12).transform.rotation);
                    hiWayGameObjectAux.SetActive(true);
                    hiWayGameObjectAux.gameObject.GetComponent<hiWay_IA_Car>().setHiWayCar(rutaAux, player, piecesCount - 13, Random.Range(1, 4), true);
                    hiWayGameObjectAux.transform.position += new Vector3(0f, 1.5f, 0f);
                    hiWayGameObjectAux.transform.LookAt(piecesContainer.transform.GetChild(piecesCount - 13).transform.position);
                }
            }
            else
            {
                if (Random.Range(0, 100) > 25)
                {
                    GameObject hiWayGameObjectAux = Instantiate(hiWay_Car, piecesContainer.transform.GetChild(piecesCount - 12).transform.position, piecesContainer.transform.GetChild(piecesCount - 12).transform.rotation);
                    hiWayGameObjectAux.SetActive(true);
                    hiWayGameObjectAux.gameObject.GetComponent<hiWay_IA_Car>().setHiWayCar(rutaAux, player, piecesCount - 11, Random.Range(1, 4), false);
                    hiWayGameObjectAux.transform.position += new Vector3(0f, 1.5f, 0f);
                    hiWayGameObjectAux.transform.LookAt(piecesContainer.transform.GetChild(piecesCount - 11).transform.position);
                }

                if (Random.Range(0, 100) > 15)
                {
                    GameObject hiWayGameObjectAux = Instantiate(hiWay_Car, piecesContainer.transform.GetChild(piecesCount - 12).transform.position, piecesContainer.transform.GetChild(piecesCount - 12).transform.rotation);
                    hiWayGameObjectAux.SetActive(true);
                    hiWayGameObjectAux.gameObject.GetComponent<hiWay_IA_Car>().setHiWayCar(rutaAux, player, piecesCount - 13, Random.Range(1, 4), true);
                    hiWayGameObjectAux.transform.position += new Vector3(0f, 1.5f, 0f);
                    hiWayGameObjectAux.transform.LookAt(piecesContainer.transform.GetChild(piecesCount - 13).transform.position);
                }
            }
        }
    }
    void spawnItem()
    {
        // Random.Range(-1, 2) yields -1, 0 or 1, so the item lands 9 units left, centred or 9
        // units right of the generation point, lifted 1 unit. It takes this generator's own
        // rotation.
        Instantiate(timeItem, generationPoint.position + 9* generationPoint.right * Random.Range(-1,2) + 1f*generationPoint.up, transform.rotation);
    }
    void checkForDestroyPieces()
    {
        // Refreshes the shared count used by generateCars on the next piece.
        piecesCount = piecesContainer.transform.childCount;
        // At most one piece goes per call: only the oldest, and only while over 40 exist and it is
        // more than 350 away.
        if(piecesCount > 40)
        {
            // This overwrites the dist field, which Update recomputes at the start of every frame.
            dist = Vector3.Distance(player.position, piecesContainer.transform.GetChild(0).transform.position);
            if(dist > 350)
            {
                Destroy(piecesContainer.transform.GetChild(0).gameObject);
            }
        }
    }
    void generatePiece()
    {
        pieceType = 0;
        // When the road points up or down steeply (forward.y beyond 0.3), a pitch piece is forced.
        // Type 8 pitches the point down and type 7 up, bringing the slope back toward level.
        // Otherwise a random type from 0 to 8 is picked.
        if (generationPoint.forward.y > 0.3f)
        {
            pieceType = 8;
        }
        else if (generationPoint.forward.y < -0.3f)
        {
            pieceType = 7;
        }
        else
        {
            pieceType = Random.Range(0, 9);
        }
        // A roll beyond 0.23 replaces the choice above. Type 9 rolls +5° twice, which raises a
        // lowered right side; type 10 does the reverse.
        if (generationPoint.right.y > 0.23f)
        {
            pieceType = 10;
        }
        else if (generationPoint.right.y < -0.23f)
        {
            pieceType = 9;
        }
        // Heading toward world -z overrides everything above. It forces a left turn when x is
        // positive and a right turn when x is negative, which swings the heading back toward +z.
        // Example: forward (0.7, 0, -0.7) rotated by yaw -45 becomes (1, 0, 0).
        if(generationPoint.forward.z <0)
        {
            if(generationPoint.forward.x > 0)
            {
                if(Random.Range(0,100) > 50)
                {
                    pieceType = 1;
                }
                else
                {
                    pieceType = 3;
                }
            }
            else
            {
                if (Random.Range(0, 100) > 50)
                {
                    pieceType = 2;
                }
                else
                {
                    pieceType = 4;
                }
            }
        }
        // The piece takes the generation point's pose before the point moves, so its start joins
        // the previous piece's end.
        GameObject auxRoadPieceOject = Instantiate(roadPieces[pieceType], generationPoint.position, generationPoint.rotation);
        auxRoadPieceOject.SetActive(true);
        auxRoadPieceOject.transform.SetParent(piecesContainer);
        // Each turn applies half its angle, steps forward, then applies the other half. The step
        // follows the mid-angle and the next piece starts at the full angle. Example: type 3 turns
        // -15°, moves 25, turns -15°, for a net change of -30°.
        switch (pieceType)
        {
            case 1:
                angleY = -15;
                angleX = 0;
                generationPoint.Rotate(angleX*0.5f, angleY *0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 2:
                angleY = 15;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 3:
                angleY = -30;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 4:
                angleY = 30;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 5:
                angleY = -45;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * (pieceSize-0.3f);
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 6:
                angleY = 45;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * (pieceSize - 0.3f);
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 7:
                angleY = 0;
                angleX = -10;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 8:
                angleY = 0;
                angleX = 10;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize ;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            // Roll pieces use the same half-step pattern around the z axis, 5° each side, for a
            // net 10°.
            case 9:
                generationPoint.Rotate(0, 0f, 5);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(0f, 0f, 5);
                break;
            case 10:
                generationPoint.Rotate(0, 0f, -5);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(0f, 0f, -5);
                break;
            // Covers type 0, which is also where Random.Range(0, 9) sends a 0.
            default:
                angleY = 0;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;


        }
    }
    /// <summary>
    /// Same as generatePiece without the slope and roll corrections. Random types run from 0 to 6,
    /// and the same turn-back rule applies when heading toward -z.
    /// </summary>
    void generatePlanarPiece()
    {
        pieceType = 0;
        pieceType = Random.Range(0, 7);
        if (generationPoint.forward.z < 0)
        {
            if (generationPoint.forward.x > 0)
            {
                if (Random.Range(0, 100) > 50)
                {
                    pieceType = 1;
                }
                else
                {
                    pieceType = 3;
                }
            }
            else
            {
                if (Random.Range(0, 100) > 50)
                {
                    pieceType = 2;
                }
                else
                {
                    pieceType = 4;
                }
            }
        }
        GameObject auxRoadPieceOject = Instantiate(roadPieces[pieceType], generationPoint.position, generationPoint.rotation);
        auxRoadPieceOject.SetActive(true);
        auxRoadPieceOject.transform.SetParent(piecesContainer);
        switch (pieceType)
        {
            case 1:
                angleY = -15;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 2:
                angleY = 15;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 3:
                angleY = -30;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 4:
                angleY = 30;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 5:
                angleY = -45;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * (pieceSize - 0.3f);
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            case 6:
                angleY = 45;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * (pieceSize - 0.3f);
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
            default:
                angleY = 0;
                angleX = 0;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                generationPoint.position += generationPoint.forward * pieceSize;
                generationPoint.Rotate(angleX * 0.5f, angleY * 0.5f, 0f);
                break;
        }
    }
    /// <summary>
    /// Always type 0. It advances 25 units without turning, so the generation point's rotation is
    /// unchanged.
    /// </summary>
    void generateStraightPiece()
    {
        pieceType = 0;
        GameObject auxRoadPieceOject = Instantiate(roadPieces[pieceType], generationPoint.position, generationPoint.rotation);
        auxRoadPieceOject.SetActive(true);
        auxRoadPieceOject.transform.SetParent(piecesContainer);
        generationPoint.position += generationPoint.forward * pieceSize;
    }
}
