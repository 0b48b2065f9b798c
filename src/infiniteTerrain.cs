/*
 * Keeps a ring of perlinPlain tiles, the children of this object, around the player by moving any
 * tile that falls too far behind to the far side and regenerating it there. Start passes every
 * tile the same four random seeds and settings, so all tiles sample one shared noise field. Update
 * walks the children round-robin through checkCount, checking up to five per frame, and stops
 * after the first tile that moves.
 */
using UnityEngine;

public class infiniteTerrain : MonoBehaviour {


	public float size=8f;
	public float scale1=0.01f;
	public float scale2=0.045f;
	public float pow1=4f;
	public float pow2=1f;
	public Transform player;
	public AnimationCurve curve;
	public Color colorUp;
	public Color colorDown;
	private int checkCount=0;
	private bool generated;
	// Use this for initialization
	void Start () {
		
		// All tiles share these seeds; giving each tile its own would break continuity at the
		// seams.
		float seed1=Random.Range(0,100000);
		float seed2=Random.Range(0,100000);
		float seedx=Random.Range(0,100000);
		float seedy=Random.Range(0,100000);
		for(int i=0;i<transform.childCount;i++)
		{

			transform.GetChild(i).gameObject.GetComponent<perlinPlain>().initialGeneration(seed1,seed2,seedx,seedy,scale1,scale2,pow1,pow2,size,curve,colorUp,colorDown);
		
		
		}
	
	}
	
	// Update is called once per frame
	void Update () {
		generated=false;
		// At most five tiles are checked per frame, and once one is moved the remaining iterations
		// are skipped, so at most one tile regenerates per frame.
		for(int i=0;i<5;i++)
		{
			if(!generated)
			{
				checkCount++;
				if(checkCount>transform.childCount-1)
				{
					checkCount=0;
				
				}

				Vector3 childPos=transform.GetChild (checkCount).transform.position;


				// With size 8, a tile more than 200 units from the player on an axis jumps 400
				// units toward the opposite side; one tile can move on both the x and z axes in
				// the same pass.
				if(childPos.x-(size*25)>player.position.x)
				{
					transform.GetChild (checkCount).transform.position+=new Vector3(-size*50,0,0);
					transform.GetChild (checkCount).gameObject.GetComponent<perlinPlain>().generate();
					generated=true;
				}
				if(childPos.x+(size*25)<player.position.x)
				{
					transform.GetChild (checkCount).transform.position+=new Vector3(size*50,0,0);
					transform.GetChild (checkCount).gameObject.GetComponent<perlinPlain>().generate();
					generated=true;
				}

				if(childPos.z-(size*25)>player.position.z)
				{
					transform.GetChild (checkCount).transform.position+=new Vector3(0,0,-size*50);
					transform.GetChild (checkCount).gameObject.GetComponent<perlinPlain>().generate();
					generated=true;
				}
				if(childPos.z+(size*25)<player.position.z)
				{
					transform.GetChild (checkCount).transform.position+=new Vector3(0,0,size*50);
					transform.GetChild (checkCount).gameObject.GetComponent<perlinPlain>().generate();
					generated=true;
				}
			
			
			}

		}


	
	}
}
