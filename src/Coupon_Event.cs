/*
 * Redeems coupon codes through a chain of server requests. On enable it clears the input and, if
 * no coupon user number is stored, requests one. Confirming a code formats it and starts a check
 * request, then a use request, then a confirm request. Each callback starts the next request only
 * on the expected response code: "NUC", then "Y", then "Y". Any other code is used as a
 * Localization key and shown as a notice. Final success grants gold, an item flag and charm
 * points.
 */
using UnityEngine;
using System;
using System.Text;
public class Coupon_Event : EventManager {
	
	public UIInput uInput;
	/// <summary>
	/// Empty means no user number yet. Both OnEnable and the yes branch test this field against
	/// string.Empty.
	/// </summary>
	private string couponUserNo = string.Empty;
	/// <summary>
	/// Keeps the formatted code after the yes click because the later use and confirm requests send
	/// it again.
	/// </summary>
	private string couponStr = string.Empty;
	
	private void OnEnable(){
		
		uInput.value = string.Empty;
		uInput.RemoveFocus();
		
		couponUserNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString(MonoSingleton<PlayerPrefsManager>.Instance.COUPON_USER);
		
		if (string.Empty.Equals(couponUserNo)){
			
			StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getCouponUser(new WWWNetwork.PacketCallBack(couponUserCallBack)));
		}
	}
	
	public override void OnClick(GameObject gui)
	{	
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		
		if ("yes".Equals(gui.name)){
			
			// Without a user number the request chain cannot start, so only the validity-failure
			// notice is shown.
			if (string.Empty.Equals(couponUserNo)){
				
				string popupText = Localization.Get("COUPON_VALIDITY_FAIL");                        
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice",popupText);
				return;
			}
			
			// Upper-cases the input and strips every dash, then regroups it in fours.
			// "abcd-efgh-ij" becomes "ABCDEFGHIJ" (length 10) and then "ABCD-EFGH-IJ". "abcdef"
			// becomes "ABCD-EF". Four characters or fewer stay without dashes.
			string couponStr2 = uInput.value.ToUpper().Replace("-",string.Empty); 
			string tmpStr = string.Empty;
			
			if (couponStr2.Length > 8){
				tmpStr = couponStr2.Substring(0,4) + "-" + couponStr2.Substring(4,4) + "-" + couponStr2.Substring(8,couponStr2.Length-8);
			}
			else if (couponStr2.Length > 4){
				tmpStr = couponStr2.Substring(0,4) + "-" + couponStr2.Substring(4,couponStr2.Length-4);
			}
			else{
				tmpStr = couponStr2;
			}
			
			couponStr = tmpStr;
			
			if (string.Empty.Equals(couponStr)){
				
				string popupText = Localization.Get("COUPON_INSERT_MESSAGE");                        
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice",popupText);
				return;
			}
			
			StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getCheckCoupon(new WWWNetwork.PacketCallBack(checkCouponCallBack), couponUserNo, couponStr));
		}
	}
	
	public void couponUserCallBack(string packet){
		
		JSONObject res= new JSONObject(packet);//코드. str
				
		if(res == null){
			Debug.LogError("Failed Result:" + packet);
			return;
		}
		
		// On code "N" the field stays empty, so the next OnEnable requests a user number again.
		if ("N".Equals(res["code"].str)){
			
			StringBuilder sbResult = MonoSingleton<Strings>.Instance.sbBuilder();
			string returnText = sbResult.AppendFormat(Localization.Get(res["code"].str)).ToString();
			
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", returnText);
			return;
		}
		
		// Saving the number to prefs lets later openings skip the user request.
		couponUserNo = res["desc"].str;		
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsString(MonoSingleton<PlayerPrefsManager>.Instance.COUPON_USER, couponUserNo);
	}

	public void checkCouponCallBack(string packet){
		
		JSONObject res= new JSONObject(packet);//코드. str
				
		if(res == null){
			Debug.LogError("Failed Result:" + packet);
			return;
		}
		
		// Only "NUC" moves on to the use request. Any other returned code becomes the localization
		// key for the shown message.
		if (!"NUC".Equals(res["code"].str)){
			
			StringBuilder sbResult = MonoSingleton<Strings>.Instance.sbBuilder();
			string returnText = sbResult.AppendFormat(Localization.Get(res["code"].str)).ToString();
			
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", returnText);
			return;
		}
		
		StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getCouponUse(new WWWNetwork.PacketCallBack(useCouponCallBack), couponUserNo, couponStr));
	}
	
	public void useCouponCallBack(string packet){
		
		JSONObject res= new JSONObject(packet);//코드. str
				
		if(res == null){
			Debug.LogError("Failed Result:" + packet);
			return;
		}
		
		if ("Y".Equals(res["code"].str)){
			StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getCouponConf(new WWWNetwork.PacketCallBack(confCouponCallBack), couponUserNo, couponStr));
		}
		else{
			
			StringBuilder sbResult = MonoSingleton<Strings>.Instance.sbBuilder();
			string returnText = sbResult.AppendFormat(Localization.Get(res["code"].str)).ToString();
			
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", returnText);
			return;
		}
	}
	
	public void confCouponCallBack(string packet){
		
		JSONObject res= new JSONObject(packet);//코드. str
				
		if(res == null){
			Debug.LogError("Failed Result:" + packet);
			return;
		}
		
		if ("Y".Equals(res["code"].str)){			
			
				// The reward passes 2000 to setPrefsGold, sets the item flag keyed GIRL_ITEM_0_4
				// to true and raises the stored charm score by 30 (50 becomes 80). The input is
				// cleared after the reward.
				MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(2000);
				MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
			
				StringBuilder sbReward = MonoSingleton<Strings>.Instance.sbBuilder();
				string rewardKey = sbReward.AppendFormat("{0}_{1}_{2}",MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM,0,4).ToString();				
				MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(rewardKey,true);	
			
				int charmScore = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);
			
				charmScore = charmScore + 30;
			
				MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE,charmScore);				
				uInput.value = string.Empty;
				uInput.RemoveFocus();					
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("couponReward");
		}
		else{
			
			StringBuilder sbResult = MonoSingleton<Strings>.Instance.sbBuilder();
			string returnText = sbResult.AppendFormat(Localization.Get(res["code"].str)).ToString();
			
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", returnText);
			return;
		}
	}	
}
