/*
 * Keeps one persistent game-wide object that owns the novel UI root, the save data, ad requests,
 * scene loading, pause handling and the kanban and papyrus lookup tables. gi() creates it on first
 * use, and Awake sets everything up in order: the UI prefab, the localization dictionary, the save
 * file, the JSON tables, then ads. Scene changes go through MyLoadLevel, which shows a loading
 * prefab under the persistent UI and requests an interstitial afterwards. Most queries read
 * mSaveData, which is replaced wholesale by loading or by SetupNamedSave. Update shifts the
 * pause-state history, refreshes NGUI widgets during ease time, clears the Decide wait flag and
 * recomputes the play speed every frame.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using GoogleMobileAds.Api;

/// <summary>
/// Only one instance is meant to exist, on a GameObject named "Global" that survives scene loads;
/// Awake destroys any second copy.
/// </summary>
public class Global : MonoBehaviour {
	/// <summary>
	/// Unity layer indices; the Get...LayerMask helpers turn some of them into bitmasks by shifting
	/// 1 left, so LAYER_UI 5 gives 32.
	/// </summary>
	public const int LAYER_DEFAULT = 0;
	public const int LAYER_UI3D = 8;
	public const int LAYER_PLANE = 9;
	public const int LAYER_UI = 5;
	public const int LAYER_UI_DISABLE = 11;
	public const int LAYER_UI_SHATTER = 12;
	public const int LAYER_FOCUS = 31;

	public const int FRAMERATE_DEFAULT = 30;
	/// <summary>
	/// 1/30, about 0.0333 seconds, used as a fixed per-frame step by GetDeltaTimeWithSpeed and
	/// GetDeltaTimeWithReverseSpeed instead of Time.deltaTime.
	/// </summary>
	public const float INV_FRAMERATE = 1.0f / FRAMERATE_DEFAULT;

	public const int SCREEN_WIDTH_DEFAULT = 1280;
	public const int SCREEN_HEIGHT_DEFAULT = 720;
	/// <summary>
	/// Passed to Advertisement.Initialize at the end of Awake, and only when Unity Ads is not
	/// already initialized.
	/// </summary>
	public const string cUnityAdsGameId = "YOUR_UNITY_ADS_GAME_ID";
	public const string cGooglePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	/// <summary>
	/// Read by RequestBanner and RequestInterstitial when they build new ad objects.
	/// </summary>
	public const string cAdUnitIdBanner        = "YOUR_BANNER_AD_UNIT_ID";
	public const string cAdUnitIdInterstitial  = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	public const int cAdUiSize = 60;

	private static Global instance;
	/// <summary>
	/// Set by OnApplicationQuit; HideBanner checks it so banner teardown is skipped while the app
	/// is quitting.
	/// </summary>
	public static bool isApplicationQuit;
	private static GameObject container;

	// Awake中のGlobal.gi()呼び出し検出用
	private static bool sIsAwakeProcessing = false;
	/// <summary>
	/// Replaced as a whole by LoadSaveData and SetupNamedSave, so code elsewhere should fetch it
	/// through saveData each time rather than keep its own reference.
	/// </summary>
	private SaveData mSaveData;
	public bool mIsMovieMode { get; set; }

	private NovelEngine mPlayingNovelEngine;
	
	/// <summary>
	/// Non-null while a banner exists; RequestBanner compares it with mAdPosition to skip a repeat
	/// request for the same position.
	/// </summary>
	BannerView mBannerView;
	InterstitialAd mInterstitial;
	bool mIsShowInterstitialNextScene;

	AdSize mBannerSize;
	AdPosition mAdPosition;

	/// <summary>
	/// Cached UIWidget list, rebuilt by Update whenever it is null or any cached widget has been
	/// destroyed.
	/// </summary>
	UIWidget[] mSceneWidgets;
	/// <summary>
	/// Seconds left during which Update marks every widget as changed each frame; NotifyUIEaseTime
	/// can only lengthen it.
	/// </summary>
	float mUIEaseTime;
	/// <summary>
	/// Set to true by the wait coroutines and cleared by Update on a Decide press; it is shared, so
	/// a single press ends every wait running at that moment.
	/// </summary>
	bool mIsWaitDecide;

	/// <summary>
	/// True for the whole run of MyLoadLevelIE; MyLoadLevel refuses to start while it is set.
	/// </summary>
	bool mIsMyLoadingLevel;
	public SaveData saveData {
		get { return mSaveData; }
	}

	Transform mUI3DPanel;	// 3D とUIを合成するためのサブ親
	/// <summary>
	/// The "NovelPanel" child of the persistent UIRoot2DNovel; its parent is the root used to find
	/// the 2DCamera and GrayPanel, and to host the loading UI.
	/// </summary>
	Transform mNovelUIPanel;

	/// <summary>
	/// Moved by RequestBanner and HideBanner so it sits clear of the banner.
	/// </summary>
	Transform mFPSPanel;
	DialogPanel mDialogPanel;

	/// <summary>
	/// Counts the stages with a non-empty kanban path; only indices 0 to mKanbanNum-1 exist in
	/// mKanbanIdxToStageNames.
	/// </summary>
	int mKanbanNum = 0;
	// 広告制御
	int mInterstitialRestCount;
	/// <summary>
	/// Recomputed every Update as the product of the three rates below, so values set directly here
	/// would be overwritten.
	/// </summary>
	float mViewPlaySpeed;

	/// <summary>
	/// All three default to 1.0 in Awake; for example a direction rate of 2.0 with a setting rate
	/// of 0.5 gives a view speed of 1.0.
	/// </summary>
	public float mViewPlaySpeedDirectionRate { get; set;}
	public float mViewPlaySpeedSettingRate { get; set;}
	public float mViewPlaySpeedTimeConditionRate { get; set;}

	public bool isDebugDraw {
		get { return mIsDebugDraw; }
	}
	
	bool mIsDebugDraw, mIsDebugPrint, mIsDebugUiOff;

	public bool isDebugUiOff {
		get { return mIsDebugUiOff; }
	}
	bool mIsPatrolMode;

	/// <summary>
	/// Taken in Awake from the GlobalAssetHolder inside the novel UI prefab.
	/// </summary>
	Font mCnZhFont;

	/// <summary>
	/// cSaveDir and cSaveFile are built from persistentDataPath at the start of Awake; the two Alt
	/// paths are filled only by SetupAlterSaveFile, which runs when the primary file is missing.
	/// </summary>
	string cSaveDir;
	string cSaveFile;
	string cSaveFileAlt0;
	string cSaveFileAlt1;

	/// <summary>
	/// eAllStop is given the explicit value 2; code compares only against these two named values.
	/// </summary>
	public enum ePauseState {
		eAllActive,
		eAllStop = 2
	}

	/// <summary>
	/// A three-frame history: Update shifts current into PreFrame and PreFrame into PrePreFrame,
	/// and IsChangePauseState reads all three.
	/// </summary>
	ePauseState mPauseState, mPauseStatePreFrame, mPauseStatePrePreFrame;

	/// <summary>
	/// Name of the scene that was active just before the latest MyLoadLevel started.
	/// </summary>
	string mPreLevel;

	// ********************************************************

	GameObject mLoadingUI;
	Transform mTooltipPanel;
	// About Stage Kanban Dictionary stage_id => res_path
	Dictionary<string, string> mKanbanPaths = new Dictionary<string, string>();
	/// <summary>
	/// Maps a kanban index to its stage ID, filled in stage order by LoadJsonData.
	/// </summary>
	Dictionary<int, string> mKanbanIdxToStageNames = new Dictionary<int, string>();

	// About Stage Papyrus stage_id => papyrusIdx
	Dictionary<string, int> mPapyrusIds = new Dictionary<string, int>();
	

	/// <summary>
	/// On first call it builds a GameObject named "Global" and adds this component; AddComponent
	/// runs Awake before it returns, so instance is still null during Awake. A gi() call made from
	/// inside that Awake hits the flag and gets null instead of creating a second object.
	/// </summary>
	public static Global gi() {

		if (!instance) {
			if( sIsAwakeProcessing ){
				Debug.LogErrorFormat("[Global.gi()] Circular reference is detected!");
				return null;
			}
			container = new GameObject ();
			container.name = "Global";

			sIsAwakeProcessing = true;
			instance = container.AddComponent (typeof(Global)) as Global;
			sIsAwakeProcessing = false;
		}
		return instance;
	}
	public Transform GetNovelPanel() {
		return mNovelUIPanel;
	}
	// ノベルパネルからの相対位置で 2Dカメラを参照できるように
	public Transform GetNovelCamera() {
		// Looks up a sibling named "2DCamera" next to the novel panel, under the same
		// UIRoot2DNovel parent.
		return mNovelUIPanel.parent.FindChild("2DCamera");
	}

	public Transform GetUI3DPanel() {
		// The panel is a plain root object that is not passed to DontDestroyOnLoad, so a scene
		// load can destroy it; Unity's null check on a destroyed Transform makes this recreate it
		// when needed.
		if ( ! mUI3DPanel ) {
			InitUI3DPanel ();
		}
		return mUI3DPanel;
	}
	// 3D とUIを合成するためのパネルを作成
	void InitUI3DPanel() {
				// 3D/UI を同時表示するための親
		GameObject UI3DGO = new GameObject ("UI3DPanel");
		SoldanexVec.LocalAllIdentity( UI3DGO.transform);
		UI3DGO.layer = LAYER_UI3D;
		UI3DGO.transform.localScale = UIUtil.UI3DDefaultScale ();
		mUI3DPanel = UI3DGO.transform;
	}
		
	/// <summary>
	/// The order matters: the save paths must exist before LoadSaveData, the singleton check must
	/// run before any setup, and the save must be loaded before ModifyLoadedSaveIfNeed reads it.
	/// </summary>
	void Awake() {
		cSaveDir  = Application.persistentDataPath + "/save";
		cSaveFile = Application.persistentDataPath + "/save/save.dat";
		// The second instance destroys its own GameObject and returns at once, so none of the
		// setup below runs twice.
		if (instance != null) {
			DestroyImmediate(gameObject);
			return;
		} else {
			DontDestroyOnLoad (this);
		}

		Application.targetFrameRate = FRAMERATE_DEFAULT;

		InitUI3DPanel ();

		// attach ui for novel

		GameObject UiGO = (GameObject)Object.Instantiate( Resources.Load("Prefab/UI/NovelEngine/UIRoot2DNovel") , Vector3.zero, Quaternion.identity );
		UiGO.name = "UIRoot2DNovel";
		GlobalAssetHolder assetHolder = UiGO.transform.Find("AssetHolder").GetComponent<GlobalAssetHolder>();
		mCnZhFont = assetHolder.mCnZhFont;


		mNovelUIPanel = UiGO.transform.FindChild("NovelPanel");
		mDialogPanel = UiGO.transform.Find ("DialogPanel").GetComponent<DialogPanel>();
		InitOverUi (UiGO.transform);
		DontDestroyOnLoad (UiGO);



		// A failed dictionary load is only logged; startup carries on.
		if ( ! MyLocalize.LoadDictionary() ) {
			Debug.LogError ("Cannot load localize dictionary");

		}



		LoadSaveData ();
		// Its return value is ignored here, and the forced language is written to disk only on the
		// next Save.
		ModifyLoadedSaveIfNeed ();

		mViewPlaySpeed = 1.0f;
		mViewPlaySpeedDirectionRate = 1.0f;
		mViewPlaySpeedSettingRate = 1.0f;
		mViewPlaySpeedTimeConditionRate = 1.0f;
		mIsMovieMode = false;

		// Debug drawing starts on in debug builds and off otherwise.
		SetIsDebugDraw( Debug.isDebugBuild );
		mIsDebugUiOff = false;

		// With UpdateAndCheckIsNextShowInterstitial, the first call moves 1 to 0 and returns
		// false, and every call after that returns true.
		mInterstitialRestCount = 1;
		LoadJsonData ();

		if (!Advertisement.isInitialized) {
			Advertisement.Initialize(cUnityAdsGameId);
		}
	}

	/// <summary>
	/// Runs after Awake has built everything, so the first interstitial request is made once the
	/// object is ready.
	/// </summary>
	void Start() {
		// 起動時とそれ以外で広告をかぶらせない
		RequestInterstitial ();

	}

	/// <summary>
	/// Also sets NGUI's debug raycast flag; the per-object debug toggles are pushed only in debug
	/// builds.
	/// </summary>
	void SetIsDebugDraw( bool isDebugDraw ) {
		mIsDebugDraw = isDebugDraw;
		NGUIDebug.debugRaycast = mIsDebugDraw;

		// Collider と UI2D の表示切り替え
		if ( Debug.isDebugBuild ) {
			var UIArray = InterfaceHelper.FindObjects<IUseToggleDebug>( false );
			foreach( var UI in UIArray ) {
				UI.SetDebugMode( mIsDebugDraw );				
			}
		}
	}

	void InitOverUi( Transform overUiRoot ) {
		Transform FPSPanel = overUiRoot.Find ("FPSPanel");
		FPSPanel.gameObject.SetActive (true);

		mFPSPanel = FPSPanel;

	}

	/// <summary>
	/// Unity calls this when the application quits.
	/// </summary>
	void OnApplicationQuit() {
		isApplicationQuit = true;
	}

	/// <summary>
	/// The ease times go on to Loading.SetEaseTime; -1 is the default when the caller gives none. A
	/// call made while a load is running is dropped with a warning.
	/// </summary>
	public void MyLoadLevel(string level, int easeTimeIn = -1, int easeTimeOut = -1 ) {
		if ( IsLoadingLevel() ) {
			Debug.LogWarning("call MyLoadLvel() on other loading. please check IsLoadingLevel()");
			return;
		}
		StartCoroutine (MyLoadLevelIE (level, easeTimeIn, easeTimeOut));
	}

	public string GetPreLevel() {
		return mPreLevel;
	}

	/// <summary>
	/// The steps, in order: record the previous scene, show the loading prefab, wait until it
	/// reports the view is ready, clear the effect cache, load the scene, tell Loading the load has
	/// ended, request an interstitial, and clear the loading flag.
	/// </summary>
	IEnumerator MyLoadLevelIE(string level, int easeTimeIn, int easeTimeOut ) {
		mIsMyLoadingLevel = true;

		mPreLevel = UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name;

        // load loading
		GameObject loadingGo = (GameObject)Object.Instantiate(Resources.Load("Prefab/UI/Loading") , Vector3.zero, Quaternion.identity);
		// Attached under the persistent UI root so the loading screen outlives the scene it
		// covers.
		loadingGo.transform.parent = mNovelUIPanel.parent;

		mLoadingUI = loadingGo;	// remind
		Loading loading = loadingGo.GetComponent<Loading>();


		loading.SetEaseTime( easeTimeIn, easeTimeOut );

		// 命のサイクル　
		//	まず Loading が先に破棄されないよう、新Sceneのロードが終わるまで破棄タイミングを遅らせたい
		while( !loading.IsLoadViewReady() ) {
			yield return new WaitForEndOfFrame();
		}
		// Cleared before LoadScene, while the view is already covered by the loading screen.
		EffectManager.gi().ClearEffectCache();
		UnityEngine.SceneManagement.SceneManager.LoadScene (level);


		loading.LoadEnd();
		// Returns without a new request if an interstitial is already held or NoAd is owned.
		RequestInterstitial();

		mIsMyLoadingLevel = false;
	}

	public bool IsLoadingLevel() {
		return mIsMyLoadingLevel;
	}

	/// <summary>
	/// Returns false only when NoAd is owned, and true otherwise, including when the same position
	/// already has a banner. A request for a different position first destroys the old banner
	/// through HideBanner. Before the first call mBannerView is null, so the first call always
	/// creates a banner.
	/// </summary>
	public bool RequestBanner(AdPosition position) {
		if ( gi().IsDebugPrint() ) {
			Debug.Log ("Ad:" + position.ToString());
		}
		
		if ( saveData.HasItem(eStoreItem.NoAd) ) {
			return false;
		}

		// すでに登録済みの位置と同じならリクエストを放棄する
		if ( mAdPosition == position && mBannerView != null ) {
			return true;
		}

		// バナー広告の表示方法が変更される場合などで
		// アプリケーションで登録した古い AdSize オブジェクトをクリアする必要があります
		if ( mBannerView != null ) {
			HideBanner ();
		}

		// Create a 320x50 banner.
		var adUnitId = cAdUnitIdBanner;
		mBannerSize = AdSize.Banner;
		mBannerView = new BannerView(adUnitId, mBannerSize, position);

		// Create an empty ad request.
		AdRequest request = BuildAdRequest();
		// Load the banner with the request.
		mBannerView.LoadAd(request);


		// 広告の位置に合わせてFPSパネルを移動
		if ( position == AdPosition.Bottom ) {
			mFPSPanel.localPosition = new Vector3( -200, -300, 0);
		} else {
			mFPSPanel.localPosition = new Vector3( -200, -360, 0);
		}

		mAdPosition = position;
		return true;
	}

	/// <summary>
	/// Keeps at most one interstitial at a time. It returns true only when a new load was started,
	/// and false when NoAd is owned or mInterstitial is already set. The close and failure handlers
	/// both clear mInterstitial, which lets the next call start a fresh request.
	/// </summary>
	public bool RequestInterstitial() {
		// 豪華モードUI で リマインド用フラグを適用すると、遷移にもインタースティシャル広告をリクエスト
		// してくるので、フラグ分岐

		if ( gi().saveData.HasItem(eStoreItem.NoAd) ) {
			if ( gi().IsDebugPrint() ) {
				Debug.Log("Cancel Load Ad: Interstitial (has \"NoAd\" )");
			}
			return false;
		}

		if ( mInterstitial != null ) {
			if ( gi().IsDebugPrint() ) {
				Debug.Log("Cancel Load Ad: Interstitial (already loaded.)");
			}
			return false;
		}

		if ( gi().IsDebugPrint() ) {
			Debug.Log( "Load Ad: Interstitial");
		}
		var adUnitId = cAdUnitIdInterstitial;

		// Create an interstitial.
		mInterstitial = new InterstitialAd(adUnitId);
		
		// Create an empty ad request.
		AdRequest request = BuildAdRequest();
		
		// Load the interstitial with the request.
		mInterstitial.LoadAd(request);

		// Called when the user is about to return to the app after tapping on an ad.
		mInterstitial.OnAdClosed += OnAdClosed;
		mInterstitial.OnAdFailedToLoad += OnAdFailedToLoad;

		return true;
	}

	/// <summary>
	/// Destroying and clearing the ad here lets TryShowOrRequestInterstitial or the next scene load
	/// start a fresh request.
	/// </summary>
	void OnAdFailedToLoad(object sender, System.EventArgs e) {
		// ロードに失敗した広告で一度ロードしてしまうと、出会い頭に共通で以降ずっとFailedが起こるので
		// この時点で開放した方が賢い
		mInterstitial.Destroy();
		mInterstitial = null;

	}
	
	/// <summary>
	/// After the user closes the ad it is destroyed and another is requested at once, so one is
	/// loading for the next show.
	/// </summary>
	void OnAdClosed(object sender, System.EventArgs e) {
		// こっちは広告が表示されてユーザーのアクションで閉じたもの..
		// インタースティシャル広告は広告を表示するための入れ物で..これは静的なオブジェクトで
		// closeされても インスタンスは残ってる
		// ここでは Delete して close 出来れば再利用にむけてRequestする狙い

		mInterstitial.Destroy ();
		mInterstitial = null;

		if ( UnityEngine.Debug.isDebugBuild ) {
			Debug.Log ("OnAdClosed.");
		}

		RequestInterstitial();

	}
	
	// Returns an ad request with test devices.
	AdRequest BuildAdRequest() {
		// Registers the simulator and one listed device as test devices before building the
		// request.
		var builder = new AdRequest.Builder();
		return builder.AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice("YOUR_TEST_DEVICE_ID")
				.Build();
	}

	// 問い合わせて、次回に狙いを定める
	public bool UpdateAndCheckIsNextShowInterstitial() {

		if ( saveData.HasItem(eStoreItem.NoAd) ) {
			return false;
		}

		if ( mInterstitialRestCount <= 0 ) {
			mInterstitialRestCount = 0;
			return true;
		}

		mInterstitialRestCount--;
		return false;
	}

	/// <summary>
	/// Three outcomes: with no ad object it starts a request and returns false; with an ad still
	/// loading it returns false; with a loaded ad it shows it and returns true.
	/// </summary>
	public bool TryShowOrRequestInterstitial() {
		if ( gi().saveData.HasItem(eStoreItem.NoAd) ) {
			if ( gi().IsDebugPrint() ) {
				Debug.Log("Cancel Show Ad: Interstitial (has \"NoAd\" )");
			}
			return false;
		}
		if ( mInterstitial == null ) {
			RequestInterstitial();
			return false;
		}
		if ( ! mInterstitial.IsLoaded() ) {
			// リクエストが終わって携帯が返してきません..
			return false;
		}

		mInterstitial.Show ();
		return true;
	}
	public void HideBanner() {
		// Skipped during quit; the existing note above describes errors when closing after the UI
		// has been torn down.
		if ( isApplicationQuit ) {
			return;
		}
		// looks unity's Bug..
		// Global が 破棄されて NGUIRoot 以下を消えた後に close しようとしてエラーにはまる
		// 等とか起こってるみたい, Oncloseに応じないと、まずいんかも..

		if (mBannerView != null) {
			mBannerView.Hide ();
			mBannerView.Destroy ();
			mBannerView = null;
		}
		if ( mFPSPanel != null ) {
			// Puts the FPS panel back at y -360, its position when there is no bottom banner.
			mFPSPanel.localPosition = new Vector3( -200, -360, 0);
		}
	}
					 
	/// <summary>
	/// Creates an empty SaveData if none is loaded, stamps the current time, makes sure the save
	/// directory exists, and serializes with BinaryFormatter through an EncryptionStream wrapped
	/// around the file. It writes only cSaveFile, never the Alt paths. Only IOException is caught
	/// and logged; other exceptions propagate to the caller.
	/// </summary>
	public void Save() {
		if (mSaveData == null) {
			mSaveData = new SaveData ();
		}

		try {
			Debug.LogFormat("Save to :{0}", cSaveFile );
			
			mSaveData.mTimeStamp = System.DateTime.Now;

			if (!Directory.Exists (cSaveDir)) {
				Directory.CreateDirectory (cSaveDir);
			}

			using (var fileStream = File.Open(cSaveFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Delete)) {
				EncryptionStream encryptStream = new EncryptionStream(fileStream);

				FPSPanel.gi().StartSaving();
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				bf.Serialize (encryptStream, mSaveData);
				if (Debug.isDebugBuild) {
					Debug.Log ("Save SaveData.");
				}
			}

		} catch (IOException ex ) {
			Debug.LogException(ex);
		}




	}
	
	/// <summary>
	/// Each mask is 1 shifted by the layer index: UI gives 32, plane 512, shatter 4096.
	/// </summary>
	public static int GetUILayerMask() {
		return 1 << LAYER_UI;
	}
	public static int GetUIShatterLayerMask() {
		return 1 << LAYER_UI_SHATTER;
	}
	public static int GetPlaneLayerMask() {
		return 1<<LAYER_PLANE;
	}

	/// <summary>
	/// Calls into the Android activity through JNI to get the canonical paths of the external files
	/// directory and the internal files directory, each with "/save/save.dat" appended; the using
	/// blocks release the Java references.
	/// </summary>
	void SetupAlterSaveFile() {
		if (Debug.isDebugBuild) {
			Debug.LogFormat("cSaveFile :{0}", cSaveFile );
		}

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using( AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity") ) {
				using( AndroidJavaObject externalFilesDir = activity.Call<AndroidJavaObject>("getExternalFilesDir", null) ) {
					cSaveFileAlt0 = string.Format("{0}/save/save.dat", externalFilesDir.Call<string>("getCanonicalPath") );
					if (Debug.isDebugBuild) {
						Debug.LogFormat("cSaveAlt0 :{0}", cSaveFileAlt0 );
					}
				}
				using( AndroidJavaObject filesDir = activity.Call<AndroidJavaObject>("getFilesDir") ) {
					cSaveFileAlt1 = string.Format("{0}/save/save.dat", filesDir.Call<string>("getCanonicalPath") );
					if (Debug.isDebugBuild) {
						Debug.LogFormat("cSaveAlt1 :{0}", cSaveFileAlt1 );
					}
				}
			}
		}
	}

	/// <summary>
	/// Tries cSaveFile first, then cSaveFileAlt0, then cSaveFileAlt1, and reads only the first file
	/// that exists. If none exists, the fresh SaveData made at the top stays in place. Exceptions
	/// from File.Open or Deserialize are not caught here and reach Awake.
	/// </summary>
	void LoadSaveData() {
		if (mSaveData == null) {
			mSaveData = new SaveData ();
		}

		if (File.Exists (cSaveFile)) {
			using (var fileStream = File.Open(cSaveFile, FileMode.Open)) {
				EncryptionStream encryptStream = new EncryptionStream(fileStream);

				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				mSaveData = (SaveData)bf.Deserialize (encryptStream);
				if (Debug.isDebugBuild) {
					Debug.Log ("Load SaveData saved at: " + mSaveData.mTimeStamp.ToString ());
				}
			}
		} else {
			// The Alt paths are resolved only in this branch, so they stay null whenever the
			// primary file exists.
			SetupAlterSaveFile();

			if (File.Exists (cSaveFileAlt0)) {
				using (var fileStream = File.Open(cSaveFileAlt0, FileMode.Open)) {
					EncryptionStream encryptStream = new EncryptionStream(fileStream);

					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
					mSaveData = (SaveData)bf.Deserialize (encryptStream);
					if (Debug.isDebugBuild) {
						Debug.Log ("Load SaveData saved at: " + mSaveData.mTimeStamp.ToString ());
					}
				}
			} else if (File.Exists (cSaveFileAlt1)) {
				using (var fileStream = File.Open(cSaveFileAlt1, FileMode.Open)) {
					EncryptionStream encryptStream = new EncryptionStream(fileStream);

					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
					mSaveData = (SaveData)bf.Deserialize (encryptStream);
					if (Debug.isDebugBuild) {
						Debug.Log ("Load SaveData saved at: " + mSaveData.mTimeStamp.ToString ());
					}
				}
			}
		}
	}

	/// <summary>
	/// Forces the language to CnZh whatever was saved and returns true when it changed something.
	/// </summary>
	bool ModifyLoadedSaveIfNeed() {
		// プロダクト処理:言語を中文に強制する
		if ( mSaveData.mLanguage != eLanguage.CnZh) {
			Debug.Log( "non-chinese save data Loaded. change lang to chinese." );
			mSaveData.mLanguage = eLanguage.CnZh;
			return true;
		}
		return false;
	}


	// セーブファイルが読みこまれる前に呼ばれるとマージされるので
	// 外部から SaveData に直接触るのはやめる
	public  int GetNovelPathReadCounts( string name ) {
		if ((!string.IsNullOrEmpty(name)) && mSaveData.mNovelPathReadCounts.ContainsKey(name)) {
			return mSaveData.mNovelPathReadCounts[name];
		}
		return 0;
	}

	/// <summary>
	/// Every call writes the whole save file to disk at once.
	/// </summary>
	public void SetNovelPathReadCounts( string name, int val ) {
		mSaveData.mNovelPathReadCounts[name] = val;
		Save ();
	}



	/// <summary>
	/// The pause history shift comes first, so IsChangePauseState reads states from earlier frames
	/// consistently for the rest of this frame.
	/// </summary>
	void Update() {
		
		// In release builds debug drawing is forced off on every frame.
		if ( ! Debug.isDebugBuild ) {
			SetIsDebugDraw( false );
		}

		// If SetPauseState runs after this Update in frame N, IsChangePauseState is true for the
		// rest of frame N because current differs from PreFrame. It stays true in frame N+1
		// because PreFrame differs from PrePreFrame, and becomes false in frame N+2.
		mPauseStatePrePreFrame = mPauseStatePreFrame;
		mPauseStatePreFrame = mPauseState;
		
		if( mUIEaseTime > 0.0f ) {
			// 各シーンでインスタンスが消されて、ないものにならないか..?
			if ( mSceneWidgets == null ) {
				mSceneWidgets = (UIWidget[])Object.FindObjectsOfType(typeof(UIWidget));
			} else {
				// Any destroyed entry, such as one left over from an unloaded scene, triggers a
				// fresh scan of all UIWidgets.
				foreach( var w in mSceneWidgets ) {
					if ( w == null || w.gameObject == null ) {
						mSceneWidgets = (UIWidget[])Object.FindObjectsOfType(typeof(UIWidget));
					}
				}
			}
			// MarkAsChanged makes NGUI rebuild each widget's geometry; the existing note above
			// explains why this is kept up for a few frames.
			foreach( var w in mSceneWidgets ) {
				w.MarkAsChanged();
			}
			// Counts down in real frame time, so 0.5 seconds lasts about 15 frames at 30 fps.
			mUIEaseTime -= Time.deltaTime;
		}

		// Debug-build shortcut: Q saves at once and plays the success sound as confirmation.
		if ( Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Q) ) {
			Global.gi().Save();
			AudioManager.gi().PlaySuccessSE();
		}

		// Clearing the flag ends WaitForDecideCR and WaitOrDecideCR the next time they resume.
		if( mIsWaitDecide && Input.GetButtonDown("Decide") ) {
			mIsWaitDecide = false;
		}


		// FullSpeedNovel
		{
			// Cancel PlaySpeeds
			float viewSpeed = mViewPlaySpeedDirectionRate * mViewPlaySpeedTimeConditionRate * mViewPlaySpeedSettingRate;

			// NovelEngine::Advance では発生しないので..
			// NovelEngine::Advance は Unity標準 の Script Update つまり UpdateData で動くなあ..
			// deltatime が足りないのを対応しないとまっくら..
			if( Input.GetKey(KeyCode.LeftShift) ) {
				if ( Debug.isDebugBuild && Input.GetKey(KeyCode.LeftControl) ) {
					viewSpeed *= 1.0f;
				} else {
					viewSpeed *= 1.0f;
				}
			}

			mViewPlaySpeed = viewSpeed;

			// DebugDraw
			if ( Debug.isDebugBuild &&  Input.GetKeyDown(KeyCode.U) ) {
				Debug.Log ("Toggle Debug Draw");
				SetIsDebugDraw(!mIsDebugDraw);
			}
		}
	}

	/// <summary>
	/// Acts only when the state changes and returns whether it did. It pauses or plays every
	/// ParticleSystem, and every looping AudioSource except those on GameObjects named "model",
	/// that FindObjectsOfType returns. On resume, Play is called on every matching source, not only
	/// the ones paused earlier.
	/// </summary>
	public bool SetPauseState( ePauseState pauseState ) {
		if ( mPauseState != pauseState) {
			
			ParticleSystem[] UsesParticles = (ParticleSystem[])Object.FindObjectsOfType(typeof(ParticleSystem));
			
			foreach ( ParticleSystem particle in UsesParticles ) {
				if ( pauseState == ePauseState.eAllStop ) {
					particle.Pause();
				} else {
					particle.Play();
				}
			}
			
			AudioSource[] UsesSounds = (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource));
			
			foreach( AudioSource sound in UsesSounds ) {
				if ( sound.loop && sound.gameObject.name != "model" ) {	// モデル(呼吸)サウンドを例外
					if ( pauseState == ePauseState.eAllStop ) {
						sound.Pause();
					} else {
						sound.Play();
					}
				}
			}
			// Animation は各Script から

			mPauseState = pauseState;
			return true;
		}
		return false;
	}

	public ePauseState GetPauseState() {
		return mPauseState;
	}

	/// <summary>
	/// True during the frame a change happens and the frame after it; see the trace in Update.
	/// </summary>
	public bool IsChangePauseState() {
		return ( ( mPauseState != mPauseStatePreFrame ) || ( mPauseStatePreFrame != mPauseStatePrePreFrame ) );
	}

	public void SetPlayingNovelEngine( NovelEngine playingNovelEngine ) {
		mPlayingNovelEngine = playingNovelEngine;
	}

    public NovelEngine GetPlayingNovelEngine()
    {
        return mPlayingNovelEngine;
    }
	
	// NGUI キャッシュのリフレッシュと数フレームの Update() を維持する
	//	カメラのアップデートを更新、もしくはローカルポジションの
	//	カメラが移動してない場合に頂点を更新するために
	// http://www.tasharen.com/forum/index.php?topic=6666.0
	//　で示唆のあったやりかた
	public void NotifyUIEaseTime( float time ) {
		// Keeps the longer of the two times: with 0.3 left, a call with 0.2 leaves 0.3, while a
		// call with 1.0 raises it to 1.0.
		mUIEaseTime = Mathf.Max( time, mUIEaseTime );
	}

	public float GetViewPlaySpeed() {
		return mViewPlaySpeed;
	}

	// 再生速度を考慮した１フレームの割合
	public float GetDeltaTimeWithSpeed() {
		// At speed 2 this gives 2/30, about 0.0667, and the reverse form gives 1/60, about 0.0167.
		// If any rate is 0 the speed is 0, and float division makes the reverse form infinite
		// rather than throwing.
		return INV_FRAMERATE * GetViewPlaySpeed ();
	}
	
	// 再生速度を考慮した１フレームの割合
	public float GetDeltaTimeWithReverseSpeed() {
		return INV_FRAMERATE / GetViewPlaySpeed ();
	}

	//　一般的用途: MenuButton で待つ とか (インターバルがないと次を一瞬で押しちゃう)
	public Coroutine WaitForDecide() {
		return StartCoroutine(WaitForDecideCR());
	}
	IEnumerator WaitForDecideCR() {
		mIsWaitDecide = true;
		while( mIsWaitDecide ) {
			yield return new WaitForEndOfFrame();
		}
	}

	public Coroutine WaitOrDecide( float waitSec = -1.0f ) {
		return StartCoroutine( WaitOrDecideCR(waitSec) );
	}

	// 複数待ち時間が重なる場合に呼び出しがめんどくさいので..
	public Coroutine WaitForSeconds( float waitSec ) {
		return StartCoroutine ( WaitIE( waitSec ) );
	}
	/// <summary>
	/// Yields once per frame for the count Util.Count returns; a count of 0 or less ends at once.
	/// For example, a count of 3 gives three end-of-frame yields.
	/// </summary>
	IEnumerator WaitIE( float waitSec = -1.0f ) {
		
		int count = Util.Count(waitSec);
		while( count > 0 ) {
			yield return new WaitForEndOfFrame();
			count--;
			if ( count <= 0 ) {
				break;
			}
		}
	}

	/// <summary>
	/// Ends on a Decide press or after the counted frames, whichever comes first; for example, a
	/// count of 2 breaks after the second yield. With a count of 0 or less, only Decide ends it. A
	/// timed exit leaves mIsWaitDecide true until the next Decide press.
	/// </summary>
	IEnumerator WaitOrDecideCR( float waitSec = -1.0f ) {
		
		int count = Util.Count(waitSec);
		mIsWaitDecide = true;
		while( mIsWaitDecide ) {
			yield return new WaitForEndOfFrame();
			// 待ち時間がない場合は Qで抜ける
			if ( count > 0 ) {
				count--;
				if ( count == 0 ) {
					break;
				}
			}
		}
	}


	/// <summary>
	/// Places the panel at the mouse position and lets both axes pick their alignment
	/// automatically.
	/// </summary>
	public void SetTooltipPanel( GameObject panel ) {
		Vector3 pos = Input.mousePosition;
		SetTooltipPanel(panel, pos, eAlignH.eAuto, eAlignV.eAuto);
	}
	/// <summary>
	/// Drops any previous tooltip, reparents the new one under the novel panel and resets its local
	/// transform. Auto alignment chooses right or left, and top or bottom, by which half of the 2D
	/// camera's viewport the point falls in. The offset on each axis is half the panel size
	/// multiplied by the negated integer value of the chosen alignment enum.
	/// </summary>
	public void SetTooltipPanel( GameObject panel, Vector3 fromScreenPos, eAlignH alignH = eAlignH.eAuto, eAlignV alignV = eAlignV.eAuto ) {
		
		ReleaseTooltipPanel ();
		
		// due to "ParticleSystem.pause" called from TooltipPanel.cs:OnShown, we have to create TooltipPanel from Global.
		// duu to ParticleSystem.pause to effect Particle container too, com, we can't create Tooltip.cs in controller owner
		//  (DivingBoard/DialogPanel.cs can't create particle effect)

		panel.transform.parent = GetNovelPanel();
		
		SoldanexVec.LocalAllIdentity (panel.transform);

		Vector2 panelSize = panel.GetComponent<TooltipPanel>().GetSize();
		Vector3 panelOffset = new Vector3( panelSize.x/2, panelSize.y/2, 0 );

		// マウス位置によって動的にカーソルデザインを決めたいのは素直なのでは
		Camera appCamera = GetNovelCamera().GetComponent< Camera >();
		
		Vector3 viewCursorPos = appCamera.ScreenToViewportPoint( fromScreenPos );

		if ( alignH == eAlignH.eAuto ) {
			if ( viewCursorPos.x > 0.5f ) {
				alignH = eAlignH.eRight;
			}else {
				alignH = eAlignH.eLeft;
			}
		}
		
		if ( alignV == eAlignV.eAuto ) {
			if ( viewCursorPos.y > 0.5f ) {
				alignV = eAlignV.eTop;
			}else {
				alignV = eAlignV.eBottom;
			}
		}


		panelOffset = new Vector3 (
			-(int)alignH*panelOffset.x,
			-(int)alignV*panelOffset.y,
			panelOffset.z );
		
		
		
		// The panel starts at zero scale on the cursor point: screen to world through the 2D
		// camera, then into the novel panel's local space. SoldanexAnim.SetNextPosRotScale is then
		// given the offset position and unit scale as targets.
		panel.transform.localScale = new Vector3 (0, 0, 1);
		// 小さい状態で親であるパネルのスペースで表示.. rootにつけると広いスペースに表示'される'
		panel.transform.localPosition = GetNovelPanel().InverseTransformPoint( appCamera.ScreenToWorldPoint(fromScreenPos) );

		SoldanexAnim.SetNextPosRotScale (panel, panel.transform.localPosition + panelOffset, panel.transform.localRotation, Vector3.one, 0.1f, 0.0f);
		mTooltipPanel = panel.transform;
	}

	public void ReleaseTooltipPanel() {
		// Destroy takes effect at the end of the frame; the field is not cleared, but Unity's
		// check reads false once the object is gone.
		if ( mTooltipPanel ) {
			Destroy( mTooltipPanel.gameObject );
		}
	}

	// 周りの布いてあるBlockerへの伝達は GlobalController が担当する
	public void SetGrayBack( bool isGrayBackUse ) {
		// Found by path under the UI root and toggled by enabling or disabling the sprite
		// component only.
		GetNovelPanel().parent.FindChild ("GrayPanel/GrayBack")
			.GetComponent<UISprite> ().enabled = isGrayBackUse;
	}

	// ペーパークラフトのページめくり等に使うタイプ
	public void WaitPlayOnceRelativeAnimation( GameObject go, AnimationState waitAnimation ) {
		StartCoroutine( WaitPlayOnceRelativeAnimationCR( go, waitAnimation) );
	}

	/// <summary>
	/// Polls every 0.03 seconds until normalizedTime reaches 1. StopOnceRelativeAnimation is called
	/// only if the state was never disabled or destroyed along the way.
	/// </summary>
	IEnumerator WaitPlayOnceRelativeAnimationCR( GameObject go, AnimationState waitAnimation) {
		bool isInterrupted = false;
		
		while ( waitAnimation.normalizedTime < 1.0f ) {
			// アニメーションが止まったら..処理も止める
			if ( ! waitAnimation.enabled ) {
				isInterrupted = true;
				break;
			}
			yield return new WaitForSeconds(0.03f);
			
			// 消されてたら
			if ( !waitAnimation ) {
				isInterrupted = true;
				break;
			}
		}

		// 最後まで待った
		if ( !isInterrupted ) {
			AnimationManager.StopOnceRelativeAnimation ( go );
		}
	}

	// ---- mFlags アイテム の set/get呼び出し方の統一化
	public string GetStageName() {
		return UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name;
	}

	public string GetLanguageStr() {
		return mSaveData.GetLanguageStr();
	}

	public int GetLangIdx() {
		return (int)mSaveData.mLanguage;
	}
	/// <summary>
	/// Only changes the value in memory and reports whether it changed; it neither saves nor calls
	/// BroadcastLangChanged.
	/// </summary>
	public bool TryChangeLanguage( eLanguage lang ) {
		if ( saveData.mLanguage == lang ) {
			return false;
		}
		
		saveData.mLanguage = lang;
		return true;
	}

	public int GetMovieNum() {
		// A fixed total of 3, used as the loop bound in CalcMovieViewNum and as the movie total in
		// the share text.
		return 3;
	}
	public int GetKanbanNum() {
		return mKanbanNum;
	}

	public string GetKanbanStageName(int kanban_idx ) {
		// An index outside 0 to mKanbanNum-1 throws KeyNotFoundException.
		return mKanbanIdxToStageNames[kanban_idx];
	}
	
	public bool IsReadKanban( int kanban_idx ) {
		string stageName = GetKanbanStageName (kanban_idx);
		return saveData.IsKanbanRead (stageName);
	}
	/// <summary>
	/// Resolves index to stage ID, stage ID to resource path, then loads that path through
	/// MyLocalize.
	/// </summary>
	public string LoadKanbanText( int kanban_idx ) {

		string stageName = GetKanbanStageName (kanban_idx);
		string kanbanPath = mKanbanPaths [stageName];

		return MyLocalize.LoadText (kanbanPath);
	}
    
    public TextAsset LoadCreditText()
    {
        return Resources.Load<TextAsset>("Localization/Text/Common/Credit");
    }
    
	// ----
	public void ApplyPrivilege() {
		for( int i = 0; i < (int)eStoreItem.Num; i++ ) {
			saveData.EnableItem ((eStoreItem)i);
		}
	}

	public DialogPanel GetDialogPanel() {
		return mDialogPanel;
	}

	// ゲーム開発支援メニューから各セーブパターンを呼び出す
	public bool SetupNamedSave( string name ) {
		if( ! Debug.isDebugBuild ) {
			Debug.LogErrorFormat("Unreachable code. SetupNamedSave({0})", name);
			return false;
		}

		// 数値割り当て方はリソース命名限界文字数とにらんでこれくらいがベターかと
		var MenuNameToFileName = new Dictionary<string, string>();
		MenuNameToFileName ["0"] = "Init"; // 初期状態3回スキップ直後
		MenuNameToFileName ["9"] = "AllComplete"; // すべてアンロック済み状態
		MenuNameToFileName ["1"] = "L1"; // Level1が未クリアのセーブデータ
		MenuNameToFileName ["2"] = "L2"; // Level2が未クリアのセーブデータ
		MenuNameToFileName ["3"] = "L3"; // Level3が未クリアのセーブデータ

		if (MenuNameToFileName.ContainsKey (name)) {
			mSaveData = SaveData.MakeNamedSave (MenuNameToFileName [name]);
		}else {
			Debug.LogWarningFormat (this, "Cannot Find {0} savedata.", name);
		}
		
		ReloadCurrentScene();
		return true;
	}
	
	/// <summary>
	/// Returns true even when MyLoadLevel ignores the call because a load is already running.
	/// </summary>
	public bool ReloadCurrentScene() {
		MyLoadLevel (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name );
		return true;
	}

	public void ApplyQualitySettings() {
		Settings curSettings = Global.gi().saveData.mSettings;
		eQualityLevel level = curSettings.GetQualityLevel();
		// The eQualityLevel value is used directly as Unity's quality level index.
		UnityEngine.QualitySettings.SetQualityLevel((int)level);
	}

	// グラフィック向上ラインかどうか
	public bool IsQualityGrEq( eQualityLevel level ) {
		return ( Global.gi().saveData.mSettings.GetQualityLevel() >= level);
	}

	/// <summary>
	/// For each product stage, in StageList order, it looks the stage up in the kanban JSON's
	/// "Dic". A missing stage is skipped with a warning. A stage with an empty path is stored but
	/// gets no index. For example, stages A, B, C with paths "x", "", "y" give mKanbanNum 2 with
	/// index 0 for A and 1 for C. Add throws if StageList repeats a stage ID.
	/// </summary>
	void LoadJsonData() {
		
		// 看板パスのデーターをロード
		TextAsset kanbanInfo = Resources.Load<TextAsset> ("SystemData/KanbanInfo");
		string kanbanJsonStr = kanbanInfo.text;

		
		var kanbanData = MiniJSON.Json.Deserialize(kanbanJsonStr) as Dictionary<string, object>;
		var kanbanDic = (Dictionary<string, object>)kanbanData ["Dic"];

		mKanbanPaths = new Dictionary<string, string>();
		mKanbanIdxToStageNames = new Dictionary<int, string> ();
		mKanbanNum = 0;
		for (int i = 0; i < StageList.GetProductStageNum (); i++) {
			string stageId = StageList.GetStageID (i);

			// 看板のないステージがある...かな
			if( ! kanbanDic.ContainsKey (stageId) ) {
				Debug.LogWarningFormat( "stage:{0} has no kanban path info. please patrol.", stageId);
				continue;
			}

			string kanbanPath = (string)kanbanDic [stageId];

			mKanbanPaths.Add (stageId, kanbanPath);

			// empty 看板 はインデックス付けしない
			if (!string.IsNullOrEmpty( kanbanPath )) {
				// index -> stageName
				mKanbanIdxToStageNames[mKanbanNum] = stageId;
				mKanbanNum++;
			}
		}

		
		// パピルスのID付けデータをロード
		TextAsset papyrusInfo = Resources.Load<TextAsset> ("SystemData/PapyrusInfo");
		string papyrusJsonStr = papyrusInfo.text;

		
		var papyrusData = MiniJSON.Json.Deserialize(papyrusJsonStr) as Dictionary<string, object>;
		var papyrusDic = (Dictionary<string, object>)papyrusData ["Dic"];
		
		mPapyrusIds = new Dictionary<string, int>();
		foreach( string key in papyrusDic.Keys ) {
			// MiniJSON returns whole numbers as long, so the value is unboxed as long before it is
			// narrowed to int.
			long num = (long)papyrusDic[key];
			mPapyrusIds.Add( key, (int)num );
		}

		// Duplicate ids are only logged, not removed: with a:1, b:2, c:1, the error names c
		// against a and both entries stay in mPapyrusIds.
		List<KeyValuePair<string, int>> checkList = new List<KeyValuePair<string, int>> ();
		foreach( KeyValuePair<string, int> pair in mPapyrusIds ) {
			bool isDuplicatePair = checkList.Exists( x => x.Value == pair.Value );
			if (isDuplicatePair) {
				var existsPair = checkList.Find(x => x.Value == pair.Value);
				Debug.LogErrorFormat("duplecate papyrus at {0}:{1}, {2}:{3}", existsPair.Key, existsPair.Value, pair.Key, pair.Value);
				
			}
			checkList.Add( pair);
		}
	}

	// スキップ　は含まない
	public bool IsAllCompleteStage( string stage_name ) {
		
		// クリアしている
		if ( !(saveData.IsClearLevel(stage_name))) {
			return false;
		}
		// 豪華の未看板
		if (IsExistKanban(stage_name) && ! IsReadKanban(stage_name)) {
			return false;
		}
		// 通常の未取得
		if (IsExistPapyrus(stage_name) && ! IsHasPapyrus(stage_name)) {
			return false;
		}

		return true;
	}
	
	public bool IsExistPapyrus(string stage_name) {
		return mPapyrusIds.ContainsKey (stage_name);
	}
	public bool IsHasPapyrus(string stage_name) {
		// The indexer throws if the stage has no papyrus entry, so IsExistPapyrus should be
		// checked first, as IsAllCompleteStage does.
		int papyrus_id = mPapyrusIds [stage_name];

		ePapyrusName nameIdx;
		int nameIdx_stageIdx;
		Papyrus.IdToNameIdx ( papyrus_id, out nameIdx, out nameIdx_stageIdx );
		return saveData.IsHasPapyrus ( nameIdx, nameIdx_stageIdx );
	}
	public bool IsExistKanban(string stage_name) {
		// False both for stages with no entry and for stages whose kanban path is empty.
		return mKanbanPaths.ContainsKey (stage_name) && !string.IsNullOrEmpty (mKanbanPaths[stage_name]);
	}
	public bool IsReadKanban(string stage_name) {
		return saveData.IsKanbanRead(stage_name);
	}
	
	public bool IsPatrolMode() {
		return mIsPatrolMode;
	}

	public bool IsMovieOpen( MovieItem movie ) {
		// Opening is always open, the other two depend on a listed stage being cleared or skipped,
		// and any other value gives false.
		switch( movie ) {
		case MovieItem.Opening:
			return true;
		case MovieItem.Ending:
			return saveData.IsClearOrSkipped("EndingLevel");
		case MovieItem.EndingAfter:
			return saveData.IsClearOrSkipped("juggling_difficult" );
		}

		return false;
	}

	public int CalcPapyrusHasCount() { 

		// Walks every papyrus id from 0 to the total minus 1, converts each to a name and index,
		// and counts those held.
		int num = Papyrus.GetPapyrusTotalSize();
		int result = 0;
		for( int i = 0; i < num; i++ ) {
			ePapyrusName name;
			int papyrus_idx;
			Papyrus.IdToNameIdx( i, out name, out papyrus_idx);

			if (saveData.IsHasPapyrus( name, papyrus_idx  )) {
				result++;
			}
		}
		return result;
	}
	
	public int CalcKanbanHasCount() {
		
		int num = GetKanbanNum();
		int result = 0;
		for( int i = 0; i < num; i++ ) {
			string stageName = GetKanbanStageName(i);
			if(saveData.IsKanbanRead(stageName)) {
				result++;
			}
		}
		return result;
	}
	
	public int CalcMovieViewNum() {
		
		int num = GetMovieNum();
		int result = 0;
		for( int i = 0; i < num; i++ ) {
			if (IsMovieOpen((MovieItem)i)) {
				result++;
			}
		}
		return result;
	}
	
	public int CalcClearLevelNum() {
		int clear = 0;
		for( int i = 0, max = StageList.GetProductStageNum(); i < max; i++ ) {
			if (saveData.IsClearLevel(i)) {
				clear++;
			}
		}
		return clear;
	}

	public bool IsDebugPrint() {
		return mIsDebugPrint;
	}

	public void ShareCollection() {
		
		// The share text takes its values in pairs of held and total: papyrus, kanban, movies, and
		// cleared stages against the open count. An open max index of 4 gives a stage total of 5.
		int playableMaxStageIdx = gi().CalcOpenMaxLevelIdx();
		
		string sharePhrase = string.Empty;
		sharePhrase += string.Format(
			LC.Label("Share_Collection"),
			gi().CalcPapyrusHasCount(),
			Papyrus.GetPapyrusTotalSize(),
			gi().CalcKanbanHasCount(),
			gi().GetKanbanNum(),
			gi().CalcMovieViewNum(),
			Global.gi().GetMovieNum(),
			gi().CalcClearLevelNum(),
			playableMaxStageIdx + 1 );
		
		Share( sharePhrase );
	}
	
	public void Share( string msg ) {
		string tag = LC.Label ("Share_HashTag");
		string url = LC.Label ("Share_AppUrl");
		// A message "abc" with tag "t" becomes "abc #t"; the URL is passed separately.
		msg = msg  + " " + "#" + tag;
		
		SocialConnector.SocialConnector.Share (msg, url);
	}
	
	/// <summary>
	/// The bound is exclusive, so 3 checks stages 0, 1 and 2.
	/// </summary>
	public int CalcClearLevelInRange( int max_stage_idx ) {
		int clear = 0;
		for( int i = 0; i < max_stage_idx; i++ ) {
			if (saveData.IsClearLevel(i)) {
				clear++;
			}
		}
		return clear;
	}

	/// <summary>
	/// Stage 0 is always open, and each later stage opens when the one before it is cleared or
	/// skipped. The loop stops at the first closed stage. For example, 0 cleared, 1 skipped and 2
	/// untouched gives 2. With no stages it returns 0.
	/// </summary>
	public int CalcOpenMaxLevelIdx() {
		int result = 0;
		
		for (int iLevel = 0; iLevel < StageList.GetProductStageNum (); iLevel++) {
			string levelId = StageList.GetStageID (iLevel);
			bool isLevelOpen = (iLevel == 0);
			if( ! isLevelOpen ) {
				string prevLevelId = StageList.GetStageID(iLevel-1);
				isLevelOpen |= ( gi().saveData.IsClearOrSkipped(prevLevelId) );
			}
			
			if ( isLevelOpen ) {
				result = iLevel;
			}else {
				break;
			}
		}
		return result;
	}

	public void BroadcastLangChanged() {
		// Reapplies localization to every LabelLocalizer that FindObjectsOfType returns, which
		// covers active objects only.
		LabelLocalizer[] UseLocalize = (LabelLocalizer[])Object.FindObjectsOfType(typeof(LabelLocalizer));
		
		foreach( var plate in UseLocalize ) {
			plate.ApplyLocalize();
		}
	}

	public Font GetCnZhFont() {
		return mCnZhFont;
	}
	
	public bool IsNeedCnZhFont() {
		return saveData.mLanguage == eLanguage.CnZh;
	}

	/// <summary>
	/// Uses Unity's immediate-mode GUI, so it must be called from an OnGUI method. The save buttons
	/// stack 40 pixels apart from y 120 to 280. The ad toggle sits 50 below the last one at 330.
	/// </summary>
	public void ShowSaveControlGui() {
		// とりあえず動いていればいい感じ...

		int proto_x = 30;
		int proto_y = 120;
		int proto_offset = 40;

		// シーンはいじらないのが部署コンセンサス -> Saveデータ切り替えに
		if(GUI.Button( new Rect(proto_x, proto_y, 100,30), "Save Reset") ) {
			Global.gi().SetupNamedSave("0");
		}
		proto_y += proto_offset;
		if(GUI.Button( new Rect(proto_x, proto_y, 100,30), "From B") ) {
			Global.gi().SetupNamedSave("1");
		}
		proto_y += proto_offset;
		if(GUI.Button( new Rect(proto_x, proto_y, 100,30), "From C") ) {
			Global.gi().SetupNamedSave("2");
		}
		proto_y += proto_offset;
		if(GUI.Button( new Rect(proto_x, proto_y, 100,30), "From Ex") ) {
			Global.gi().SetupNamedSave("3");
		}
		proto_y += proto_offset;
		if(GUI.Button( new Rect(proto_x, proto_y, 100,30), "All Comp") ) {
			Global.gi().SetupNamedSave("9");
		}

		// debug消しきれないのが..
		proto_y +=proto_offset + 10;
		// The label reads "Invalid Ads" while NoAd is not owned; pressing it flips NoAd and
		// reloads the scene.
		string adsText = !saveData.HasItem (eStoreItem.NoAd) ? "Invalid Ads" : "Valid Ads";
		if(GUI.Button( new Rect(proto_x, proto_y, 100,30), adsText)) {
			if ( saveData.HasItem (eStoreItem.NoAd)) {
				saveData.DisableItem(eStoreItem.NoAd);
			} else {
				saveData.EnableItem(eStoreItem.NoAd);
			}

			// シーン完全に破棄された後でないと新規広告要素が追加されない..
			Global.gi().ReloadCurrentScene();
		}
	}

	public enum eBuildType {
		NORMAL,
	}

	
}
