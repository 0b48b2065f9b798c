/*
 * Drives a traffic car toward a series of waypoint transforms, shifted sideways into a lane, and
 * keeps it following the ground beneath it. setHiWayCar must run before the first Update, because
 * Update and IA_Drive read the player and the waypoint array it stores. While straitMode is off,
 * each frame either destroys the car once it is far from the player or trails 200 units behind in
 * z, or steers it and snaps it to the surface. In every mode, Update then moves the car forward at
 * a fixed speed. Start keeps one randomly chosen body model and destroys the others.
 */
using UnityEngine;

public class hiWay_IA_Car : MonoBehaviour
{
	private Transform[] hiWayPoints;
	private Transform player;
	private int nextWayPointNumber;
	private int wayNumber=1;
	public bool straitMode;
	private float speed=9f;
	private Quaternion quat;
	private Quaternion oldQuat;
	private float dist=100f;
	private Vector3 hitoPos=Vector3.zero;
	private bool wayDirectionReverse=false;
	private float turningPower;
	private Vector3 vPos=Vector3.zero;
	private Vector3 newForward=Vector3.zero;
	private Vector3 left=Vector3.zero;
	
	// Use this for initialization
	void Start ()
	{

		int carCount=transform.GetChild (0).transform.childCount;
		// The int overload of Random.Range excludes the maximum, so selected is always a valid
		// child index; with three bodies, exactly one of indices 0, 1 or 2 survives.
		int selected=Random.Range(0,carCount);
		for (int i=carCount-1;i>-1;i--)
		{
				
			if(i!=selected){
			Destroy(transform.GetChild (0).transform.GetChild(i).gameObject);
			}

		}

	}
	void Update()
	{

		if (!straitMode) {

			dist = Vector3.Distance (this.transform.position, player.position);
			if (dist > 300f || this.transform.position.z < player.position.z - 200f) {
				Destroy (this.gameObject);
			} else {
					
				IA_Drive();
				// Bits 2, 10 and 11 are set and then inverted, so the sphere cast hits every layer
				// except those three.
				LayerMask layer = new LayerMask ();
				layer = 1 << 2;
				layer |= 1 << 10;
				layer |= 1 << 11;
				layer = ~layer;
				vPos = (transform.position + transform.up * 0.4f);
				RaycastHit hit;
				if (Physics.SphereCast (vPos, 0.1f, -Vector3.up, out hit, 3.25f, layer)) {


					// A normal with y above 0.35 is a surface tilted less than about 69.5 degrees;
					// the two cross products project the current forward onto that surface, so the
					// car pitches and rolls with it without changing heading.
					if (hit.normal.y > 0.35f) {
						left = Vector3.Cross (transform.forward, hit.normal);
						newForward = Vector3.Cross (hit.normal, left);
						oldQuat = transform.rotation;
						quat = Quaternion.LookRotation (newForward, hit.normal);
						transform.rotation = Quaternion.Lerp (oldQuat, quat, 0.13f);

					} else {
						quat = Quaternion.LookRotation (transform.forward, Vector3.up);
						transform.rotation = Quaternion.Lerp (transform.rotation, quat, 0.035f);

					}
					// The height snaps to 1.3 units above the hit only when the cast hits; on a
					// miss the car keeps its current height.
					transform.position = hit.point+new Vector3(0,1.3f,0);


				}
			
			}
		}

		// This runs even in straitMode, so such a car simply travels along its forward at 9 units
		// per second.
		transform.position += transform.forward * speed * Time.deltaTime;
		transform.Rotate (0, turningPower * Time.deltaTime, 0);

	}
	/// <summary>
	/// The target is the waypoint pushed along its right vector by a lane offset: lane 1 forward
	/// gives 1*2.8+0.4 = 3.2 units, lane 1 reversed gives -2.8+0.4 = -2.4 units.
	/// </summary>
	void IA_Drive()
	{
	
		if (!hiWayPoints [nextWayPointNumber].gameObject||hiWayPoints[nextWayPointNumber].gameObject==null) {
		
			Destroy(this.gameObject);
		
		
		}

			if (wayDirectionReverse) {

				hitoPos = hiWayPoints [nextWayPointNumber].position + hiWayPoints [nextWayPointNumber].transform.right * ((-wayNumber * 2.8f) + 0.4f);
			} else {
				hitoPos = hiWayPoints [nextWayPointNumber].position + hiWayPoints [nextWayPointNumber].transform.right * ((wayNumber * 2.8f) + 0.4f);

			}

		dist = Vector3.Distance (this.transform.position, hitoPos);


		
	

		
		// Coming within 6 units of the lane target moves on to the next waypoint, with the index
		// going up or down by direction.
		if (dist < 6f && ! wayDirectionReverse) {
			nextWayPointNumber ++;
		}
		if (dist < 6f && wayDirectionReverse) {
			nextWayPointNumber--;
		}

		

		// Reversed cars are removed once they would head for index 0, and forward cars once they
		// pass the last index; the rest of this method only uses the stored hitoPos, not the
		// array.
		if (nextWayPointNumber < 1) {
			
			Destroy(this.gameObject);
		}
	
		if (nextWayPointNumber > hiWayPoints.Length-1) {
			
			Destroy(this.gameObject);
		
		}
		
		
		// The car looks straight at the target and then keeps only 5% of that turn, so its heading
		// eases toward the lane point over many frames.
		oldQuat= this.transform.rotation;
		transform.LookAt (hitoPos);
		this.transform.rotation= Quaternion.Lerp (oldQuat,transform.rotation,0.05f);

	
	}
	/// <summary>
	/// The spawn position gets the same sideways lane offset that IA_Drive uses, so the car starts
	/// inside its lane.
	/// </summary>
	public void setHiWayCar(Transform[] hwPoints,Transform plyr,int nextWPNum,int carril,bool reverseDir)
	{

		hiWayPoints = hwPoints;
		player = plyr;
		wayNumber = carril;
		wayDirectionReverse = reverseDir;
		nextWayPointNumber = nextWPNum;
	
		if (wayDirectionReverse) {
			this.transform.position += this.transform.right * (-wayNumber * 2.8f + 0.4f);
		} else {
			this.transform.position += this.transform.right * (wayNumber * 2.8f + 0.4f);

		}


	}



}
