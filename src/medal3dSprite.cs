/*
 * Shows a medal quad that grows over two seconds and stays 1.6 units in front of the camera every
 * frame; setMedal chooses its texture.
 */
using UnityEngine;

public class medal3dSprite : MonoBehaviour {
	public Texture2D bronzeTexture;
	public Texture2D silverTexture;
	public Texture2D goldTexture;
	private Transform cam;
	private float growTime=2f;
	// Use this for initialization
	void Start () {
		cam = GameObject.Find ("CameraContainer").transform;
	}
	
	// Update is called once per frame
	void Update () {
		// s runs from 0 to about 2, so the scale grows toward (0.5, 1, 1); at growTime 1, s is 1
		// and the scale is (0.25, 0.5, 1).
		if (growTime > 0) {
			growTime-=Time.deltaTime;
			float s=2-growTime;
			this.transform.localScale = new Vector3(s*0.25f,s*0.5f,1f);
		}
		transform.position = cam.position;
		// The rotation comes from the first child of the camera container, so the quad faces the
		// way that child looks.
		transform.rotation = cam.GetChild (0).transform.rotation;
		transform.position += this.transform.forward * 1.6f;
	
	}
	/// <summary>
	/// 1 is bronze, 2 silver and 3 gold; any other value leaves the material unchanged.
	/// </summary>
	public void setMedal(int type)
	{
		if (type == 1) {
			this.GetComponent<Renderer>().material.SetTexture("_MainTex",bronzeTexture);
		}
		if (type == 2) {
			this.GetComponent<Renderer>().material.SetTexture("_MainTex",silverTexture);
		}
		if (type == 3) {
			this.GetComponent<Renderer>().material.SetTexture("_MainTex",goldTexture);
		}
	
	}

}
