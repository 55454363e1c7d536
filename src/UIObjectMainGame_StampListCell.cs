/*
 * Holds a grid that stamp objects are parented to; Reposition lays them out and SetGridPosY moves
 * the grid vertically while keeping its x and z.
 */
using UnityEngine;

public class UIObjectMainGame_StampListCell : WeldaNex.SACustomBehaviour {
	[SerializeField]
		UIGrid				_grid;
	
	public void SetObj( GameObject obj ) {
		// Assigning the parent directly does not lay the object out; Reposition does that.
		obj.transform.parent = _grid.transform;
	}

	public void Reposition() {
		_grid.Reposition();
	}
	
	public void SetGridPosY( float posY ) {
		Vector3 setPos = _grid.gameObject.transform.localPosition;
		setPos.y = posY;
		_grid.gameObject.transform.localPosition = setPos;
	}
}
