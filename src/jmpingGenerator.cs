/*
 * Lays out a course ahead of the player one piece at a time. While the player is within 350 units
 * of genPoint, each frame instantiates one random prefab at genPoint under container. It then
 * moves genPoint by an offset that belongs to that piece type and destroys pieces the player has
 * passed by more than 200 units in x. More piece types become possible as piecesCount grows.
 */
using UnityEngine;

public class jmpingGenerator : MonoBehaviour {



	public GameObject[] pieces;
	public Transform player;
	public Transform genPoint;
	public Transform container;
	private int piecesCount;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (Vector3.Distance (player.position, genPoint.position) < 350f) {

			generate();
			checkForDelete();
		
		}
	
	}

	void generate()
	{
		// Pieces 0 to 12 use types 0 to 2, pieces 13 to 24 use types 0 to 4, and from 25 on types
		// 0 to 7, so the pieces array needs at least eight prefabs.
		int pieceType = 0;
		if (piecesCount > 12) {
			if(piecesCount>24)
			{
				pieceType=Random.Range(0,8);

			}else
			{
				pieceType=Random.Range(0,5);
			
			
			}

		} else {
		
			pieceType=Random.Range(0,3);

		}
		GameObject newPiece = Instantiate (pieces [pieceType], genPoint.position, genPoint.rotation);
		newPiece.transform.SetParent (container);
		newPiece.SetActive (true);


		// Each type moves genPoint to where the next piece must start; type 5 advances 100 units
		// in x, while the others advance 80 or 40 units with a sideways step.
		switch (pieceType) {
			case 0:
				genPoint.position+=new Vector3(80,0,0);
				break;
				case 1:
				genPoint.position+=new Vector3(80,0,40);
				break;
				case 2:
				genPoint.position+=new Vector3(80,0,-40);
				break;
				case 3:
				genPoint.position+=new Vector3(40,0,80);
				break;
				case 4:
				genPoint.position+=new Vector3(40,0,-80);
				break;
				case 5:
				genPoint.position+=new Vector3(100,0,0);
				break;
				case 6:
				genPoint.position+=new Vector3(40,0,-80);
				break;
				case 7:
				genPoint.position+=new Vector3(40,0,80);
				break;
			
			

		}
		piecesCount ++;

	}

	void checkForDelete()
	{

		// The loop counts down from the last child, and a child is removed only once the player's
		// x is more than 200 units past that child's x.
		for (int i=container.childCount-1;i>-1;i--) {

			if(player.position.x>container.GetChild(i).transform.position.x+200)
			{

				Destroy(container.GetChild (i).gameObject);
			}


		}
	}
}
