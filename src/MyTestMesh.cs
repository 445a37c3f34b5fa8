/*
 * Builds a one-triangle mesh with per-vertex UVs and assigns it to this object's MeshFilter, with
 * the object placed at the origin.
 */
using UnityEngine;

public class MyTestMesh : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Vector3[] vertices =
		{
			new Vector3(-1,  1, 0),
			new Vector3( 1,  1, 0),
			new Vector3(-2, -1, 0)
		};

		Vector2[] uv =
		{
			new Vector2(0,1),
			new Vector2(1,1),
			new Vector2(0,0)
		};

		int[] triangles =
		{
			0,1,2
		};
		
		var mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;

		transform.position = Vector3.zero;
		GetComponent<MeshFilter>().mesh = mesh;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
