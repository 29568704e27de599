using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization.Editor;
using brisaVik.BundleEditor;
using Pathfinding;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;
public class KeyboardController : MonoBehaviour
{
    public bool absoluteMouseLook;

    private void OnEnable()
    {
    }

    private void FixedUpdate()
    {
        // Only movement is zeroed while locked. The look axes keep whatever value they last had.
        if (GameRoot.instance != null && GameRoot.Game.controlsLocked)
        {
            VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, 0f);
            VirtualInput.SetAxis(VirtualInput.Axis.Vertical, 0f);
        }
        else
        {
            bool flag = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            float axis = Input.GetAxis(this.horizontalAxis);
            float axis2 = Input.GetAxis(this.verticalAxis);
            // Shift scales the raw axis, so with runSpeed 1.5 an input of 0.8 becomes 1.2. Values
            // above 1 are possible.
            VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, ((!flag) ? this.walkSpeed : this.runSpeed) * axis);
            VirtualInput.SetAxis(VirtualInput.Axis.Vertical, ((!flag) ? this.walkSpeed : this.runSpeed) * axis2);
            if (this.mouseLook)
            {
                if (this.absoluteMouseLook)
                {
                    // The mouse position maps to -1..1 from the screen centre. For example, width
                    // 1920 and x 1440 give (1440 - 960) / 1920 * 2 = 0.5.
                    float num = (Input.mousePosition.x - (float)(Screen.width / 2)) / (float)Screen.width * 2f;
                    float num2 = (Input.mousePosition.y - (float)(Screen.height / 2)) / (float)Screen.height * 2f;
                    VirtualInput.SetAxis(VirtualInput.Axis.LookHorizontal, num);
                    VirtualInput.SetAxis(VirtualInput.Axis.LookVertical, num2);
                }
                else
                {
                    VirtualInput.SetAxis(VirtualInput.Axis.LookHorizontal, Input.GetAxis(this.horizontalLookAxis));
                    VirtualInput.SetAxis(VirtualInput.Axis.LookVertical, Input.GetAxis(this.verticalLookAxis));
                }
            }
        }
    }

    public float walkSpeed = 1f;

    public float runSpeed = 1.5f;

    public bool mouseLook = true;

    public string horizontalAxis = "Horizontal";

    public string verticalAxis = "Vertical";

    public string horizontalLookAxis = "Mouse X";

    public string verticalLookAxis = "Mouse Y";

    public string fire1Button = "Fire1";

    public string fire2Button = "Fire2";

    public string jumpButton = "Jump";
}
[RequireComponent(typeof(CanvasRenderer))]
public class TouchPanelBinary : Graphic, IPointerUpHandler, IPointerDownHandler, IEventSystemHandler
{
    protected override void Awake()
    {
        base.Awake();
        this.touchPoint = Vector2.zero;
        // The panel is destroyed only in play mode off mobile, so it stays editable in the editor.
        if (!Application.isMobilePlatform && Application.isPlaying)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    /// <summary>
    /// This reports a hit for every point the raycaster tests, so the empty mesh still receives
    /// pointer events.
    /// </summary>
    public override bool Raycast(Vector2 sp, Camera eventCamera)
    {
        return true;
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        // Nothing is drawn, which leaves an invisible touch area.
        vh.Clear();
    }

    private void FixedUpdate()
    {
        bool flag = false;
        if (this.isTouching)
        {
            Vector2 vector = this.touchPoint;
            if (Input.touchCount == 1)
            {
                vector = Input.touches[0].position;
                flag = false;
            }
            else if (Input.touchCount > 1)
            {
                vector = Input.touches[0].position;
                for (int i = 1; i < Input.touchCount; i++)
                {
                    Vector2 position = Input.touches[i].position;
                    // Acceleration needs touches on opposite halves of the screen. A touch exactly
                    // on the centre line counts for neither half, and the integer division makes
                    // the centre 540 on a 1081-pixel screen.
                    if ((vector.x > (float)(Screen.width / 2) && position.x < (float)(Screen.width / 2)) || (vector.x < (float)(Screen.width / 2) && position.x > (float)(Screen.width / 2)))
                    {
                        flag = true;
                        break;
                    }
                }
            }
            else
            {
                // This mouse path runs only when there are no touches, as on desktop or in the
                // editor. GetMouseButtonDown is true only in the frame the right button goes down,
                // so throttle lasts just the fixed steps inside that frame.
                vector = Input.mousePosition;
                if (Input.GetMouseButtonDown(1))
                {
                    flag = true;
                }
            }
            this.touchPoint = vector;
        }
        float num = 0f;
        // This reads back the shared value so the lerp continues from the last step. Anything else
        // writing the same axis gets blended in here.
        float num2 = VirtualInput.GetAxis(this.horizontalAxis);
        if (!flag)
        {
            num = 0f;
            // Mathf.Lerp clamps t to 0..1. At the default steerDamp 100 with a 0.02 s fixed step,
            // t = 2, so steering snaps to its target every step; only steerDamp below 50 gives
            // visible easing. The target is 0 when touchPoint.x is exactly 0, +1 on the right half
            // and -1 on the left.
            num2 = Mathf.Lerp(num2, (float)((this.touchPoint.x == 0f) ? 0 : ((!(this.touchPoint.x / (float)Screen.width > 0.5f)) ? -1 : 1)), Time.deltaTime * this.steerDamp);
        }
        else
        {
            // With both halves pressed, steering eases back to centre while full throttle is
            // applied.
            num2 = Mathf.Lerp(num2, 0f, Time.deltaTime * this.steerDamp);
            num = 1f;
        }
        VirtualInput.SetAxis(this.horizontalAxis, num2);
        VirtualInput.SetAxis(this.verticalAxis, num);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Lifting one finger while another still rests, or while the left mouse button is held,
        // keeps the panel active.
        if (Input.touchCount <= 1 && !Input.GetMouseButton(0))
        {
            this.isTouching = false;
            this.touchPoint = Vector2.zero;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        this.isTouching = true;
        this.touchPoint = eventData.position;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Axes are zeroed here so steering and throttle don't stay latched after the panel is
        // disabled.
        this.isTouching = false;
        VirtualInput.SetAxis(this.horizontalAxis, 0f);
        VirtualInput.SetAxis(this.verticalAxis, 0f);
        // Vector3.zero converts implicitly to Vector2.zero.
        this.touchPoint = Vector3.zero;
    }

    private Vector2 touchPoint;

    private bool isTouching;

    public float steerDamp = 100f;

    public VirtualInput.Axis horizontalAxis = VirtualInput.Axis.LookHorizontal;

    public VirtualInput.Axis verticalAxis = VirtualInput.Axis.LookVertical;
}
public class VirtualAxisButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
    public void OnPointerDown(PointerEventData data)
    {
        VirtualInput.SetAxis(this.axis, this.value);
    }

    public void OnPointerUp(PointerEventData data)
    {
        // Release writes 0 unconditionally, so releasing one of two buttons on the same axis
        // zeroes it while the other is still held.
        VirtualInput.SetAxis(this.axis, 0f);
    }

    public VirtualInput.Axis axis;

    public float value = 1f;
}
public class VirtualButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
    public void OnPointerDown(PointerEventData data)
    {
        VirtualInput.SetButton(this.button, true);
    }

