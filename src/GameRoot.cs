/*
 * Persistent hub that exposes the game's managers through static accessors. On enable it registers
 * itself, survives scene loads and loads saved preferences. Initialization then runs one frame
 * later: game, then sound, and after a fixed step it switches to the menu state.
 */
using UnityEngine;
using System.Collections;

public class GameRoot : MonoBehaviour {

	#region STATIC VARIABLES
	static GameRoot _instance = null;
	public static GameRoot instance { get { return _instance; } private set { _instance = value; } }
	#endregion
	
	#region REFERENCES
	public SoundManager sound;
	public GameManager game;
	public UIManager ui;
	public PlayerManager players;
	public LanguageManager local;
	public Loader loader;
	public QualityManager quality;
	public StoreManager store;
	public AdsManager ads;
	public ScoreManager scores;
	public StateManager states;
	#endregion

	#region Core Methods

	void OnEnable(){
		// Preferences are loaded here, before any manager initializes in the deferred coroutine.
		_instance = this;
		DontDestroyOnLoad(gameObject);
		PlayerPrefsExt.LoadPrefs();
	}

	void Start(){
		StartCoroutine(InitializeLater());
	}
	
	[ContextMenu("Manual Start")]
	public void StartManual(){
		StartCoroutine(InitializeLater());
	}

	IEnumerator InitializeLater(){
		// Waiting one frame lets other objects run Start first. The fixed-update wait puts the
		// menu switch after the first physics step.
		yield return 0;
		game.Initialize();
		sound.Initialize();
		yield return new WaitForFixedUpdate();
		states.ChangeState(States.Menu);
	}
	#endregion

	#region STATIC ACCESSORS
	/// <summary>
	/// This only checks that an instance exists, not that InitializeLater has finished.
	/// </summary>
	public static bool isInitalized{ get { return instance != null; } }
	/// <summary>
	/// These accessors dereference instance directly, so they throw when no GameRoot is enabled.
	/// </summary>
	public static SoundManager Sound{ get{ return instance.sound; } }
	public static GameManager Game{ get{ return instance.game; } }
	public static UIManager UI{ get { return instance.ui; } }
	public static Player Player{ get{ return instance.players.playerRef; } }
	public static PlayerManager Players{ get{ return instance.players; } }
	public static LanguageManager Local{ get{ return instance.local; } }
	public static Loader Loader{ get { return instance.loader; } }
	public static QualityManager Quality{ get { return instance.quality; } }
	public static StoreManager Store{ get { return instance.store; } }
	public static AdsManager Ads{ get { return instance.ads; } }
	public static ScoreManager Scores{ get { return instance.scores; } }
	public static StateManager States{ get { return instance.states; }}
	#endregion
}
