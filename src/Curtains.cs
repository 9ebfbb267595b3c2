/*
 * Builds a flat grid mesh in which every vertex is tied to a child object that DOTween moves back
 * and forth forever, so the surface ripples. Start creates the vertices, the matching children,
 * the UVs and the triangles in one row-major order, where row i and column j sit at index
 * i*(Density+1)+j. Each Update then copies the children's local positions back into the mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[RequireComponent (typeof (MeshFilter), typeof (MeshRenderer))]
public class Curtains : MonoBehaviour {
	private Mesh mesh;
	public float Horizontal = 3.3f;
	public float Vertical = 5.77f;
	public int Density = 10;
	List<Vector3> _vertices = new List<Vector3> ();
	List<int> _triangles = new List<int> ();
	List<Vector2> _uv = new List<Vector2> ();
	List<Transform> _trans = new List<Transform> ();

	void Start () {
		GetComponent<MeshFilter> ().mesh = mesh = new Mesh ();
		mesh.name = "Curtains Mesh";
		float repeathorizontal = Horizontal / Density;
		float repeatvertical = Vertical / Density;
		for (int i=0; i<Density + 1; i++) {
			for (int j=0; j<Density + 1; j++) {
				_vertices.Add (new Vector3 (repeathorizontal * j, repeatvertical * i, 0));
				GameObject _obj = new GameObject ();
				_obj.AddComponent<Rigidbody>().useGravity = false;
				_obj.name =( i * (Density + 1) + j).ToString ();
				_obj.transform.parent = transform;
				_obj.transform.localPosition = new Vector3 (repeathorizontal * j, repeatvertical * i, 0);
				// Each point drifts 0.3 right and 0.2 up over 1.5 s and then back. The delay
				// i/10+j/7 staggers the wave: row 2, column 7 starts after 0.2+1.0 = 1.2 s.
				_obj.transform.DOLocalMove (_obj.transform.localPosition + new Vector3 (0.3f, 0.2f, 0), 1.5f)
				.SetEase (Ease.InOutQuad)
				.SetLoops (-1, LoopType.Yoyo).SetDelay (i / 10f + j / 7f);
				_trans.Add (_obj.transform);
			}
		}
		for (int i=0; i<Density + 1; i++) {
			for (int j=0; j<Density + 1; j++) {
				_uv.Add (new Vector2 (j / (float)Density, i / (float)Density));
			}
		}
		for (int i=0; i<Density; i++) {
			for (int j=0; j<Density; j++) {
				_triangles.Add (i * (Density + 1) + j);
				_triangles.Add ((i + 1) * (Density + 1) + j);
				_triangles.Add ((i + 1) * (Density + 1) + j + 1);
				_triangles.Add (i * (Density + 1) + j);
				_triangles.Add ((i + 1) * (Density + 1) + j + 1);
				_triangles.Add (i * (Density + 1) + j + 1);
			}
		}
		// Vertices are set before triangles because Unity rejects triangle indices that point past
		// the current vertex array.
		mesh.vertices = _vertices.ToArray ();
		mesh.triangles = _triangles.ToArray ();
		mesh.uv = _uv.ToArray ();
	}

	void Update () {
		for (int i = 0; i < _vertices.Count; i++) {
			_vertices [i] = _trans [i].localPosition;
		}
		mesh.vertices = _vertices.ToArray ();
	}
}
