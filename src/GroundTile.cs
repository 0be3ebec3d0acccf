/*
 * Gives the ground generator a tile's main collider, found among the children on first use and
 * cached, and swaps the tile's body and top materials.
 */
using UnityEngine;

public class GroundTile : MonoBehaviour {
	public MeshRenderer TileMeshRenderer;
	public MeshRenderer TopMeshRenderer;

	private PolygonCollider2D tileCollider;
	public PolygonCollider2D TileCollider {
		get {
			// The bool conversion uses Unity's object check, so a destroyed collider is looked up again.
			if (!tileCollider) {
				tileCollider = GetComponentInChildren<PolygonCollider2D>();
			}

			return tileCollider;
		}
	}

	public Bounds Bounds {
		get {
			return TileCollider.bounds;
		}
	}

	public void ChangeMaterial(Material tileMaterial, Material topMaterial){
		TileMeshRenderer.sharedMaterial = tileMaterial;
		TopMeshRenderer.sharedMaterial = topMaterial;
	}
}
