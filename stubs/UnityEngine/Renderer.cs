// Stand-in for the Unity engine (not rebuilt here): draws nothing; keeps its materials. Reading
// material gives the renderer its own copy of the shared material, as in the engine; a renderer
// starts with a blank shared material (of the engine's default shader).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = { new Material(Shader.Find("Diffuse")) };
		bool ownCopies;

		public bool enabled { get; set; } = true;

		public bool castShadows { get; set; } = true;

		public bool receiveShadows { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				if (shared.Length == 0)
				{
					shared = new Material[1];
				}
				shared[0] = value;
				ownCopies = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set
			{
				shared = value == null ? new Material[0] : (Material[])value.Clone();
				ownCopies = false;
			}
		}

		public Material material
		{
			get
			{
				MakeOwnCopies();
				return shared.Length > 0 ? shared[0] : null;
			}
			set { sharedMaterial = value; ownCopies = true; }
		}

		public Material[] materials
		{
			get
			{
				MakeOwnCopies();
				return (Material[])shared.Clone();
			}
			set { sharedMaterials = value; ownCopies = true; }
		}

		void MakeOwnCopies()
		{
			if (ownCopies)
			{
				return;
			}
			for (int i = 0; i < shared.Length; i++)
			{
				if (shared[i] != null)
				{
					shared[i] = new Material(shared[i]);
				}
			}
			ownCopies = true;
		}

		internal override Component CloneFor(GameObject owner)
		{
			Renderer copy = (Renderer)base.CloneFor(owner);
			copy.shared = (Material[])shared.Clone();
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
