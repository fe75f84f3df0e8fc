/*
 * Holds static game state shared across scenes and routes ad, banner and exit requests to the
 * Android class org.roid.sharp.ILBridge. Most members are static, so callers use them without an
 * instance. GetInstance creates a persistent GGManager object only when none has registered yet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GGManager : MonoBehaviour {

	public static GGManager instance;
	public  static int wudian = 0;
	public  static bool isFirst = true;
	public static string message;
	public static bool isTest = true;
	public static System.Action vCallBack;
	private void Start() {
		Log("GGManager--Start");
		instance = this;
	}


	/// <summary>
	/// Shows an interstitial by chance. Random.Range(0, 10) gives 0 to 9, so with placement 1 the limit
	/// of 5 passes on half the draws. Any other placement keeps the limit at 10 and always shows.
	/// </summary>
	public static void showAD(int placement) {
        Log("showAD" + placement);

        int rateValue = 10;
		if (placement == 1) {
			rateValue = 5;
		}

		if (Random.Range(0, 10) < rateValue) {
			AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
			jc.CallStatic("mediaLoadInter");
        }
    }

	public static  bool canShowbanner = true;
    /// <summary>
    /// Queries the host flag once: isFirst turns false before the call, so later calls return at
    /// once and keep the first wudian value.
    /// </summary>
    public static void getwudian() {
		if (!isFirst) {
			return;
		}
		isFirst = false;
		AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
		int flag =  jc.CallStatic<int>("getMediaFlag");
		Debug.Log("getFlag." + flag);
		wudian = flag;
	}

	public static void Log(string message) {
		Debug.Log("ly --------------" + message);
    }

	public static GGManager GetInstance() {
		if (instance == null) {
			Log("GGManager--创建控制类");
			GameObject gameObject = new GameObject();
			gameObject.AddComponent<GGManager>();
			gameObject.name = "GGManager";
			gameObject.SetActive(true);
			DontDestroyOnLoad(gameObject.gameObject);
			return gameObject.GetComponent<GGManager>();
        } else {
			return instance;
		}
	}





    public static bool isLoginSuccess;



    /// <summary>
    /// 首次进入游戏关卡
    /// </summary>
    public static bool isTutorial;

    public static bool notFirstInGame = false;





    public static void FindObj(string message) {
    }

    void sFindObj() {
	}

    void Update() {
		// On Android the back button arrives as Escape, and the current activity is handed to the
		// bridge's exit method.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
			AndroidJavaClass jc1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			jc.CallStatic("exit", jc1.GetStatic<AndroidJavaObject>("currentActivity"));
		}
	}

	public static bool isShowingBanner;

	/// <summary>
	/// Credits a watched ad to the daily quest stats and the roulette, then runs vCallBack.
	/// vCallBack must be set first, or Invoke throws a NullReferenceException.
	/// </summary>
	void videoSuccess() {
		Log("videoSuccess");
        DailyQuestData.Instance.AddStatistic(DailyStatName.watchAds, 1);

        Ragdoll.Roulette.RouletteModManager.instance.OnAdsShowed();
        vCallBack.Invoke();
	}

    public static void hideBanner() {
        AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc.CallStatic("mediaHideBanner");
    }

    public static void showBannerAds(bool isTop) {
        AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc.CallStatic("mediaLoadBanner", isTop);
    }


}
