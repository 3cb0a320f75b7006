using UnityEngine;

//helper class to define a vertex in a tube mesh
public class TubeVertex {

	/// <summary>
	/// A tube vertex with its centre point, radius and colour; the defaults are a unit radius at
	/// the origin in white.
	/// </summary>
	public Vector3 point = Vector3.zero;
	public float radius = 1f;
	public Color color = Color.white;

	// constructor procedure for tube vertex
	public TubeVertex(Vector3 pt, float r, Color c){
		point = pt;
		radius = r;
		color = c;
	}
}
