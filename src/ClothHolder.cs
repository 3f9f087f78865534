/*
 * Acts as one equipment slot of the cat dialog for the cloth type in mType. Drops are routed
 * through CatInfo.fixClothToSlot to the matching slot, which swaps out its current item and writes
 * the new id to the preview, the cat's wearing helper and its cloth dictionary. Dragging an
 * equipped item creates a ClothItem copy held in
 * PanelItemBehaviour.Instance.currentDraggingObject, the state all handlers share. At drag end the
 * copy is destroyed if that reference is still set; if it is null by then, the slot and the cat's
 * cloth are cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClothHolder : MonoBehaviour, IDropHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
	public CatInfo catinfo;
	public GameObject ClothIcon;
	public GameObject ClothImage;
	public string mType;
    public string mChildID;

	private float sizeX;
	private float sizeY;
	private Vector3 position = Vector3.zero;

	void OnDestroy ()
	{
		catinfo = null;
	}
	
	public void OnDrop (PointerEventData eventData)
	{
		catinfo.fixClothToSlot ();
	}

	public void OnDrop ()
	{
		if (PanelItemBehaviour.Instance.currentDraggingObject == null) {
			return;
		}
		ClothItemBehaviour clothItem = PanelItemBehaviour.Instance.currentDraggingObject as ClothItemBehaviour;
		// Rejects items of another type and items already marked equipped, which includes the copy
		// made by OnBeginDrag.
		if (clothItem.mType != mType || clothItem.isEquiped) {
			return;
		}
        // A slot that already holds an id sends that item back to the panel before taking the new
        // one.
        if (mChildID != string.Empty)
        {
            PanelItemBehaviour.Instance.returnClothToPanel(mType, mChildID, true);
            PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
        }
		clothItem.isEquiped = true;
		mChildID = clothItem.mID;
		ClothIcon.SetActive (false);
		ClothImage.SetActive (true);
		SetImage (mType, mChildID);
		
		// Wings are disabled on both the cat and the preview before the new wing is set.
		if (mType == "Wings") {
			
			catinfo.mMeoW.DisableWing();
			catinfo.DisableWing();
		}
		
		catinfo.meowAttachHelper.SetCloth (mType, mChildID);
		catinfo.mMeoW.meowWearingHelper.SetCloth (mType, mChildID);
		
		catinfo.mMeoW.meowProperties.cloth [clothItem.mType] = clothItem.mID;
	}
	
	public void OnEndDrag (PointerEventData eventData)
	{
		if (mChildID == string.Empty) {
			return;
		}
		// If the reference is still set, the copy was not taken elsewhere, so it is destroyed and
		// the slot shows its image again.
		if (PanelItemBehaviour.Instance.currentDraggingObject != null) {
			Destroy(PanelItemBehaviour.Instance.currentDraggingObject.gameObject);
			ClothIcon.SetActive (false);
			ClothImage.SetActive (true);
		} else {
			// Emptying the slot clears the saved id, the preview and the cat. Wings go through the
			// wing methods instead of ResetCloth.
			catinfo.mMeoW.meowProperties.cloth [mType] = string.Empty;
			if (mType == "Head") {
				catinfo.meowAttachHelper.ResetCloth (MeowSlot.Head);
				catinfo.mMeoW.meowWearingHelper.ResetCloth (MeowSlot.Head);
			} else if (mType == "Face") {
				catinfo.meowAttachHelper.ResetCloth (MeowSlot.Face);
				catinfo.mMeoW.meowWearingHelper.ResetCloth (MeowSlot.Face);
			} else if (mType == "Neck") {
				catinfo.meowAttachHelper.ResetCloth (MeowSlot.Neck);
				catinfo.mMeoW.meowWearingHelper.ResetCloth (MeowSlot.Neck);
			} else if (mType == "Wings") {
				catinfo.ResetWing ();
				catinfo.mMeoW.DisableWing ();
			}
			// ResetClothHolder keeps mChildID, so the id is cleared afterwards.
			ResetClothHolder ();
			mChildID = string.Empty;
		}
	}
	
	public void OnDrag (PointerEventData eventData)
	{
		if (mChildID == string.Empty) {
			return;
		}
		PanelItemBehaviour.Instance.currentDraggingObject.transform.position = getWorldPosition (Input.mousePosition);
	}
	
	public void OnBeginDrag (PointerEventData eventData)
	{
		if (mChildID == string.Empty) {
			return;
		}
		// The shop config is keyed by the id without its '#' suffix, while the copy keeps the full
		// id in mID.
		string path = mChildID;
		ClothIcon.SetActive (true);
		ClothImage.SetActive (false);
		if (path.IndexOf ('#') >= 0) {
			path = path.Split ('#') [0];
		}
		GameObject obj = (GameObject)Instantiate (Resources.Load ("prefabs/simulation/ware/cloth/ClothItem"));
		obj.transform.SetParent (PanelItemBehaviour.Instance.Holder);
		obj.transform.position = getWorldPosition (Input.mousePosition);
		
		ClothItemBehaviour DragObject = obj.GetComponent<ClothItemBehaviour> ();
		DragObject.Init (0, GameModel.Instance.shopItemConfig [mType] [path]);
		DragObject.mID = mChildID;
		DragObject.disableBlockRayCast ();
		// Marked as equipped so that OnDrop on any slot ignores the copy.
		DragObject.isEquiped = true;
		obj.transform.GetChild (obj.transform.childCount - 1).gameObject.SetActive (false);
		PanelItemBehaviour.Instance.currentDraggingObject = DragObject;
	}
	
	private Vector3 getWorldPosition (Vector3 pos)
	{
		position = Camera.main.ScreenToWorldPoint (pos);
		// Setting z to 0 places the dragged object on the z = 0 plane whatever the camera depth.
		position.z = 0.0f;
		return position;
	}
	
	public void ResetClothHolder ()
	{
		// The image container stays active and mChildID is kept, so callers must clear the id.
		ClothIcon.SetActive (true);
		foreach (Transform child in ClothImage.transform) {
			Destroy (child.gameObject);
		}
	}
	
	public void SetImage (string type, string id)
	{
		foreach (Transform child in ClothImage.transform) {
			Destroy (child.gameObject);
		}
		ClothImage.SetActive (true);
        if (id.IndexOf('#')>=0)
        {
            id = id.Split('#')[0];
        }
		GameObject obj = (GameObject)Instantiate (Resources.Load ("prefabs/simulation/ware/cloth/shop/item/Clothes_" + type + "_" + id.Trim ()));
		obj.transform.SetParent (ClothImage.transform);
		obj.transform.localPosition = Vector3.zero;
		// Sizes are normalised. With bounds of 2.0 by 0.8 the largest side is 2.0, so the scale is
		// 1.7 / 2.0 = 0.85 and the final local scale is 85. For wings it is 1.5 / 2.0 = 0.75,
		// giving 75.
		obj.transform.localScale = Vector3.one * 100.0f;
		// The starting value of 1 means a mesh smaller than one unit is scaled as a one-unit one.
		float max = 1.0f;
		MeshRenderer meshRender;
		MeshFilter meshFilter;
		// With two or more children, every child needs a MeshRenderer and a MeshFilter, and the
		// largest side across all of them is used. Otherwise the root object's components are
		// read.
		if (obj.transform.childCount > 1) {
			for (int i = 0; i < obj.transform.childCount; i++) {
				meshRender = obj.transform.GetChild (i).GetComponent<MeshRenderer> ();
				meshRender.sortingLayerName= "overlay";
				meshRender.sortingOrder = 4;
				meshFilter = obj.transform.GetChild (i).GetComponent<MeshFilter> ();
				if (max < meshFilter.mesh.bounds.size.x) {
					max = meshFilter.mesh.bounds.size.x;
				}
				if (max < meshFilter.mesh.bounds.size.y) {
					max = meshFilter.mesh.bounds.size.y;
				}
			}
		} else {
			meshRender = obj.transform.GetComponent<MeshRenderer> ();
            meshRender.sortingLayerName= "overlay";
			meshRender.sortingOrder = 4;
			meshFilter = obj.transform.GetComponent<MeshFilter> ();
			if (max < meshFilter.mesh.bounds.size.x) {
				max = meshFilter.mesh.bounds.size.x;
			}
			if (max < meshFilter.mesh.bounds.size.y) {
				max = meshFilter.mesh.bounds.size.y;
			}
		}
		float scale = 1.7f / max;
		if (type == "Wings") {
			scale = 1.5f / max;
		}
		obj.transform.localScale = obj.transform.localScale * scale;
		transform.localScale = Vector3.one;
	}
}
