/*
 * Models the character library response: result gives hasCount and totalCount alongside charaList,
 * and each libraryCharaInfo entry nests its own SKILL_INFO list. Every type here is a field-only
 * container with no methods, so comparing hasCount with totalCount or filtering on HAS_ITEM is
 * left to the code that reads them.
 */
using System.Collections.Generic;

//------------------------------------------------------
//フェム図鑑情報取得
//------------------------------------------------------
public class API_library_getList : ApiParserBase
{
    public class result
    {
        public int hasCount;
        public int totalCount;
        /// <summary>
        /// Starts as an empty list rather than null, so a new result can be looped over without a
        /// null check.
        /// </summary>
        public List<libraryCharaInfo> charaList = new List<libraryCharaInfo>();
    }
    
    public class libraryCharaInfo
    {
        //キャラ共通コード
        public int ITEM_CODE;
        //最大レベル
        public int BASE_MAX_LEVEL;
        //キャラの売却価格
        public int ITEM_COST;
        //属性コード（1：火属性、2：水属性、3：風属性、4：光属性、5：闇属性、無し）
        public int ATTRIBUTE_CODE;
        //キャラ名
        public string ITEM_NAME;
        //キャラ区分（1：キャラクター、2：装備、3：素材）
        public int ITEM_DIV_CODE;
        //キャラ説明
        public string ITEM_EFFECT_DETAIL;
        //キャラのアイコンデータパス
        public string FILE_PATH;
        //キャラ詳細説明分
        public string ITEM_DETAIL;
        //キャラのレアリティ
        public int RARE_RANK;
        //キャラの属性label
        public string DIV_NAME;
        //アタックパラメータ（最大値）
        public int ATTACK_PLUS;
        //ディフェンスパラメータ（最大値）
        public int DEFENSE_PLUS;
        //スピードパラメータ（最大値）
        public int SPEED_PLUS;
        //HPパラメータ（最大値）
        public int HP_PLUS;
        /// <summary>
        /// This is an int rather than a bool, so compare it against a value instead of using it as
        /// a condition.
        /// </summary>
        public int HAS_ITEM;
        public List<skillInfo> SKILL_INFO = new List<skillInfo>();
    }
    
    /// <summary>
    /// Distinct from API_item_getList.skillInfo despite the shared name, because each outer class
    /// resolves skillInfo to its own nested type. This one has no SKILL_CODE field.
    /// </summary>
    public class skillInfo
    {
        //スキルの開放レベル
        public int LEVEL;
        //スキル区分（1：アクティブスキル、2：リーダースキル、4：パッシブスキル、5：フォースバーストスキル、6：ＵＲ与えダメージバーストスキル）
        public int SKILL_DIV;
        //スキルの最大レベル
        public int MAX_LEVEL;
        //スキルの名称
        public string SKILL_NAME;
        //スキルの説明文
        public string SKILL_EFFECT_DETAIL;
	}
    
}
