/*
 * Loads NextScene in the background with activation held back, and grows the loading bar until its
 * width reaches 1820. Progress below 0.9 maps to a width of 20 + percent * 18, so 0.9 gives 1640.
 * From there the width climbs 2 per frame to 1820, which activates the scene.
 */
using UnityEngine;

/// <summary>
/// 加载界面脚本，显示加载进度
/// </summary>
public class Loading : GameCtrlBase
{
	private AsyncOperation async = null;
	private int progress = 1640;
	
	public static string NextScene = string.Empty;
	
	void Start()
	{
		this["role" + Random.Range(1, 5)].target.gameObject.SetActive(true);
		LoadingScene();
	}
	
	void Update()
	{
		if (async != null)
		{
			if (async.progress < 0.9f)
			{
				this["loading"].Set(20 + (int)(async.progress * 100) * 18);
			}
			else
			{
				progress += 2;
				this["loading"].Set(progress);
				
				if (progress == 1820)
				{
					async.allowSceneActivation = true;
				}
			}
		}
		
		this["loadinglabel"].Set(
			Mathf.Round(
				this["loading"].target.GetComponent<UISprite>().width / 1820f * 100f) + "%");
	}
	
	private void LoadingScene()
	{
		async = Application.LoadLevelAsync(NextScene);
		async.allowSceneActivation = false;
	}
	
	public static void EnterLoadingScene()
	{
		Application.LoadLevel("Loading");
	}
}
