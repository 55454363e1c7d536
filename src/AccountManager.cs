/*
 * Keeps the player's account data, settings and quest counters as static properties, each backed
 * by a static field and a PlayerPrefs key. Setters write through to PlayerPrefs, and getters read
 * it back: some on every call, others only while their cached field is still empty or at its
 * default. GetUserContext reads the keys in the three key lists into tab-separated "KEY:value"
 * text and encrypts it. SetUserContext decrypts such text and sends each pair to the matching
 * setter, so the key lists and its switch must be kept in step. The area list is stored as Base64
 * BinaryFormatter data, and restoring it accepts only the expected type.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;

using WeldaNex;

public class AccountManager : MonoBehaviour {

	/// <summary>
	/// Each field is a cache of the PlayerPrefs key named in its property, and the stored key is
	/// the value that counts. Several getters overwrite the field from PlayerPrefs on every read.
	/// </summary>
	private static	string	_userId = null;
	private static	string	_password = string.Empty;
	private static	string	_userProfileId=string.Empty;
	private static	string	_userName=null;
	private static	string 	_tutorialStep=null;
	private static	int		_userLevel_ForMarketingTracking=1;
	private static	int		_userReview=0;
	private static	int		_activeDeck=1;
	private static	string	_userAge = null;
	private static	string 	_userAgeDay=null;
	private static	int		_userPaySum=0;
	private static	int		_userTmpPay=0;
	private static	bool	_isWatched=false;
	private static	int		_LastQuestId=-1;
	private static	int		_QuestResignCnt=0;
	private static	int		_QuestComboCnt=0;
	private static	int		_QuestCancelCnt=0;
	private static	int		_QuestTotalDamage=0;
	/// <summary>
	/// Holds one entry for each of the three colon-separated slots that RescueFlag reads and
	/// writes.
	/// </summary>
	private static	bool[]	_rescueFlag = new bool[3];
	private	static	List<int>	_areaFirstShowList=new List<int>();
	private static bool _isPlayAllNotification = true;
	private static	float	_userVolumeBGM = 0f;
	private static	float	_userVolumeSE = 0f;

	/// <summary>
	/// Reads each key straight from PlayerPrefs, not through the properties, so a key that was
	/// never set exports as an empty string or 0. Tabs are stripped only from string values, so a
	/// name "A\tB" is written as "USER_NAME:AB\t". Every pair, including the last, ends with a tab.
	/// </summary>
	public static string GetUserContext()
	{
		StringBuilder sb = new StringBuilder ();
		foreach (string key in paramKeyList_Str) {
			string val = PlayerPrefs.GetString(key);
			sb.Append (key + ":" + val.Replace ("\t", string.Empty) + "\t");
		}
		foreach (string key in paramKeyList_Float) {
			float val = PlayerPrefs.GetFloat(key);
			sb.Append (key + ":" + val + "\t");
		}
		foreach (string key in paramKeyList_Int) {
			float val = PlayerPrefs.GetInt(key);
			sb.Append (key + ":" + val + "\t");
		}
		// Only the encrypted text is returned, and SetUserContext reverses it with
		// SAUtility.DecryptRJ256.
		string encStr = SAUtility.EncryptRJ256 (sb.ToString ());

		AppDebug.Log ("ユーザデータ(plain):" + sb.ToString ());
		AppDebug.Log ("ユーザデータ(encrypted):" + encStr);

		return encStr;
	}

	/// <summary>
	/// Returns false only when the split yields no pieces. Pairs without a key and unknown keys are
	/// skipped, so a partly malformed payload still returns true.
	/// </summary>
	public static bool SetUserContext(string encStr)
	{
		string decStr = SAUtility.DecryptRJ256 (encStr);

		AppDebug.Log ("ユーザデータ(encrypted):" + encStr);
		AppDebug.Log ("ユーザデータ(plain):" + decStr);

		// Because every exported pair ends with a tab, the last piece is empty. It has no colon,
		// so it takes the skip branch below and logs an error.
		string[] buf = decStr.Split ('\t');

		if (buf.Length <= 0) {
			WeldaNexDebug.LogError("ユーザ情報が不正です");
			return false;
		}

		foreach (string val in buf) {
			int index = val.IndexOf (':');
			// The test skips pieces with no colon (-1) and pieces with an empty key (0). Splitting
			// at the first colon keeps later colons in the value, so "USER_NAME:a:b" gives the
			// value "a:b".
			if(index <= 0)
			{
				WeldaNexDebug.LogError("ユーザ情報のロードに失敗(スキップします) val=[" + val + "]");
				continue;
			}
			string key = val.Substring (0, index);
			string buf_val = val.Substring (index + 1);
			switch (key) {
				// Each known key goes through its property setter, which writes PlayerPrefs as
				// well as the cache. Keys with no case here have no effect.
				case ("USER_PROFILE_ID"):	UserProfileId	= buf_val; break;
				case ("USER_NAME"):			UserName		= buf_val; break;
				case ("TUTORIAL_STEP"):		TutorialStep	= buf_val; break;
				case ("USER_AGE"):			UserAge			= buf_val; break;
				case ("USER_AGEDAY"):		UserAgeDay		= buf_val; break;
				// Any text other than exactly "true" stores false.
				case ("IS_WATCHED"):		isWatched = buf_val == "true" ? true : false; break;
				case ("FIX_MESSAGE_JOIN_RAID") :	setFixMessage(AppDef.FIX_MESSAGE.JOIN_RAID, buf_val); break;
				case ("FIX_MESSAGE_SHAPE_CHANGE") : setFixMessage(AppDef.FIX_MESSAGE.SHAPE_CHANGE, buf_val); break;
				case ("FIX_MESSAGE_ESCAPE_BATTLE") : setFixMessage(AppDef.FIX_MESSAGE.ESCAPE_BATTLE, buf_val); break;
				case ("FIX_MESSAGE_WIN_BATTLE") :	setFixMessage(AppDef.FIX_MESSAGE.WIN_BATTLE, buf_val); break;
				case ("FIX_MESSAGE_CALL_HELP") :	setFixMessage(AppDef.FIX_MESSAGE.CALL_HELP, buf_val); break;
				// This int.Parse has no try block, so a non-numeric value throws out of
				// SetUserContext instead of being logged and skipped like the other integer keys.
				case ("USE_OUTER_BROWSER") : WebViewSetting	= int.Parse(buf_val); break;
				case ("USER_BGM") : 
						// The volume is set to 0.5 before parsing, so a value that fails to parse
						// leaves 0.5 stored rather than the previous setting.
						UserVolumeBGM = 0.5f;
						try{ UserVolumeBGM		= float.Parse(buf_val);
						} catch(System.Exception){}
						break;
				case ("USER_SE") :
						UserVolumeSE = 0.5f;
						try{ UserVolumeSE		= float.Parse(buf_val);
						} catch(System.Exception){}
						break;
				case ("USER_REVIEW"):
						// A parse failure is logged and leaves the previously stored value
						// untouched.
						try{
							UserReview		= int.Parse(buf_val);
						} catch (System.Exception){ AppDebug.LogError("引き継ぎ失敗 : UserReview=" + buf_val);}
						break;
				case ("LAST_QUEST_ID"):
						try{
							LastQuestId = int.Parse(buf_val);
						} catch (System.Exception){ AppDebug.LogError("引き継ぎ失敗 : LastQuestId=" + buf_val);}
						break;
				case ("QUEST_RESIGN_CNT"):
						try{
							QuestResignCnt = int.Parse(buf_val);
						} catch (System.Exception){ AppDebug.LogError("引き継ぎ失敗 : QuestResignCnt=" + buf_val);}
						break;
				case ("QUEST_COMBO_CNT"):
						try{
							QuestComboCnt = int.Parse(buf_val);
						} catch (System.Exception){ AppDebug.LogError("引き継ぎ失敗 : QuestComboCnt=" + buf_val);}
						break;
				case ("QUEST_CANCEL_CNT"):
						try{
							QuestCancelCnt = int.Parse(buf_val);
						} catch (System.Exception){ AppDebug.LogError("引き継ぎ失敗 : QuestCancelCnt=" + buf_val);}
						break;
				case ("QUEST_TOTAL_DAMAGE"):
						try{
							QuestTotalDamage = int.Parse(buf_val);
						} catch (System.Exception){ AppDebug.LogError("引き継ぎ失敗 : QuestTotalDamage=" + buf_val);}
						break;
				// SECOND_STAGE has no property in this class and is written straight to
				// PlayerPrefs.
				case ("SECOND_STAGE"):		PlayerPrefs.SetString("SECOND_STAGE", buf_val); break;
				case ("AREA_FIRST_SHOW"):
						try{
							// The value is the Base64 text made by serializeToString, and only
							// List<int> is accepted when it is restored.
							AreaFirstShowList = deserializeFromString<List<int>>(buf_val);
						} catch (System.Exception){ AppDebug.LogError("引き継ぎ失敗 : AreaFirstShowList=" + buf_val);}
					break;
			}
		}
		return true;
	}

	/// <summary> 
	/// ユーザーのアカウント
	/// </summary>
	public static	string	UserId
	{
		get
		{
			// The key is read only while the cache is null or empty. After that the cached value
			// is returned even if the PlayerPrefs key changes.
			if( string.IsNullOrEmpty(_userId) && PlayerPrefs.HasKey("USER_ID") )
			{
				_userId = PlayerPrefs.GetString("USER_ID");
			}
			return	_userId;
		}
		set
		{
			// The value is written without PlayerPrefs.Save, unlike TutorialStep, WebViewSetting
			// and the payment properties.
			PlayerPrefs.SetString("USER_ID",	value);
			_userId	= value;
		}
	}
	
	/// <summary> 
	/// ユーザーのパスワード
	/// </summary>
	public static	string	UserPassword
	{
		get
		{
			// Uses the same caching rule as UserId: PlayerPrefs is read only while the cached
			// password is empty.
			if( string.IsNullOrEmpty(_password) && PlayerPrefs.HasKey("PASSWORD") )
			{
				_password = PlayerPrefs.GetString("PASSWORD");
			}
			return	_password;
		}
		set
		{
			PlayerPrefs.SetString("PASSWORD",	value);
			_password = value;
		}
	}

	/// <summary>
	/// UserProfileのID
	/// </summary>
    public static string UserProfileId
	{
		get
		{
			if(string.IsNullOrEmpty(_userProfileId) && PlayerPrefs.HasKey("USER_PROFILE_ID"))
			{
				_userProfileId = PlayerPrefs.GetString("USER_PROFILE_ID");
			}

			return _userProfileId;
		}

		set
		{
			PlayerPrefs.SetString("USER_PROFILE_ID", value);
			_userProfileId = value;
		}
	}

	/// <summary>
	/// UserProfileの名前
	/// </summary>
    public static string UserName
	{
		get
		{
			if(string.IsNullOrEmpty(_userName) && PlayerPrefs.HasKey("USER_NAME"))
			{
				_userName = PlayerPrefs.GetString("USER_NAME");
			}
			
			return _userName;
		}
		
		set
		{
			PlayerPrefs.SetString("USER_NAME", value);
			_userName = value;
		}
	}

	/// <summary>
	/// チュートリアルのステップ
	/// </summary>
    public static string TutorialStep
	{
		get
		{
			if(string.IsNullOrEmpty(_tutorialStep))
			{
				if(PlayerPrefs.HasKey("TUTORIAL_STEP"))
				{
					_tutorialStep = PlayerPrefs.GetString("TUTORIAL_STEP");
				}
				else
				{
					// With no saved step, the getter returns the initial tutorial state's name but
					// does not write it to PlayerPrefs.
					_tutorialStep = UIPageTutorial_Top.TUTORIAL_STATE.STEP_00_INITIAL.ToString();
				}
			}
			
			return _tutorialStep;
		}
		
		set
		{
			PlayerPrefs.SetString("TUTORIAL_STEP", value);
			// Saves at once, so the new step is flushed to storage before the setter returns.
			PlayerPrefs.Save();
			_tutorialStep = value;
		}
	}

	public static	int	UserLevel_ForMarketingTracking
	{
		get
		{
			// Read again on every call, and the cache falls back to 1 when the key is absent.
			if(PlayerPrefs.HasKey("USER_LEVEL_FOR_MARKETING_TRACKING") == true)
			{
				_userLevel_ForMarketingTracking = PlayerPrefs.GetInt("USER_LEVEL_FOR_MARKETING_TRACKING");
			}
			else
			{
				_userLevel_ForMarketingTracking = 1;
			}
			
			return _userLevel_ForMarketingTracking;
		}
		
		set
		{
			PlayerPrefs.SetInt("USER_LEVEL_FOR_MARKETING_TRACKING", value);
			_userLevel_ForMarketingTracking = value;
		}
	}

	public static string UserAge
	{
		get
		{
            if (string.IsNullOrEmpty(_userAge) && PlayerPrefs.HasKey("USER_AGE"))
			{
				_userAge = PlayerPrefs.GetString("USER_AGE");
			}
			return	_userAge;
		}
		set
		{
            PlayerPrefs.SetString("USER_AGE", value);
            _userAge = value;
		}
	}

	////////////////////////////////////////////
	/// <summary> クエストイベント状態</summary>
	public static bool	isWatched
	{
		get
		{
			// The key is read only while the cache is false. Once true, the getter keeps returning
			// true without reading the key, and only the setter clears it.
			if( !_isWatched && PlayerPrefs.HasKey("IS_WATCHED") )
			{
				_isWatched = PlayerPrefs.GetString("IS_WATCHED") == "true";
			}
			return	_isWatched;
		}
		set
		{
			PlayerPrefs.SetString("IS_WATCHED",	value ? "true":"false");
			_isWatched	= value;
		}
	}

	/// <summary> 通知音許可</summary>
	public static bool	isPlayAllNotification
	{
		get
		{
			// This mirrors isWatched: the key is read only while the cache is still true, its
			// initial value. Once false, it stays false until the setter runs.
			if( _isPlayAllNotification && PlayerPrefs.HasKey("IS_PLAY_ALL_NOTIFICATION") )
			{
				_isPlayAllNotification = PlayerPrefs.GetString("IS_PLAY_ALL_NOTIFICATION") == "true";
			}
			return	_isPlayAllNotification;
		}
		set
		{
			PlayerPrefs.SetString("IS_PLAY_ALL_NOTIFICATION",	value ? "true":"false");
			_isPlayAllNotification	= value;
		}
	}

	public static string UserAgeDay
	{
		get
		{
			if(string.IsNullOrEmpty(_userAgeDay) && PlayerPrefs.HasKey("USER_AGEDAY"))
			{
				_userAgeDay = PlayerPrefs.GetString("USER_AGEDAY");
			}
			return _userAgeDay;
		}
		set
		{
			PlayerPrefs.SetString("USER_AGEDAY", value);
			_userAgeDay=value;
		}
	}

	public static int UserPaySum
	{
		get
		{
			// Read again on every call, and the setter saves at once.
			if (PlayerPrefs.HasKey("USER_PAY_SUM"))
			{
				_userPaySum = PlayerPrefs.GetInt("USER_PAY_SUM");
			}
			else
			{
				_userPaySum=0;
			}
			return _userPaySum;
		}
		set
		{
			PlayerPrefs.SetInt("USER_PAY_SUM",value);
			PlayerPrefs.Save();
			_userPaySum=value;
		}
	}

	public static int UserTmpPay
	{
		get
		{
			if( PlayerPrefs.HasKey("USER_TMP_PAY") )
			{
				_userTmpPay = PlayerPrefs.GetInt("USER_TMP_PAY");
			}
			else
			{
				_userTmpPay = 0;
			}
			return _userTmpPay;
		}
		set
		{
			PlayerPrefs.SetInt("USER_TMP_PAY",value);
			PlayerPrefs.Save();
			_userTmpPay = value;
		}
	}

	public static float UserVolumeBGM {
		get {
			// Defaults to 0.5 when the key is absent, the same fallback SetUserContext uses.
			if( PlayerPrefs.HasKey("USER_BGM") )
				_userVolumeBGM = PlayerPrefs.GetFloat("USER_BGM");
			else
				_userVolumeBGM = 0.5f;
			return _userVolumeBGM;
		}
		set {
			PlayerPrefs.SetFloat("USER_BGM",value);
			_userVolumeBGM = value;
		}
	}

	public static float UserVolumeSE {
		get {
			if( PlayerPrefs.HasKey("USER_SE") )
				_userVolumeSE = PlayerPrefs.GetFloat("USER_SE");
			else
				_userVolumeSE = 0.5f;
			return _userVolumeSE;
		}
		set {
			PlayerPrefs.SetFloat("USER_SE", value);
			_userVolumeSE = value;
		}
	}

	public static int UserReview {
		get{
			if(PlayerPrefs.HasKey("USER_REVIEW") ){
				_userReview = PlayerPrefs.GetInt("USER_REVIEW");
			}else{
				_userReview = 0;
			}
			return _userReview;
		}
		set{
			PlayerPrefs.SetInt("USER_REVIEW",value );
			_userReview = value;
		}
	}

	//Quest Scene
	//----------------------------------------------------------------------
	public static int LastQuestId {
		get{
			if(PlayerPrefs.HasKey("LAST_QUEST_ID") ){
				_LastQuestId = PlayerPrefs.GetInt("LAST_QUEST_ID");
			}else{
				// -1 marks that no quest has been recorded.
				_LastQuestId = -1;
			}
			return _LastQuestId;
		}
		set{
			PlayerPrefs.SetInt("LAST_QUEST_ID", value );
			_LastQuestId = value;
		}
	}

	public static int QuestResignCnt {
		get{
			if(PlayerPrefs.HasKey("QUEST_RESIGN_CNT") ){
				_QuestResignCnt = PlayerPrefs.GetInt("QUEST_RESIGN_CNT");
			}else{
				_QuestResignCnt = 0;
			}
			return _QuestResignCnt;
		}
		set{
			PlayerPrefs.SetInt("QUEST_RESIGN_CNT", value );
			_QuestResignCnt = value;
		}
	}

	public static int QuestComboCnt {
		get{
			if(PlayerPrefs.HasKey("QUEST_COMBO_CNT") ){
				_QuestComboCnt = PlayerPrefs.GetInt("QUEST_COMBO_CNT");
			}else{
				_QuestComboCnt = 0;
			}
			return _QuestComboCnt;
		}
		set{
			PlayerPrefs.SetInt("QUEST_COMBO_CNT", value );
			_QuestComboCnt = value;
		}
	}
	
	public static int QuestCancelCnt {
		get{
			if(PlayerPrefs.HasKey("QUEST_CANCEL_CNT") ){
				_QuestCancelCnt = PlayerPrefs.GetInt("QUEST_CANCEL_CNT");
			}else{
				_QuestCancelCnt = 0;
			}
			return _QuestCancelCnt;
		}
		set{
			PlayerPrefs.SetInt("QUEST_CANCEL_CNT", value );
			_QuestCancelCnt = value;
		}
	}
	
	public static int QuestTotalDamage {
		get{
			if(PlayerPrefs.HasKey("QUEST_TOTAL_DAMAGE") ){
				_QuestTotalDamage = PlayerPrefs.GetInt("QUEST_TOTAL_DAMAGE");
			}else{
				_QuestTotalDamage = 0;
			}
			return _QuestTotalDamage;
		}
		set{
			PlayerPrefs.SetInt("QUEST_TOTAL_DAMAGE", value );
			_QuestTotalDamage = value;
		}
	}
	
	//----------

	public static int activeDeck {
		get{
			if(PlayerPrefs.HasKey("ACTIVE_DECK") ){
				_activeDeck = PlayerPrefs.GetInt("ACTIVE_DECK");
			}else{
				_activeDeck = 1;
			}
			return _activeDeck;
		}
		set{
			PlayerPrefs.SetInt("ACTIVE_DECK",value );
			_activeDeck = value;
		}
	}

	public static bool[] RescueFlag
	{
		get{
			// All three slots start as true, and each is replaced only when the stored string has
			// at least three pieces. "TRUE:FALSE:TRUE:" splits into four pieces, the last empty,
			// and gives {true,false,true". Only the exact text "TRUE" counts as true. The shared
			// static array is returned, so a caller that changes it also changes the cache.
			_rescueFlag[0] = true;
			_rescueFlag[1] = true;
			_rescueFlag[2] = true;
			if( PlayerPrefs.HasKey( "RESCUE_FLAG" ) ){
				string val = PlayerPrefs.GetString( "RESCUE_FLAG" );
				if(val == null && val == string.Empty){
					AppDebug.LogError( "値が正しくありません");
					return _rescueFlag;
				}
				string[] buf = val.Split( ':' );
				if( buf.Length < 3 ){
					AppDebug.LogError("値が正しくありません");
					return _rescueFlag;
				}
				for(int i = 0; i < 3; i++){
					if(buf[i] == "TRUE") _rescueFlag[i] = true;
					else _rescueFlag[i] = false;
				}
			}
			return _rescueFlag;
		}
		// Each slot adds "TRUE:" or "FALSE:", so {false,true,true} is stored as
		// "FALSE:TRUE:TRUE:". Indexes 0 to 2 of value are read, so value needs at least three
		// entries, and the caller's array becomes the cache.
		set{
			if( _rescueFlag.Length < 3 ){
				AppDebug.LogError( "値が正しくありません" );
				_rescueFlag[0] = true;
				_rescueFlag[1] = true;
				_rescueFlag[2] = true;
				return;
			}
			string buf = string.Empty;
			for(int i = 0; i < 3; i++){
				if(value[i]) buf += "TRUE:";
				else buf += "FALSE:"; 
				PlayerPrefs.SetString( "RESCUE_FLAG", buf );
				_rescueFlag = value;
			}
		}
	}

	/// <summary> エリア新着</summary>
	public static List<int> AreaFirstShowList
	{
		get{
			// Deserialized again on every call. With no key, the list [1] is created and stored,
			// so later reads and GetUserContext find it.
			if( PlayerPrefs.HasKey("AREA_FIRST_SHOW") )
				_areaFirstShowList = deserializeFromString<List<int>>(PlayerPrefs.GetString("AREA_FIRST_SHOW"));
			else
			{
				_areaFirstShowList = new List<int>();
				_areaFirstShowList.Add(1);
				PlayerPrefs.SetString("AREA_FIRST_SHOW", serializeToString(_areaFirstShowList));
			}
			return _areaFirstShowList;
		}
		set{
			PlayerPrefs.SetString("AREA_FIRST_SHOW", serializeToString(value));
			_areaFirstShowList = value;
		}
	}

	// シリアライズ
	private static string serializeToString<T>(T obj)
	{
		BinaryFormatter bf = new BinaryFormatter ();

		MemoryStream ms = new MemoryStream ();

		bf.Serialize (ms, obj);
		// Base64 lets the binary data sit in a PlayerPrefs string and in the export text, which
		// uses neither tabs nor colons.
		return Convert.ToBase64String(ms.GetBuffer());
	}
	
	//デシリアライズ
	private static T deserializeFromString<T>(string str)
	{
		BinaryFormatter bf = new BinaryFormatter ();
		// Any type named in the stream other than T raises SerializationException. SetUserContext
		// catches and logs it, but the AreaFirstShowList getter does not.
		bf.Binder = new AllowedTypeBinder (typeof(T));
		
		MemoryStream ms = new MemoryStream (Convert.FromBase64String (str));
		return (T)bf.Deserialize (ms);
	}

	// デシリアライズ時に復元を許可する型を制限する
	private sealed class AllowedTypeBinder : SerializationBinder
	{
		private readonly Type _allowedType;

		public AllowedTypeBinder(Type allowedType)
		{
			_allowedType = allowedType;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			// Resolves the name together with its assembly and returns it only when it is exactly
			// the allowed type.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if( type == _allowedType )
			{
				return type;
			}
			throw new SerializationException("許可されていない型です: " + typeName);
		}
	}

	////////////////////////////////////////////
	private const string USE_OUTER_BROWSER		= "USE_OUTER_BROWSER";
	/// <summary> Web表示アプリ or 内部ビュー</summary>
	public static int WebViewSetting
	{
		get
		{
			if( !PlayerPrefs.HasKey( USE_OUTER_BROWSER ) )
			{
				// On first read, 0 is stored through the setter, which also saves, so the key
				// exists from then on.
				WebViewSetting = 0;
			}
			return PlayerPrefs.GetInt( USE_OUTER_BROWSER );
		}
		set
		{
			PlayerPrefs.SetInt( USE_OUTER_BROWSER, value );
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Holds the default texts for getFixMessage. Every FIX_MESSAGE value that is requested needs
	/// an entry here, or the dictionary lookup throws KeyNotFoundException on first read.
	/// </summary>
	private	static	Dictionary<AppDef.FIX_MESSAGE,string>	FixMessageDefault = new Dictionary<AppDef.FIX_MESSAGE,string>(){
		{AppDef.FIX_MESSAGE.JOIN_RAID,		"お待たせ！一緒に戦おう！"},
		{AppDef.FIX_MESSAGE.SHAPE_CHANGE,	"いくぞ、ソウルチェンジだ！"},
		{AppDef.FIX_MESSAGE.ESCAPE_BATTLE,	"この敗北は、次に繋げよう！"},
		{AppDef.FIX_MESSAGE.WIN_BATTLE,		"俺達の勝利だ！"},
		{AppDef.FIX_MESSAGE.CALL_HELP,		"助けてくれ！君の力が必要だ！"},
	};
	public static string getFixMessage(AppDef.FIX_MESSAGE type)
	{
		// The first read of a type stores its default, so later reads and GetUserContext see the
		// stored text.
		if( !PlayerPrefs.HasKey( "FIX_MESSAGE_"+type.ToString() ) )
		{
			setFixMessage(type, FixMessageDefault[type]);
		}
		return PlayerPrefs.GetString( "FIX_MESSAGE_"+type.ToString() );
	}
	
	public static void setFixMessage(AppDef.FIX_MESSAGE type, string message)
	{
		// The key is "FIX_MESSAGE_" plus the enum name, the same form used in paramKeyList_Str and
		// the SetUserContext cases.
		PlayerPrefs.SetString( "FIX_MESSAGE_"+type.ToString(), message );
	}

	/// <summary>
	/// These keys are exported with GetString and need matching SetUserContext cases to be
	/// restored. IS_WATCHED is kept as the text "true" or "false", and AREA_FIRST_SHOW as Base64.
	/// </summary>
	private	static	string[]	paramKeyList_Str = new string[]{
		"USER_PROFILE_ID",
		"USER_NAME",
		"TUTORIAL_STEP",
		"USER_AGE",
		"USER_AGEDAY",
		"IS_WATCHED",
		"FIX_MESSAGE_" + AppDef.FIX_MESSAGE.JOIN_RAID.ToString(),
		"FIX_MESSAGE_" + AppDef.FIX_MESSAGE.SHAPE_CHANGE.ToString(),
		"FIX_MESSAGE_" + AppDef.FIX_MESSAGE.ESCAPE_BATTLE.ToString(),
		"FIX_MESSAGE_" + AppDef.FIX_MESSAGE.WIN_BATTLE.ToString(),
		"FIX_MESSAGE_" + AppDef.FIX_MESSAGE.CALL_HELP.ToString(),
		"SECOND_STAGE",
		"AREA_FIRST_SHOW",
	};

	/// <summary>
	/// These are exported with GetFloat and restored with float.Parse.
	/// </summary>
	private	static	string[]	paramKeyList_Float = new string[]{
		"USER_BGM",
		"USER_SE",
	};

	/// <summary>
	/// These are exported with GetInt, including USE_OUTER_BROWSER, and each is restored with
	/// int.Parse.
	/// </summary>
	private	static	string[]	paramKeyList_Int = new string[]{
		"USER_REVIEW",
		"LAST_QUEST_ID",
		"QUEST_RESIGN_CNT",
		"QUEST_COMBO_CNT",
		"QUEST_CANCEL_CNT",
		"QUEST_TOTAL_DAMAGE",
		"USE_OUTER_BROWSER",
	};
	private	static	Dictionary<string, int> aeg;
}
