/*
 * Builds a tire-track ribbon mesh one cross-section at a time. Each AddPoint appends a pair of
 * vertices spread sideways by scale, with UVs and a colour that carries alpha. From the second
 * call on, it also adds two triangles that join the new pair to the previous one. After Release,
 * the track destroys itself once more than 5 seconds have passed and it is not visible.
 */
using UnityEngine;

public class TireTrack : MonoBehaviour
{
	
	Mesh mesh;
	MeshFilter filter;
	int meshSize;
	
	public float scale = .5f;
	
	// Use this for initialization
	void Awake ()
	{
		mesh = new Mesh();
		filter = GetComponent<MeshFilter>();
		filter.mesh = mesh;
		isFree = false;
	}


	bool isFree;
	float startCount;
	
	void Update()
	{
		if(!isFree)
		{ return; }
		
	
		if(Time.time - startCount > 5 && ! renderer.isVisible)
		{
			Destroy(gameObject);
		}
	}
	
	public void Release()
	{
		isFree = true;
		startCount = Time.time;
		mesh.RecalculateBounds();
	}
	




	public void AddPoint(Vector3 point, Vector3 normal, Vector3 dir, float alpha)
	{
		Vector3[] v = mesh.vertices;
		int count = v.Length;

		System.Array.Resize(ref v, count + 2);
		// The cross product of direction and normal points sideways across the track. With scale
		// 0.5, the two vertices sit 0.5 each side of point, so the ribbon is 1 unit wide.
		Vector3 f = Vector3.Cross( dir, normal );
		f = f.normalized*scale;
		v[count]     = (f + point);
		v[count + 1] = (-f + point);
		
		mesh.vertices = v;
		
		Vector2[] u = mesh.uv;
		System.Array.Resize(ref u, v.Length);

		// count is the number of vertices before this call, so V grows by 0.1 per pair; the third
		// call gives count 4 and V 0.2.
		float length = (float)count * .05f;
		u[count]     = new Vector2(0,length);
		u[count + 1] = new Vector2(1,length);
		
		
		mesh.uv = u;
		
		if(meshSize != 0)
		{
			int[] t = mesh.triangles;
			System.Array.Resize(ref t, t.Length + 6);

			// s indexes the previous pair. On the second call meshSize is 1, so s is 0 and the
			// triangles are (0,2,3) and (0,3,1).
			int s = meshSize - 1;
			t[s*6]   = s*2+0; 
			t[s*6+1] = s*2+2; 
			t[s*6+2] = s*2+3; 
			t[s*6+3] = s*2+0; 
			t[s*6+4] = s*2+3; 
			t[s*6+5] = s*2+1; 
			
			mesh.triangles = t;
			t = null;
		}
		
		Color[] c = mesh.colors;
		System.Array.Resize(ref c, v.Length);		

		// Only the two new vertices are coloured; earlier colours stay as they were.
		c[c.Length-1] = c[c.Length-2] = new Color(1,1,1,alpha);
		
		mesh.colors = c;

		filter.mesh = mesh;

		meshSize++;
		
		//Nullear referencias
		v = null;
		u = null;
		c = null;
	}
}
