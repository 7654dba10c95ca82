// Stands in for Script_SpriteStudio_Triangle2, the sprite-studio player's triangle-part
// component: its mesh, whose vertices CSpriteStudioObject reads.
using UnityEngine;

public class Script_SpriteStudio_Triangle2 : MonoBehaviour
{
	public MeshData DataMesh = new MeshData();

	public class MeshData
	{
		public Mesh Mesh;
	}
}
