/*
 * Talks to the game server with HTTP GET through Unity's WWW, one coroutine per request that the
 * caller must start with StartCoroutine. Each coroutine adds a network mask under
 * UIManager.uiRoot, waits for the reply, removes the mask on every exit path and parses JSON with
 * MiniJSON. Results go into static state on other classes: the user id in UIManager.playerInfo,
 * pk_id and mission indexes in EventUIManager, and rank rows in RankUIManager. GetDeviceMacAddress
 * should run before FastRegister, and FastRegister must have stored a user id before the other
 * requests, since they all put that id in their URLs.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class WebService : MonoBehaviour {

	/// <summary>
	/// Filled by GetDeviceMacAddress with Unity's device unique identifier rather than a network
	/// hardware address; FastRegister sends it as the macAddress query value.
	/// </summary>
	public static string macAddress = string.Empty;
	
	public static string IP = "http://gameapi.example/";
	/// <summary>
	/// Each URL is a string.Format template whose {n} slots are filled in argument order by the
	/// coroutine that uses it.
	/// </summary>
	public static string fastRegisterUrl = IP + "gameserver/sj/setName.do?userName={0}&macAddress={1}"; 
	public static string setHeadUrl = IP + "gameserver/sj/updateHead.do?userId={0}&userHead={1}"; 
	
	public static string signUpUrl = IP + "gameserver/sj/signInList.do?userId={0}&gameId=6"; 
	public static string signUpConfirmUrl = IP + "gameserver/sj/signIn.do?userId={0}&gameId=6";
	
	public static string missionUrl = IP + "gameserver/sj/taskList.do"; 
	
	public static string rankUrl = IP + "gameserver/sj/getRankList.do?userId={0}&type={1}";
	
	//updateUrl
	public static string updateUrl = IP + "gameserver/sj/updateScore.do?userId={0}&type={1}&maxWave={2}&heroIds={3}&heroLvs={4}";
	/// <summary>
	/// 获取设备唯一标识
	/// </summary>
	public static void GetDeviceMacAddress()
	{
		macAddress = SystemInfo.deviceUniqueIdentifier;
	}

	public static IEnumerator FastRegister(string username){
		GameObject networkMask = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/NetworkRequestMask"));

		// The user name is percent-escaped with EscapeDataString so spaces, ampersands or Chinese
		// characters cannot break the query string.
		WWW www = new WWW(string.Format(fastRegisterUrl, System.Uri.EscapeDataString(username), macAddress));
		// Suspends the coroutine until the download finishes; error and text are only meaningful
		// after this.
		yield return www;
		if ( www.error != null )
		{
			Debug.LogError("error:" + www.error);
			// Destroy is reachable from a static method because WebService inherits it from
			// UnityEngine.Object; skipping it would leave the mask covering the UI.
			Destroy(networkMask);
			yield break;
		}
		
		if ( string.IsNullOrEmpty(www.text) ) {
			Destroy(networkMask);
			yield break;
		}
		
		Debug.Log(www.text);
		Dictionary<string, object> dic1 = Json.Deserialize(www.text) as Dictionary<string, object>;
		// Registration counts as failed when parsing yields no object, the server code is 300, or
		// dataList is absent; the mask is removed and player info stays unchanged.
		if(dic1 == null || dic1["code"].ToString().Equals("300") || !dic1.ContainsKey("dataList")){
			Destroy(networkMask);
			yield break;
		}
		
		List<object> list = dic1["dataList"] as List<object>;
		// Only the first dataList entry is read; its id becomes the user id and is saved locally
		// so later requests can send it.
		Dictionary<string, object> dic = list[0] as Dictionary<string, object>;
		UIManager.playerInfo.userid = dic["id"].ToString();
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

		Destroy(networkMask);
	}

	public static IEnumerator SetHead(int headId){
		GameObject networkMask = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/NetworkRequestMask"));
		
		// headId fills the userHead query value; the reply is logged but not parsed.
		WWW www = new WWW(string.Format(setHeadUrl, UIManager.playerInfo.userid, headId));
		yield return www;
		if ( www.error != null )
		{
			Debug.LogError("error:" + www.error);
			Destroy(networkMask);
			yield break;
		}
		
		if ( string.IsNullOrEmpty(www.text) ) {
			Destroy(networkMask);
			yield break;
		}
		
		Debug.Log(www.text);

		Destroy(networkMask);
	}

	#region SignUp

	public static IEnumerator GetSignUpList(){
		GameObject networkMask = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/NetworkRequestMask"));
		
		WWW www = new WWW(string.Format(signUpUrl, UIManager.playerInfo.userid));
		yield return www;
		if ( www.error != null )
		{
			Debug.LogError("error:" + www.error);
			Destroy(networkMask);
			yield break;
		}
		
		if ( string.IsNullOrEmpty(www.text) ) {
			Destroy(networkMask);
			yield break;
		}
		
		Debug.Log(www.text);
		Dictionary<string, object> dic = Json.Deserialize(www.text) as Dictionary<string, object>;
		// pk_id is stored only on code 200; any other code leaves the previous EventUIManager.pkId
		// in place.
		if(dic != null && dic["code"].ToString().Equals("200")){
			EventUIManager.pkId = dic["pk_id"].ToString();
		}

		Destroy(networkMask);
	}

	public static IEnumerator GainSignUpReward(){
		GameObject networkMask = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/NetworkRequestMask"));
		
		WWW www = new WWW(string.Format(signUpConfirmUrl, UIManager.playerInfo.userid));
		yield return www;
		if ( www.error != null )
		{
			Debug.LogError("error:" + www.error);
			Destroy(networkMask);
			yield break;
		}
		
		if ( string.IsNullOrEmpty(www.text) ) {
			Destroy(networkMask);
			yield break;
		}
		
		Debug.Log(www.text);
		Dictionary<string, object> dic = Json.Deserialize(www.text) as Dictionary<string, object>;
		if(dic != null && dic["code"].ToString().Equals("200")){
			
		}
		
		Destroy(networkMask);
	}


	#endregion

	#region Mission

	public static IEnumerator GetMissionList(){
		GameObject networkMask = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/NetworkRequestMask"));

		WWW www = new WWW(missionUrl);
		yield return www;
		if ( www.error != null )
		{
			Debug.LogError("error:" + www.error);
			Destroy(networkMask);
			yield break;
		}
		
		if ( string.IsNullOrEmpty(www.text) ) {
			Destroy(networkMask);
			yield break;
		}
		
		Debug.Log(www.text);
		Dictionary<string, object> dic = Json.Deserialize(www.text) as Dictionary<string, object>;
		if(dic != null && dic["code"].ToString().Equals("200")){
			List<object> list = dic["dataList"] as List<object>;
			// The list is cleared only after a 200 reply, so a failed request keeps the old
			// indexes; each entry goes through Convert.ToInt32 because JSON numbers come back as
			// boxed numeric types.
			EventUIManager.indexs.Clear();
			for (int i = 0; i < list.Count; i++) {
				EventUIManager.indexs.Add(System.Convert.ToInt32(list[i]));
			}
		}
		
		Destroy(networkMask);
	}

	#endregion

	#region RANK

	public static IEnumerator GetRankList(int type){
		GameObject networkMask = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/NetworkRequestMask"));

		WWW www = new WWW(string.Format(rankUrl, UIManager.playerInfo.userid, type));
		yield return www;
		if ( www.error != null )
		{
			Debug.LogError("error:" + www.error);
			Destroy(networkMask);
			yield break;
		}
		
		if ( string.IsNullOrEmpty(www.text) ) {
			Destroy(networkMask);
			yield break;
		}
		
		Debug.Log(www.text);
		Dictionary<string, object> dic1 = Json.Deserialize(www.text) as Dictionary<string, object>;
		// Same failure test as FastRegister; on failure RankUIManager.rankData keeps its previous
		// rows.
		if(dic1 == null || dic1["code"].ToString().Equals("300") || !dic1.ContainsKey("dataList")){
			Destroy(networkMask);
			yield break;
		}
		
		List<object> list = dic1["dataList"] as List<object>;
		RankUIManager.rankData.Clear();
		// Each row is copied field by field into a new RankData, with numeric fields such as
		// maxWave stored as text.
		foreach (var item in list) {
			Dictionary<string, object> dic = item as Dictionary<string, object>;
			RankData rd = new RankData();
			rd.id = System.Convert.ToString(dic["id"]);
			rd.userId = System.Convert.ToString(dic["userId"]);
			rd.userName = System.Convert.ToString(dic["userName"]);
			rd.userHead = System.Convert.ToString(dic["userHead"]);
			rd.type = System.Convert.ToString(dic["type"]);
			rd.maxWave = System.Convert.ToString(dic["maxWave"]);
			rd.createDate = System.Convert.ToString(dic["createDate"]);
			rd.heroIds = System.Convert.ToString(dic["heroIds"]);
			rd.heroLvs = System.Convert.ToString(dic["heroLvs"]);
			rd.rankNum = System.Convert.ToString(dic["rankNum"]);
			RankUIManager.rankData.Add(rd);
		}

		Destroy(networkMask);
	}

	#endregion

	#region UPDATE

	public static IEnumerator UpdatePlayerInfo(int type, int value, string ids, string lvs){
		GameObject networkMask = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/NetworkRequestMask"));
		
		// value fills the maxWave slot and type the board type; ids and lvs are inserted as given,
		// so callers must pass them already in the server's format.
		WWW www = new WWW(string.Format(updateUrl, UIManager.playerInfo.userid, type, value, ids, lvs));
		yield return www;
		if ( www.error != null )
		{
			Debug.LogError("error:" + www.error);
			Destroy(networkMask);
			yield break;
		}
		
		if ( string.IsNullOrEmpty(www.text) ) {
			Destroy(networkMask);
			yield break;
		}
		
		// The reply is logged but not parsed, so the coroutine finishing does not show whether the
		// server accepted the score.
		Debug.Log(www.text);

		Destroy(networkMask);
	}

	#endregion
}
