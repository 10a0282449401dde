/*
 * Swaps a pair of tab buttons and switches a set of colliders. The off click disables every
 * collider, tabOpen re-enables them and shows bnts[1], and tabClose shows bnts[0].
 */
using UnityEngine;

public class TabOnOff : EventManager {

	public GameObject[] bnts;
	public BoxCollider2D[] colliders;
	public override void OnClick(GameObject gui){
		if("off".Equals(gui.name)){
			onOffCollider(false);
		}
		
	}
	private void onOffCollider(bool flag){
		for( int i=0 ; i<colliders.Length ; i++ ){
			colliders[i].enabled = flag;
		}
	}
	
	public void tabClose(){
		bnts[0].SetActive(true);
		bnts[1].SetActive(false);
	}
	public void tabOpen(){
		onOffCollider(true);
		
		bnts[1].SetActive(true);
		bnts[0].SetActive(false);
	}
	
}
