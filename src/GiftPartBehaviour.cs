/*
 * Marks a gift-covered cell, storing its coordinates and always reporting a normal state.
 */
using UnityEngine;

public class GiftPartBehaviour : BoardObject{

	public  void Init(int col, int row){
		this.mCol = col;
		this.mRow = row;
	}	
		
	public override bool IsInNormalState(){
		return true;
	}
}
