/*
 * Builds an endless rally road ahead of the player. Update spawns one track piece every 0.2 s
 * while the generation point is within 300 units of the player, and deletes pieces left far
 * behind. generatePiece places each piece at generationPoint and then advances and turns that
 * point, so the road is a chain of pieces. It also scatters mines, stones and branches, with mines
 * getting more frequent as distance grows. Update also adds up the distance driven and moves two
 * checkpoints alternately to the front of the track, reporting both to miniGamesSystem.
 */
using UnityEngine;

public class rallyGen : MonoBehaviour {

	public GameObject system;
	
	public GameObject[] pieces;
	public GameObject mine;
	public GameObject stone;
	public GameObject brench;
	public Transform meta1;
	public Transform meta2;
	
	public Transform generationPoint;
	public Transform container;
	public Transform player;
	public Transform ground;
	private float dist=1000;
	private float genTime;
	private float pieceSize=18;
	private int countForMine = 16;
	private float totalDistanceRunned;
	private float timeSwitcher;
	private Vector3 playerOldPos = Vector3.zero;
	private float metaDisable1;
	private float metaDisable2;
	private int brenchTime = 3;
	private AudioSource _audio;

	// Use this for initialization
	void Start () {
		//INITIAL GENERATION
		for(int x=0;x<5;x++){
			// Five straight pieces give the player road to drive on before Update starts
			// generating.
			generateStrait();
		}
		_audio = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		//generator
		genTime -= Time.deltaTime;
		if(genTime < 0){
			genTime = 0.2f;
			dist = Vector3.Distance(player.position,generationPoint.position);
			if(dist < 300f){
				generatePiece();
				checkForDelete();
			}
			// The ground follows the player in x,z at a fixed height of -0.2.
			ground.position = new Vector3(player.position.x,-0.2f,player.position.z);
		}
		//distance
		if(timeSwitcher > 0){
			timeSwitcher -= Time.deltaTime;
		}else{
			timeSwitcher = 1;
			// Distance is sampled once a second as straight-line movement times 1.5.
			totalDistanceRunned	+= Vector3.Distance(player.position,playerOldPos)*1.5f;
			playerOldPos = player.position;
			system.GetComponent<miniGamesSystem>().setDistanceRunned(totalDistanceRunned);
		}
		//check point
		if(metaDisable1 > 0){
			metaDisable1 -= Time.deltaTime;
		}else if(Vector3.Distance(player.position,meta1.position) < 10){
			_audio.Play();
			meta2.position = generationPoint.position;
			meta2.rotation = generationPoint.rotation;
			system.GetComponent<miniGamesSystem>().rallyCheckPoint();
			metaDisable1 = 9;
		}
		if(metaDisable2 > 0){
			metaDisable2 -= Time.deltaTime;
		}else if(Vector3.Distance(player.position,meta2.position) < 10){
			_audio.Play();
			meta1.position = generationPoint.position;
			meta1.rotation = generationPoint.rotation;
			system.GetComponent<miniGamesSystem>().rallyCheckPoint();
			metaDisable2 = 9;
		}
	}
	
