/*
 * Turns a mesh into a terrain tile by adding two Perlin noise layers sampled at world coordinates
 * and reshaping the sum with an animation curve. It also paints a 10x10 texture of high and low
 * cells and places up to 12 child decorations on low ground. initialGeneration must run first: it
 * stores the noise settings, gives every triangle corner its own vertex, creates the texture and
 * then calls generate. generate reads the stored arrays, curve and texture, writes the heights,
 * and replaces the collider with a MeshCollider built from the new shape.
 */
using UnityEngine;

public class perlinPlain : MonoBehaviour {

	private Mesh mesh;
	private int[] triangles;
	private Vector3[] vertices;
	private Vector2[] uvs;

	private float offsetX1;
	private float offsetZ1;
	private float offsetX2;
	private float offsetZ2;
	private float pow;
	private float scale1 = 0.02f;
	private float scale2 = 0.08f;
	private float power1 = 1.0f;
	private float power2 = 0.25f;
	private float size = 8.0f;

	private Color colorUp;
	private Color colorDown;
	private AnimationCurve curve;
	public Shader shad;
	private Material mat;
	private Texture2D tex;

	// Use this for initialization
	void Start () {
	}

	public void generate(){
		float y = 0.0f;
		
		float x1 = 0;
		float z1 = 0;
		
		for(int i=0;i<vertices.Length;i++)
		{
			// Local x,z are scaled by size and offset by the object's position, so the noise
			// depends on where the tile sits in the world, not on the tile itself.
			x1 = vertices[i].x * size + transform.position.x;
			z1 = vertices[i].z * size + transform.position.z;
			y = Mathf.PerlinNoise((x1+offsetX1)*scale1,(z1+offsetZ1)*scale1)*power1;
			y += Mathf.PerlinNoise((x1+offsetX2)*scale2,(z1+offsetZ2)*scale2)*power2;
			// Each layer is weighted by its power and pow is power1+power2, so y/pow is roughly
			// 0..1 as the curve's input; the result is scaled back by pow.
			y = curve.Evaluate(y/pow)*pow;
			vertices[i] = new Vector3(vertices[i].x, y, vertices[i].z);
		}
		int deco=0;
		// Repeats the height formula on a 10x10 grid with a step of size, centred on the object
		// (x-5), to colour the texture and pick decoration spots.
		for(int x=0;x<10;x++){
			for(int z=0;z<10;z++){
				x1 = (x-5)*size + transform.position.x;
				z1 = (z-5)*size + transform.position.z;
				y = Mathf.PerlinNoise((x1+offsetX1)*scale1,(z1+offsetZ1)*scale1)*power1;
				y += Mathf.PerlinNoise((x1+offsetX2)*scale2,(z1+offsetZ2)*scale2)*power2;
				y = curve.Evaluate(y/pow)*pow;
				// Cells above 60% of pow get colorUp. Pixel indexes are mirrored (9-x, 9-z).
				if(y > pow*0.6f){
					tex.SetPixel(9-x,9-z,colorUp);
				}else{
					tex.SetPixel(9-x,9-z,colorDown);
					// Decorations go only on cells below 50% of pow, at most 12 of them, each with
					// a 19-in-100 chance. Children 0..11 of this object must exist.
					if(y < pow*0.5f && deco < 12 && Random.Range(0,100) > 80){
						transform.GetChild(deco).GetComponent<Renderer>().enabled = true;
						transform.GetChild(deco).transform.position = new Vector3(x1,y*size-0.5f,z1);
						deco++;
					}
				}
			}
		}
		// Children left unused are hidden and moved far away to z=-2000.
		if(deco < 12){
			for(int x=deco;x<12;x++){
				transform.GetChild(x).GetComponent<Renderer>().enabled = false;
				transform.GetChild(x).transform.position = new Vector3(0.0f,0.0f,-2000f);
			}
		}
		tex.Apply();
		
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mesh;
		// DestroyImmediate removes the old collider at once instead of at the end of the frame,
		// before the new MeshCollider is added.
		DestroyImmediate(this.gameObject.GetComponent<Collider>());
		this.gameObject.AddComponent<MeshCollider>();
	}

	public void initialGeneration(float x1,float z1, float x2,float z2, float sca1,float sca2, float pow1,float pow2,float siz, AnimationCurve cur, Color coU, Color coD){
		offsetX1 = x1;
		offsetZ1 = z1;
		offsetX2 = x2;
		offsetZ2 = z2;
		scale1 = sca1;
		scale2 = sca2;
		power1 = pow1;
		power2 = pow2;
		// pow is the largest weighted noise sum, used as the normalising divisor in generate.
		pow = pow1+pow2;
		size = siz;
		curve = cur;
		colorUp = coU;
		colorDown = coD;
		
		mesh = GetComponent<MeshFilter>().mesh;
		triangles = mesh.triangles;
		vertices = mesh.vertices;
		uvs = mesh.uv;
		
		// Unwelds the mesh: each triangle index becomes its own vertex, with the position and uv
		// copied from the shared vertex, and the index list becomes 0,1,2,...
		int[] t = new int[triangles.Length];
		Vector3[] v = new Vector3[triangles.Length];
		Vector3[] n = new Vector3[triangles.Length];
		Vector2[] u = new Vector2[triangles.Length];
		
		for(int i=0;i<triangles.Length;i++)
		{
			t[i] = i;
			v[i] = vertices[triangles[i]];
			n[i] = Vector3.up;
			u[i] = uvs[triangles[i]];
		}
		triangles=t;
		vertices=v;
		uvs=u;
		createTexture();
		generate();
		
	}

	void createTexture(){
		mat = GetComponent<Renderer>().material;
		// The 10x10 size matches the sampling grid in generate. Point filtering keeps each cell a
		// solid block of colour.
		tex = new Texture2D (10, 10);
		tex.filterMode = FilterMode.Point;
		tex.wrapMode = TextureWrapMode.Clamp;
		for(int i=0;i<10;i++){
			for(int ii=0;ii<10;ii++){
				tex.SetPixel(i,ii,new Color(0.3f,1.0f,0.1f,1.0f));
			}
		}
		tex.Apply();
		mat.SetTexture("_MainTex",tex);
		GetComponent<Renderer>().material = mat;
	}
}