    public void OnPointerUp(PointerEventData data)
    {
        VirtualInput.SetButton(this.button, false);
    }

    public VirtualInput.Button button;
}
/// <summary>
/// This is one static store shared by every input source. Values persist until overwritten,
/// including across scene loads, because nothing here resets them.
/// </summary>
public class VirtualInput
{
    private VirtualInput()
    {
        // Arrays are sized by member count and indexed by (int) value. Enum members must therefore
        // stay 0..n-1 with no explicit numbers, or Get/Set go out of range.
        this.axisCount = Enum.GetValues(typeof(VirtualInput.Axis)).Length;
        this.axisData = new float[this.axisCount];
        for (int i = 0; i < this.axisCount; i++)
        {
            this.axisData[i] = 0f;
        }
        this.buttonCount = Enum.GetValues(typeof(VirtualInput.Button)).Length;
        this.buttonData = new bool[this.buttonCount];
        for (int j = 0; j < this.buttonCount; j++)
        {
            this.buttonData[j] = false;
        }
    }

    private static VirtualInput instance
    {
        get
        {
            if (VirtualInput._instance == null)
            {
                VirtualInput._instance = new VirtualInput();
            }
            return VirtualInput._instance;
        }
    }

    public static float GetAxis(VirtualInput.Axis axis)
    {
        return VirtualInput.instance.axisData[(int)axis];
    }

    public static void SetAxis(VirtualInput.Axis axis, float value)
    {
        VirtualInput.instance.axisData[(int)axis] = value;
    }

    public static bool GetButton(VirtualInput.Button button)
    {
        return VirtualInput.instance.buttonData[(int)button];
    }

    public static void SetButton(VirtualInput.Button button, bool value)
    {
        VirtualInput.instance.buttonData[(int)button] = value;
    }

    private static VirtualInput _instance;

    private float[] axisData;

    private bool[] buttonData;