	void generatePiece(){
		// Indexes 0 to 6 are chosen, so pieces needs at least seven entries. The switch below
		// gives each index its turn angle.
		int seed = Random.Range(0,7); 
		// When the heading points toward -z, only turn pieces are allowed, and they turn it back
		// toward +z. Facing +x picks 2 or 4 (negative angles); otherwise 1 or 3 (positive angles)
		// are picked.
		if(generationPoint.forward.z < 0){//going back
			if(generationPoint.forward.x > 0){
				if(Random.Range(0,100) > 50){
					seed = 2;
				}else{
					seed = 4;
				}
			}else{
				if(Random.Range(0,100) > 50){
					seed = 1;
				}else{
					seed = 3;
				}
			}
		}
	
		GameObject level = Instantiate(pieces[seed],generationPoint.position, generationPoint.rotation);
		level.SetActive(true);
		level.transform.SetParent(container); // HIERARCHY ORGANIZATION
		level.transform.Rotate(-90,0,0); // ground before than rotate generationPoint
		
		//CHANGE POSITION OF generationPoint
		float rotation=0;
		// Each case turns half the angle, moves pieceSize along that heading, then turns the other
		// half. Case 1, for example, turns 22.5°, moves 18 units and turns another 22.5°, for 45°
		// in total.
		switch(seed)
		{
		case 1:
			rotation = 45;
			generationPoint.Rotate(0,rotation*0.5f,0);
			generationPoint.position += generationPoint.forward*pieceSize;
			generationPoint.Rotate(0,rotation*0.5f,0);
			break;
		case 2:
			rotation = -45;
			generationPoint.Rotate(0,rotation*0.5f,0);
			generationPoint.position += generationPoint.forward*pieceSize;
			generationPoint.Rotate(0,rotation*0.5f,0);
			break;
		case 3:
			rotation = 30;
			generationPoint.Rotate(0,rotation*0.5f,0);
			generationPoint.position += generationPoint.forward*pieceSize;
			generationPoint.Rotate(0,rotation*0.5f,0);
			break;
		case 4:
			rotation = -30;
			generationPoint.Rotate(0,rotation*0.5f,0);
			generationPoint.position += generationPoint.forward*pieceSize;
			generationPoint.Rotate(0,rotation*0.5f,0);
			break;
		case 5:
			rotation = 15;
			generationPoint.Rotate(0,rotation*0.5f,0);
			generationPoint.position += generationPoint.forward*pieceSize;
			generationPoint.Rotate(0,rotation*0.5f,0);
			break;
		case 6:
			rotation = -15;
			generationPoint.Rotate(0,rotation*0.5f,0);
			generationPoint.position += generationPoint.forward*pieceSize;
			generationPoint.Rotate(0,rotation*0.5f,0);
			break;
		default:
			rotation = 0;
			generationPoint.Rotate(0,rotation*0.5f,0);
			generationPoint.position += generationPoint.forward*pieceSize;
			generationPoint.Rotate(0,rotation*0.5f,0);
			break;
		}
		
		//instantiate info
		countForMine --;
		if(countForMine < 0){
			int dif = (int)(totalDistanceRunned/1000);
			if(dif > 9){
				dif = 9;
			}
			countForMine = 10-dif;
			Vector3 pos = generationPoint.position+Vector3.up*0.5f;
			// Random.Range(0,2) gives 0 or 1, which puts the obstacle 3 units left or right of the
			// centre line.
			pos +=generationPoint.right*(Random.Range(0,2)*6-3);
			
			if(Random.Range(0,100) > 50){
				GameObject minaTM = Instantiate(mine,pos, transform.rotation);
				minaTM.transform.SetParent(level.transform);            // HIERARCHY ORGANIZATION
				minaTM.transform.Rotate(90,0,0);   // ground before than rotate generationPoint
			}else{
				GameObject minaTM = Instantiate(stone,pos, transform.rotation);
				minaTM.transform.SetParent(level.transform);            // HIERARCHY ORGANIZATION
				if(Random.Range(0,100) > 50){
					minaTM.transform.localScale = new Vector3(0.5f,0.4f,0.5f);
				}
				minaTM.transform.position -= Vector3.up*0.2f ;// ground before than rotate generationPoint
			}
		}else{
			// Branches appear only on pieces without a mine. After one is placed, three eligible
			// pieces are skipped, then each piece has a 39-in-100 chance.
			if(brenchTime>0){
				brenchTime--;
			}else{
				if(Random.Range(0,100) > 60){
					brenchTime=3;
					Vector3 pos = generationPoint.position+Vector3.up*0.31f;// ground position
					pos += new Vector3(Random.Range(-3.5f,3.5f),0,Random.Range(-3.5f,3.5f));
					GameObject bfTM = Instantiate(brench,pos, transform.rotation);
					bfTM.SetActive(true);
					bfTM.transform.SetParent(level.transform);            // HIERARCHY ORGANIZATION
					bfTM.transform.Rotate(0,Random.Range(0,360),0);   // ground before than rotate generationPoint
					
				}
			}
		}
	}

	void generateStrait(){
		GameObject level = Instantiate(pieces[0],generationPoint.position, generationPoint.rotation);
		level.SetActive(true);
		level.transform.SetParent(container); // HIERARCHY ORGANIZATION
		level.transform.Rotate(-90,0,0); // ground before than rotate generationPoint
		generationPoint.position += generationPoint.forward*pieceSize;
	}

	void checkForDelete(){
		// Pieces more than 200 units behind the player in z are deleted, since the road tends to
		// advance toward +z.
		for(int x=container.childCount-1;x>-1;x--){
			if(container.GetChild(x).transform.position.z < player.position.z-200){
				Destroy(container.GetChild(x).gameObject);
			}
		}
	}

}
