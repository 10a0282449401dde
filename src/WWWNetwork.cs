/*
 * A singleton of coroutines for HTTP requests: a server-time GET and four coupon POSTs, each of
 * which sends the package name. Each waits on its WWW request. On error it returns without calling
 * the callback; the coupon calls also log the error. On success it unescapes the body with
 * Regex.Unescape and passes the result to the callback. GetJsonField reads one field from the
 * first element of a JSON "Item" array.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class WWWNetwork : MonoSingleton<WWWNetwork> {
	public int MsgCode;
	public string Msg;
	public string ServerURL = "https://billing.example/";
	public string CouponServerURL="https://coupon.example/";

	private string mPakageNm {
		get { return "com.example.magicgirlglobal"; }
	}

	public enum MSGCODE {
		successed = 10000,
		exception_api = 20000,
		disconnect_db = 30001,

		overlap_nickname = 10001,
		non_user = 10002,
		overlap_udid = 10003,
		non_user_no = 10004,

		non_rank_plan = 10005,
		non_rank_data = 10006
	}

	public delegate void CheckNicknameCallBack(string packet, string nickname);
	public delegate void ServerTimeCallBack(string packet);
	public delegate void PacketCallBack(string packet);
	public delegate void CALLBACK(string packet, string stageType, int stageNo, int totalCount);

	public static bool networkFlag=true;

	public IEnumerator getServerTime(ServerTimeCallBack callback) {

		// Plain GET with no form fields; a failed request is dropped without logging.
		WWW www = new WWW (ServerURL + "GetServerTimer");

		yield return www;

		if(www.error != null) {
			yield break;
		}

		string str = Regex.Unescape (www.text);
		callback (str);
	}

	public IEnumerator getCouponUser(PacketCallBack callback) {

		WWWForm form=new WWWForm();
		form.AddField("packageNm",mPakageNm);
		WWW www=new WWW(CouponServerURL +"couponService/init/excuteGenerateUser.ctv",form);
		yield return www;
		if(www.error != null) {
			Debug.Log(www.error);
			yield break;
		}
		string str=Regex.Unescape(www.text);
		callback(str);
	}

	public IEnumerator getCheckCoupon(PacketCallBack callback,string userId,string couponStr) {
		WWWForm form=new WWWForm();
		form.AddField("packageNm",mPakageNm);
		form.AddField("userId",userId);
		form.AddField("couponNum",couponStr);
		WWW www=new WWW(CouponServerURL +"couponService/couponUs/excuteChkCoupon.ctv",form);
		yield return www;
		if(www.error != null) {
			Debug.Log(www.error);
			yield break;
		}
		string str=Regex.Unescape(www.text);
		callback(str);
	}

	public IEnumerator getCouponUse(PacketCallBack callback,string userId,string couponStr) {
		WWWForm form=new WWWForm();
		form.AddField("packageNm",mPakageNm);
		form.AddField("userId",userId);
		form.AddField("couponNum",couponStr);
		// Sends the same fields as the check request plus certFlag "Y", to a different endpoint.
		form.AddField("certFlag","Y");
		WWW www=new WWW(CouponServerURL +"couponService/couponUs/excuteUseCoupon.ctv",form);
		yield return www;
		if(www.error != null) {
			Debug.Log(www.error);
			yield break;
		}
		string str=Regex.Unescape(www.text);
		callback(str);
	}

	public IEnumerator getCouponConf(PacketCallBack callback,string userId,string couponStr) {
		WWWForm form=new WWWForm();
		form.AddField("packageNm",mPakageNm);
		form.AddField("userId",userId);
		form.AddField("couponNum",couponStr);
		WWW www=new WWW(CouponServerURL +"couponService/couponUs/excuteUseCouponConf.ctv",form);
		yield return www;
		if(www.error != null) {
			Debug.Log(www.error);
			yield break;
		}
		string str=Regex.Unescape(www.text);
		callback(str);
	}
		
	/// <summary>
	/// Returns string.Empty when json or its "Item" is null. Returns "0" when the field is missing
	/// or empty. For example, an Item of [{"coin":"5"}] with field "coin" gives "5".
	/// </summary>
	public string GetJsonField(JSONObject json, string field){
		string result = string.Empty;

		if(json == null || json ["Item"] == null ){
			Debug.LogError ("Faild Format Json:" + field);
			return string.Empty;
		}

		JSONObject item = json ["Item"] [0];
		if (item != null) {
			JSONObject tmpField = item.GetField(field);
			if(tmpField != null){
				result = tmpField.str;
			}
		}

		if( string.IsNullOrEmpty(result) )
			result = "0";
		return result;
	}
}
