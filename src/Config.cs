/// <summary>
/// Static tuning table read by other classes: XP thresholds per level, star cutoffs, scene indices,
/// Unity tag names, sound limits, physics and damage factors, reward amounts, threat-level bounds
/// and timing limits. Everything is const except the two arrays and the debug flag, which are
/// static fields that can change at run time. AdsManager reads VideoBonus as the fallback reward
/// bonus and adds VideoBonusIncrease, which is 0, in ProgressVideoBonus, and GiveMoney grants
/// PrizeMachineCost. MaxSoundDistanceSq is stored squared, 900 for a 30-unit radius, which suits
/// comparison against squared distances.
/// </summary>
public class Config
{
    public static int[] LevelXP = new int [] { 5, 12, 21, 28, 35, 55, 82, 119, 172, 246, 349, 494, 638 };
    public static float[] StarThreshold = new float[] { 0.01f, 0.6f, 0.8f };

    public const int RootLevelIndex = 1;
    public const int MenuLevelIndex = 2;
    public const int InitialLevelIndex = 3;

    // unity tags
    public const string PlayerTag = "Player";
    public const string Untagged = "Untagged";
    public const string WaterTag = "WaterVolume";
    public const string ProjectileTag = "Projectile";
    public const string VehicleTag = "Vehicle";
    public const string CrossingTag = "Crossing";
    public const string SpawnPointTag = "Spawn Point";
    public const string AITag = "AI";

    public const float MaxSoundDistanceSq = 30 * 30;
    public const int MaxSoundsPerFrame = 1;

    // ResourcePickup values
    public const int DefaultMoneyPickup = 1000;

    // Vehicle physics
    public const float CarPushPower = 10;

    // Window Breaking
    public const float GlassShatterHardness = 0.5f;

    public const float GlobalNitroBurnRate = 3f;
    public const float GlobalSpeedMod = 2;

    public const float BaseColorFactor = 0.7f;
    public const float SpecColorFactor = 0.4f;


    public static bool Debug_FastTaskComplete = false;


    // game defaults
    public const int StartingMoney = 0;
    public const int DefaultQualityLevel = 0;
    public const int StartingLevelId = 2;
    public const int MaxPlayerLevel = 30;

    // vehicle config
    public const float NaturalCollisionDamageFactor = 0;
    public const float GameplayCollisionDamageFactor = 0.1f;


    public const string AppUrl = "https://play.google.com/store/apps/details?id=com.racey.track.game";
    public const string ShareUrl = "https://www.facebook.com/samplestudiopage";


    /** Rewards **/

    public const int RateReward = 1;
    public const int ShareReward = 1;
    public const int PeriodicReward = 2;

    public const int VideoBonus = 25;
    public const int VideoBonusIncrease = 0;

    public const int FreeGift = 100;
    public const int PrizeMachineCost = 100;


    /** Security **/

    public const string Validate1 = "9602b83f54205a08c4b2acc32773440f7ef3a662";
    public const string Validate2 = "9d618423cc5460341b1b6f46420006df14715cea";


    public const float ThreatLevelIncrease = 0.05f;
    public const float ThreatBonusForKill = 0.10f;
    public const float ThreatLevelHeli = 0.1f;

    public const float MinThreatLevel = 1;
    public const float MaxThreatLevel = 6;

    public const int RateMinPlayTime = 60 * 10;

    public const string LevelTimePrefix = "RaceyTrack.LevelBest.";

    public const float MaxTimeForBonus = 30f;
    public const int TimeBonus = 10;

    public const float MaxGameplayTime = 60f;
}
