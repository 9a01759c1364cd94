/*
 * Keeps tunable game parameters in one ScriptableObject asset that other code reads through a
 * lazily loaded shared instance.
 */
using UnityEngine;

[CreateAssetMenu (menuName="Game Config/Game Setting")]
public class GameSetting : ScriptableObject 
{
	private static GameSetting _Instance;

	/// <summary>
	/// Loads the asset named GameSetting from a Resources folder on first access and caches it; if
	/// none is found it returns null and the next access tries the load again.
	/// </summary>
	public static GameSetting Instance {
		get {
			if (_Instance == null) {
				_Instance = Resources.Load<GameSetting> ("GameSetting");
			}
			return _Instance;
		}
	}

	[Header("测试关卡")]
	public bool IsTestMap;

	[Header("Cemara Setting")]
	public float m_000CameraView = 3;
	// mainCameraSize
	[Header ("随机地图数")]
	public int RandomMapCount = 3;
	public string TestMapName = "Map_00";
	[Header("AI数量")]
	public int AICount = 4;

	[Header("攻击倾向 攻击玩家概率")]
	public Vector3 GradeDifficulty_low = new Vector3(0,25,90);
	public Vector3 GradeDifficulty_medium = new Vector3(50,50);
	public Vector3 GradeDifficulty_high = new Vector3(100,25);

	[Header("场上最多炸弹数")]
	public int MaxBombIndex = 10;
	[Header("教程关炸弹出生点")]
	public Vector3 OneBombPos = Vector3.zero;
	public Vector3 TwoBombPos = Vector3.zero;
	public Vector3 ThreeBombPos = Vector3.zero;


	[Header ("镜头左右便宜系数")]
	public float CamareOffect = 1.5f;

	[Header ("得分系数")]
	public int KillScore = 2;
	public int WinScore = 10;
	public int HitScore = 2;

	[Header ("红色炸弹概率")]
	public int RedBombProb = 40;
	[Header ("触碰炸弹概率")]
	public int LandmineBombProb = 60;
	[Header ("冰冻炸弹概率")]
	public int FrozenBombProb = 80;

	[Header ("玩家移动速度")]
	public float PlayerAccel = 3;
	public float PlayerMaxAccel = 4;

	[Header ("丢东西基础力度")]
	public Vector3 ThrowForce = new Vector3 (6f, 4, 0);

	[Header ("游戏初始难度")]
	public int BeginDifficulty = 2;

	[Header ("炸弹爆炸计时")]
	public float BombTimeDown = 5;
	public float BombTimesTrike = 0.8f;

	[Header ("子弹时间")]
	public float Probability = 0.1f;
	/// <summary>
	/// The Time.timeScale that bullet-time tweens ease down to before returning to 1; 0.6 runs the
	/// game at 60% speed.
	/// </summary>
	public float BulletTimeScale = 0.6f;
	public float BulletTime = 1;

	[Header("抽奖相关")]
	public float defaultGiftRatio = 0.3f;
	public float oneTimePlusGiftRatio = 0.1f;

}