    private int axisCount;

    private int buttonCount;

    public enum Axis
    {
        Vertical,
        Horizontal,
        LookVertical,
        LookHorizontal
    }

    public enum Button
    {
        SteerLeft,
        SteerRight,
        Accel,
        Brake,
        Ebrake,
        Boost,
        Reset,
        Jump,
        Run,
        Fire,
        FireAlt
    }
}
namespace SmartLocalization.Editor
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        private void Start()
        {
            this.textObject = base.GetComponent<Text>();
            LanguageManager instance = LanguageManager.Instance;
            // The handler is subscribed first and then applied once, so the label is correct
            // before any language change.
            instance.OnChangeLanguage += new ChangeLanguageEventHandler(this.OnChangeLanguage);
            this.OnChangeLanguage(instance);
        }

        private void OnDestroy()
        {
            // Teardown skips Instance when no manager exists. Removing a handler that was never
            // added, as when Start never ran, does nothing.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(this.OnChangeLanguage);
            }
        }

        private void OnChangeLanguage(LanguageManager languageManager)
        {
            this.textObject.text = LanguageManager.Instance.GetTextValue(this.localizedKey);
        }

        private Text textObject;

        public string localizedKey = "INSERT_KEY_HERE";
    }
}
namespace brisaVik.BundleEditor
{
    [Serializable]
    public class BundleSelector
    {
        public bool MatchActiveBundle()
        {
            return this.MatchBundle(BundleEditorTools.GetRuntimePlatform(), BundleInfo.SelectedVersionId);
        }

        public bool MatchBundle(Platforms matchPlatform, string matchVersionId)
        {
            // Any on either side matches every platform. A version of "*" matches every id, and
            // other ids must be equal with the same case.
            return (this.platform == Platforms.Any || matchPlatform == Platforms.Any || this.platform == matchPlatform) && (this.versionId == "*" || this.versionId == matchVersionId);
        }

        public Platforms platform = Platforms.Any;

