/*
 * 全体のワードリスト取得クラス 
 */

public class WORD_LIST
{
	/// <summary>
	/// Message constants; each \n inside a constant is a line break within the message text.
	/// </summary>
	public const string ERROR_TITLE = "注意";
	public const string ERROR_ENHANCE_VM_NOT_ENOUGH = "所持ディールが足りないため強化できません。";
	public const string ERROR_EVOLUTION_VM_NOT_ENOUGH = "所持ディールが足りないためランクアップできません。";
	public const string ERROR_ENHANCE_LEVEL_MAX = "レベルが最大のため強化できません。";
	public const string ERROR_ENHANCE_LEVEL_SKILL_MAX = "レベルとスキルレベルが最大のため強化できません。";
	public const string ERROR_ENHANCE_NOT_NEED_MATERIAL_SELECT = "スキルレベルアップに\n不要な素材が選択されているため強化できません。";
	
	public const string ERROR_TAKE_OVER_NOT_INPUT_CODE = "引き継ぎコードを入力してください";
	public const string ERROR_TAKE_OVER_NOT_INPUT_USER_NAME = "ユーザーIDを入力してください";

	/// <summary>
	/// A format string whose two {0} placeholders take the same argument, so the required rank and
	/// the unit count are one value, e.g. 3 gives RANK3 and 3 units. [00ffb9] and [-] wrap the text
	/// in a hex color tag.
	/// </summary>
	public const string ERROR_RANK_UP="ランクアップさせるとレベルの上限を\n解放することができます。\n\nランクアップさせるには[00ffb9]RANK{0}[-]のソウルユニットを\n[00ffb9]{0}体[-]素材として選択してください。";

	public const string ERROR_API_COMMUNICATION_TITLE = "通信エラー";

	/// <summary>
	/// Asks the user to wait and retry later because the line is congested.
	/// </summary>
	public const string ERROR_API_COMMUNICATION_MASSEGE = "ただいま回線が大変混雑しています。\nご迷惑をおかけして申し訳ありませんが\n今しばらくお時間を置いてから\n再度アクセスして下さい";

	public const string CONFIRMATION_TITLE			= "確認";
	/// <summary>
	/// The ★4 and RANK4 confirmations use a threshold of 4 or above that is written into the text
	/// rather than passed as an argument.
	/// </summary>
	public const string CONFIRMATION_HIGH_RARE 		= "★4以上のソウルユニットが含まれています。\n本当に強化を実行しますか?";
	public const string CONFIRMATION_HIGH_RARE_SALE = "★4以上のソウルユニットを売却しようとしています。\n売却を行いますか？";
	public const string CONFIRMATION_HIGH_RANK_SALE = "RANK4以上のソウルユニットを売却しようとしています。\n売却を行いますか？";
	public const string CONFIRMATION_HIGH_RANK_EVOLUTION = "RANK4以上のソウルユニットが素材に含まれています。\nランクアップを行いますか？";
	public const string CONFIRMATION_HIGH_RANK_ENHANCE   = "RANK4以上のソウルユニットが素材に含まれています。\n強化を行いますか？";
	/// <summary>
	/// Warns that a max-level unit can only have its skill enhanced and gains no experience.
	/// </summary>
	public const string CONFIRMATION_BASE_SEOUL_LEVEL_MAX = "最大レベルのソウルユニットはスキル強化のみでき\n経験値を獲得できません。\nソウルユニットの強化を行いますか？";
	/// <summary>
	/// The three magic-stone variants differ only in the action they name: rank-up, enhance or
	/// sale.
	/// </summary>
	public const string CONFIRMATION_EQUIP_MAGIC_STONE_DELETE_EVOLUTION 	= "選択された素材ソウルユニットは、\nマジックストーンを装備中です。\n装備中のマジックストーンは破棄されますが\n本当にランクアップを実行しますか?";
	public const string CONFIRMATION_EQUIP_MAGIC_STONE_DELETE_ENHANCE 	= "選択された素材ソウルユニットは、\nマジックストーンを装備中です。\n装備中のマジックストーンは破棄されますが\n本当に強化を実行しますか？";
	public const string CONFIRMATION_EQUIP_MAGIC_STONE_DELETE_SALE 		= "売却するソウルユニットは、\nマジックストーンを装備中です。\n装備中のマジックストーンは破棄されますが\n本当に売却を実行しますか？";
	public const string CONFIRMATION_ENHANCE_IS_AROUSAL		= "覚醒済みのソウルユニットが素材に含まれています。\n強化を行いますか？";
	public const string CONFIRMATION_SALE_IS_AROUSAL		= "覚醒済みのソウルユニットを売却しようとしています。\n売却を行いますか？";
	
	public const string CONFIRMATION_HIGH_RARE_AROUSAL 		= "★4以上の覚醒素材を消費して、\n覚醒を実行しますがよろしいですか？";
	public const string CONFIRMATION_OPEN_BROWSER = "ブラウザを開きます。よろしいですか?";

	//ー―ー―ー＋ギフト
	public const string PRESENT_RECEIVE_ALL_TITLE = "一括受け取り";
	public const string PRESENT_RECEIVE_ALL_MASSEGE = "一括でプレゼントを受け取ります。\n受け取りますか？";
	/// <summary>
	/// MVP-reward variant of the bulk-receive confirmation.
	/// </summary>
	public const string PRESENT_RECEIVE_ALL_MASSEGE_MVP = "一括でMVP褒賞を受け取ります\nよろしいですか？";

	public const string PRESENT_NOT_RECEIVE_TITLE = "受け取り失敗";
	public const string PRESENT_NOT_RECEIVE_MASSEGE = "所持上限を超えているため、\n受け取ることが出来ません。";
	public const string INVITE_GET_REWARD = "招待褒賞を獲得しました。";
	public const string INVITE_NOT_GET_REWARD = "獲得上限のため\n招待褒賞を獲得できませんでした。";

	//レビューGET
	public const string REVIEW_GET_ITEM_TITLE = "評価褒賞";
	public const string REVIEW_NOT_GET_ITEM = "通信エラーにより、\n評価褒賞の「ソウルジェム」を受け取れませんでした。\n通信状況をご確認の上、再度お試しください。";
	/// <summary>
	/// The count of 10 is fixed in the text, not formatted in.
	/// </summary>
	public const string REVIEW_GET_ITEM = "評価褒賞として、\n「ソウルジェム」10個を受け取りました！\nプレゼントページからご確認下さい。";
}
