/*
 * Sets the 2D sorting order and sorting layer on this object's renderer or on renderers found in
 * its children, and can derive the order from world depth. Awake and OnValidate both call
 * UpdateRenderOrder, so the values apply at load and again whenever the component is edited in the
 * inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenderAs2D : MonoBehaviour {
	public bool applyToAllChildren = false;
	public int sortingOrder = 0;
	public string sortingLayerName;
	public bool orderFormZ;
	public bool affectAllRenderers = false;
	public bool affectParticleRenderers = false;
	public bool affectSpriteRenderers = false;
	public bool affectMeshRenderers = false;


	/// <summary>
	/// Uses this object's Renderer, otherwise the Renderer next to its ParticleSystem, otherwise
	/// null.
	/// </summary>
	Renderer rend {
		get {
			return GetComponent<Renderer>()!= null? GetComponent<Renderer>() : GetComponent<ParticleSystem>()!= null? GetComponent<ParticleSystem>().GetComponent<Renderer>() : null;
		}
	}

	public void OnValidate () {
		UpdateRenderOrder();
	}

	public void Awake () {
		UpdateRenderOrder();
	}

	public void UpdateRenderOrder () {
		if(applyToAllChildren) {
			var renderers = new List<Renderer>();
			if(affectAllRenderers) {
				// Passing true also collects inactive children.
				renderers.AddRange(GetComponentsInChildren<Renderer>(true));
			} else {
				if(affectParticleRenderers) renderers.AddRange(GetComponentsInChildren<ParticleSystemRenderer>(true));
				if(affectSpriteRenderers) renderers.AddRange(GetComponentsInChildren<SpriteRenderer>(true));
				if(affectMeshRenderers) renderers.AddRange(GetComponentsInChildren<MeshRenderer>(true));
			}

			foreach (Renderer childRend in renderers){
				if(orderFormZ) {
					// Nearer objects draw later: z = 1.234 gives floor(-123.4) = -124, and z =
					// -0.5 gives 50. Each child overwrites the sortingOrder field, so the field
					// ends up holding the last child's order.
					sortingOrder = Mathf.FloorToInt( -childRend.transform.position.z *100 );
				}
				
				if(childRend.sortingOrder != sortingOrder) {
					childRend.sortingOrder = sortingOrder;
				}
				
				if(childRend.sortingLayerName != sortingLayerName) {
					childRend.sortingLayerName = sortingLayerName;
				}
			}
		} else {
			if(orderFormZ) {
				sortingOrder = Mathf.FloorToInt( - transform.position.z *100 );
			}
			
			if(rend != null) { 
				if(rend.sortingOrder != sortingOrder) {
					rend.sortingOrder = sortingOrder;
				}
				
				if(rend.sortingLayerName != sortingLayerName) {
					rend.sortingLayerName = sortingLayerName;
				}
			}
		}
	}


}
