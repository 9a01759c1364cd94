// Stand-in for the Unity engine (UnityEngine, UnityEngine.U2D): Renderer, MeshRenderer, SkinnedMeshRenderer,
// SpriteRenderer, Material, Shader, Texture, Texture2D, Sprite, SpriteAtlas, Light, Mesh, MeshFilter.
// Plain data holders: nothing is drawn.
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width = 256, height = 256;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public Texture mainTexture;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
	}

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh mesh, sharedMesh;
	}

	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials;
		public bool enabled { get; set; } = true;
		public int sortingOrder;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		Material[] Mats { get { return m_Materials ?? (m_Materials = new[] { new Material { name = "Default-Material" } }); } }
		// as in Unity, the arrays handed out are copies: change them by setting the whole array
		public Material[] materials { get { return (Material[])Mats.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public Material material
		{
			get { return Mats.Length > 0 ? Mats[0] : null; }
			set { var a = Mats.Length == 0 ? new Material[1] : (Material[])Mats.Clone(); a[0] = value; m_Materials = a; }
		}
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public bool flipX, flipY;
	}

	public class Light : Behaviour
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
		public float intensity = 1f, range = 10f;
	}
}

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		// art is not shipped: every sprite asked for is a blank one of that name
		public Sprite GetSprite(string name) { return new Sprite { name = name }; }
	}
}