        public string versionId = "*";
    }
    public class BundleEditorTools
    {
        public static Platforms GetRuntimePlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.LinuxPlayer:
                    return Platforms.Standalone;
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    return Platforms.Web;
                case RuntimePlatform.IPhonePlayer:
                    return Platforms.iPhone;
                case RuntimePlatform.Android:
                    return Platforms.Android;
                case RuntimePlatform.WP8Player:
                    return Platforms.WP8;
                // The editor and any unlisted player map to Any, which every selector matches.
                default:
                    return Platforms.Any;
            }
        }

        public static string GetRuntimeVersionId()
        {
            return BundleInfo.SelectedVersionId;
        }

        public static string GenerateRandomVersionLabel()
        {
            // The int Range excludes its maximum, so this gives 0..999998 in hex. For example, 255
            // gives "FF version".
            return UnityEngine.Random.Range(0, 999999).ToString("X") + " version";
        }

        public const string PlatformsKey = "BundleEditor.Platforms";

        public const string DebugModeKey = "BundleEditor.DebugMode";

        public static Platforms DefaultPlatforms = Platforms.Standalone | Platforms.iPhone | Platforms.Android;

        public static Platforms[] AvailablePlatforms = new Platforms[]
        {
            Platforms.Standalone,
            Platforms.Web,
            Platforms.iPhone,
            Platforms.Android,
            Platforms.WP8
        };
    }
    [AddComponentMenu("brisaVik/Bundle Editor/Platform+Version Game Object")]
    public class BundleGameObject : MonoBehaviour
    {
        private void OnEnable()
        {
            // Once this deactivates the object, OnEnable won't run again until something else
            // reactivates it.
            this.UpdateState();
        }

        private void UpdateState()
        {
            bool flag = false;
            foreach (BundleSelector bundleSelector in this.versions)
            {
                if (bundleSelector.MatchActiveBundle())
                {
                    flag = true;
                    break;
                }
            }
            // When any selector matches, the object's active state becomes enableMatch, otherwise
            // its opposite. An empty versions array never matches.
            base.gameObject.SetActive((!flag) ? (!this.enableMatch) : this.enableMatch);
        }

        public BundleSelector[] versions = new BundleSelector[1];

        public bool enableMatch = true;
    }
    public class BundleInfo
    {
        public static readonly string SelectedVersionId = "FREE_VERSION";

        public static readonly string SelectedVersionLabel = "Free version";
    }
    [Serializable]
    public class BundleProperty
    {
        public string stringValue
        {
            get
            {
                // Entry 0 is the fallback and its selector is ignored. The array needs at least
                // one entry.
                int num = this.strings.Length;
                if (num == 1)
                {
                    return this.strings[0].value;
                }
                Platforms runtimePlatform = BundleEditorTools.GetRuntimePlatform();
                // When running under Any, such as in the editor, the fallback is always used.
                if (runtimePlatform == Platforms.Any)
                {
                    return this.strings[0].value;
                }
                // The first matching entry from index 1 on wins, so order entries from specific to
                // general.
                for (int i = 1; i < num; i++)
                {
                    BundleProperty.BundleString bundleString = this.strings[i];
                    if (bundleString.selector.MatchBundle(runtimePlatform, BundleInfo.SelectedVersionId))
                    {
                        return bundleString.value;
                    }
                }
                return this.strings[0].value;
            }
        }

        /// <summary>
        /// Converting a null property throws, because the getter is called on it.
        /// </summary>
        public static implicit operator string(BundleProperty property)
        {
            return property.stringValue;
        }

        [SerializeField]
        public BundleProperty.BundleString[] strings = new BundleProperty.BundleString[1];
        [Serializable]
        public class BundleString
        {
            public BundleSelector selector = new BundleSelector();

            public string value = string.Empty;
        }
    }
    [AddComponentMenu("brisaVik/Bundle Editor/Platform Game Object")]
    public class PlatformGameObject : MonoBehaviour
    {
        private void OnEnable()
        {
            this.UpdateState();
        }

        private void UpdateState()
        {
            bool flag =
                this.platforms == Platforms.Any || // Any platform
                (this.platforms & BundleEditorTools.GetRuntimePlatform()) != 0; // Match current running platform

            // The object's active state becomes enableMatch when the flags include the running
            // platform or are Any, otherwise its opposite.
            this.gameObject.SetActive(flag ? this.enableMatch : !this.enableMatch);
        }

        public string version;

        public Platforms platforms = Platforms.Any;

        public bool enableMatch = true;
    }
}
public enum GradientDir
{
    Vertical,
    Horizontal,
    DiagonalLeftToRight,
    DiagonalRightToLeft
}
public enum GradientMode
{
    Global,
    Local
}
public enum GraphDebugMode
{
    Areas,
    G,
    H,
    F,
    Penalty,
    Connections,
    Tags
}
public enum GraphUpdateThreading
{
    UnityThread,
    SeparateThread,
    SeparateAndUnityInit
}
public enum Heuristic
{
    Manhattan,
    DiagonalManhattan,
    Euclidean,
    None
}
public enum ConnectionType
{
    Connection,
    ModifyNode
}
public delegate Vector3[] GetNextTargetDelegate(Path p, Vector3 currentPosition);
public interface ILeaderboardHandler
{
    void Init(ScoreManager manager, Action<bool> onConnection);

    void UpdateBoardScore(ScoreManager.HighscoreBoard board);

    void ReportBoardScore(ScoreManager.HighscoreBoard board, int score);

    void ReportAchievementProgress(string achievementId, int progress, int total, int increment);

    void ApplyAchievement(string achievementId);

    void ShowLeaderboardUI();

    void ShowAchievementUI();
}
public delegate void NodeDelegate(GraphNode node);
public delegate void OnGraphDelegate(NavGraph graph);
public delegate void OnPathDelegate(Path p);
public delegate void OnScanDelegate(AstarPath script);
public delegate void OnScanStatus(Progress progress);
public enum PathCompleteState
{
    NotCalculated,
    Error,
    Complete,
    Partial
}
public enum PathLog
{
    None,
    Normal,
    Heavy,
    InGame,
    OnlyErrors
}
public enum PathState
{
    Created,
    PathQueue,
    Processing,
    ReturnQueue,
    Returned
}
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
}
namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R> where R : Result
	{
		void onResult(R arg_Result_1);
	}
}
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats_LoadPlayerStatsResult : Result
    {
        PlayerStats getPlayerStats();
    }
}
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
}
namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient();

        void GetPlayerStats(IntPtr apiClient, Action<CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);
    }
}
namespace GooglePlayGames
{
    internal interface TokenClient
    {
        string GetEmail();

        string GetAccessToken();

        string GetAuthorizationCode(string serverClientId);

        string GetIdToken(string serverClientId);
    }
}
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Numbering starts at 1, so default(LeaderboardCollection), which is 0, names no member.
        /// The same holds for the enums below that start at 1.
        /// </summary>
        Public = 1,
        Social
    }
}
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered
    }
}
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly,
        AllTime
    }
}
namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed
    }
}
namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IDiscoveryListener
    {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        void OnEndpointLost(string lostEndpointId);
    }
}
namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IMessageListener
    {
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
