// Stand-in for the Unity engine (not rebuilt here): a mesh keeps its vertices, uv and triangles;
// its bounds enclose the vertices. Nothing is drawn.
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv { get; set; } = new Vector2[0];

		public int[] triangles { get; set; } = new int[0];

		public Bounds bounds
		{
			get
			{
				if (verts.Length == 0)
				{
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				Bounds b = new Bounds(verts[0], Vector3.zero);
				foreach (Vector3 v in verts)
				{
					b.Encapsulate(v);
				}
				return b;
			}
		}

		// There are no lights to shade with.
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		Mesh own;

		public Mesh sharedMesh { get; set; }

		// The filter's own copy of its mesh, as in the engine.
		public Mesh mesh
		{
			get
			{
				if (own == null)
				{
					own = sharedMesh != null ? (Mesh)Instantiate(sharedMesh) : new Mesh();
					sharedMesh = own;
				}
				return own;
			}
			set
			{
				own = value;
				sharedMesh = value;
			}
		}
	}
}
