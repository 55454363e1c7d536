/*
 * Checks the unit screens in two ways. Scripted runs of the player drive taps, waits and animation
 * events, and the tests search the printed output for labels, pages and API calls. In-process
 * tests build pages in the current Scene and read their labels and buttons directly. The scripted
 * helpers build on each other: ToDetail extends ToFormation, ToMagicStones extends ToDetail, and
 * Run adds the quit command and starts the player on a chosen screen. In-process tests first put
 * their data into SAStackManager under the keys the pages read, then call Open, which clears the
 * Scene, sets UnitsTestScreen.page and changes to that screen so that page comes up alone.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using WeldaNex;
using Xunit;

// A page of the units alone on a screen (RES_ID_UnitsTestScreen), for the in-process tests.
public class UnitsTestScreen : SAUIScreenBase
{
	/// <summary>
	/// Static and shared by every in-process test: Open writes it just before each screen change,
	/// and UIInit reads it when the new screen starts.
	/// </summary>
	public static string page;
	protected override void UIInit() { _defaultPageResourceID = page; SetInitComplete(); }
}

/// <summary>
/// Units: the formation (decks, leader, change, details), magic stones and equipment, selling stones from the
/// formation, the unit list; then the rules they rest on (the sort menu's orders, the deck's four slots, the
/// refusals of enhancing and removing a stone, the units of a stone's effects).
/// </summary>
public class UnitsTests
{
	/// <summary>the formation screen; to the change page of the deck's Nth folder; its first unit held (a long press) to the detail</summary>
	const string ToFormation = "wait 3\n";
	/// <summary>
	/// The folder number goes into the bt_Change click, and the PhantomItem#1 press sent with true
	/// is the long press that opens the detail; each wait lets a page finish opening before the
	/// next command.
	/// </summary>
	static string ToDetail(int folder) { return ToFormation + "click bt_Change#" + folder + "\nwait 3\nsend PhantomItem#1 OnPress true\nwait 3\n"; }
	static string ToMagicStones(int folder) { return ToDetail(folder) + "click bt_MagicStone\nwait 3\n"; }

	/// <summary>
	/// Each call starts its own PlayerRun and disposes it after the run, so scripted tests keep no
	/// saved state between them; the screen argument is passed to the player as its start screen.
	/// </summary>
	static string Run(string commands, string screen = "RES_ID_UIScreenCharaFormation")
	{
		using (var player = new PlayerRun())
		{
			return player.Run(commands + "quit\n", "--screen " + screen);
		}
	}

	[Fact]
	public void FromMyPagesFooterTheFormationShowsItsDecksSwitchesDeckAndSetsALeader()
	{
		using (var player = new PlayerRun())
		{
			// The tutorial step is written as finished so that the title leads to my page and its
			// footer rather than to a tutorial step.
			var prefs = Path.Combine(player.Home, ".config", "unity3d", "Talrolio", "SoulsAlchemist", "PlayerPrefs.json");
			Directory.CreateDirectory(Path.GetDirectoryName(prefs));
			File.WriteAllText(prefs, "{\"USER_ID\": \"100001\", \"PASSWORD\": \"pass\", \"TUTORIAL_STEP\": \"STEP_990_FINISHED\", \"VERSION_UPDATED_FLG\": 0}");
			// bt_Next switches to the second deck, and bt_Leader is tapped twice: the first tap
			// sets the leader, and the second finds that unit's button disabled.
			var output = player.Run("wait 9\nclick btTitle\nwait 2\nsend _objTransitionBoard moveToNext\nwait 3\nclick bt_Chara\nclick btn_CharaFormation\nwait 3\nshow\n"
				+ "click bt_Next\nwait 2\nshow\nclick bt_Leader\nwait 2\nclick bt_Leader\nquit\n");
			Assert.Contains("ScreenChange: RES_ID_UISCREENCHARAFORMATION", output);
			Assert.Contains("UIPageCharaFormation/_labelTotal: 総合戦闘力 5340", output);
			Assert.Contains("_gridRoot_CharaSummary0/UIObjCharaFormation_CharaSummaryCell_Icons_3/_objPhantomRootList0/UIObj_CharacterThumbnail(Clone)_1/_lvLabel: Lv20", output);
			Assert.Equal(2, Regex.Matches(output, "API: FORMATION_GETLIST").Count);
			Assert.Contains("UIPageCharaFormation/_labelTotal: 総合戦闘力 3980", output);	// deck 2
			Assert.Contains("_gridRoot_CharaSummary1/UIObjCharaFormation_CharaSummaryCell_Icons_3/_objPhantomRootList0/UIObj_CharacterThumbnail(Clone)_1/_lvLabel: Lv30", output);
			// Exactly one deck change means only the first leader tap reached the server; the
			// second tap hit the disabled button.
			Assert.Single(Regex.Matches(output, "API: FORMATION_CHANGEDECKINFO"));
			Assert.Contains("click: bt_Leader is disabled", output);	// the new leader's button
		}
	}

	[Fact]
	public void TheChangePageListsTheFoldersUnitsSortsThemAndPutsOneIntoTheDeck()
	{
		var output = Run(ToFormation + "click bt_Change\nwait 3\nshow\nclick bt_SortMenu\nwait 1\nclick bt_Sort_LEVEL_ASC\nclick bt_OK\nwait 1\n"
			+ "click PhantomItem#1\nwait 1\nshow\nclick bt_OK\nwait 2\n");
		Assert.Contains("UIPageCharaFormation_Change/_labelMainCharaName: ミオ", output);
		Assert.Contains("UIObjCommon_SortMenu(Clone)/_numLabelText: 3", output);	// the folder's 3 of the 9 units
		Assert.Contains("UIObjCommon_SortMenu(Clone)/_labelText: レベル↑", output);
		Assert.Contains("_objCharaCellList0/PhantomFormation/_labelHP: 780", output);
		Assert.Contains("_objCharaCellList1/PhantomFormation/_labelHP: 400", output);	// the lowest level unit joins second
		Assert.Contains("API: FORMATION_CHANGE appli/formation/change.json", output);
		// The carriage returns are removed and the trailing newline is kept, so the match is the
		// whole page ID on its own line and not the start of a longer ID such as the change
		// page's.
		Assert.Contains("PageOpen: RES_ID_UIPAGECHARAFORMATION\n", output.Replace("\r", ""));
	}

	[Fact]
	public void HoldingAUnitOpensItsDetailWithItsFiguresAndSkills()
	{
		var output = Run(ToDetail(4) + "show\nclick bt_Back\nwait 1\nshow\n");
		Assert.Contains("pages: UIPageCharaFormation_Change > UIPageCharaFormation_Detail", output);
		Assert.Contains("UIObjCharaFormation_PhantomInfoFrame(Clone)/_labelPhantomName: 紅蓮のカグラ", output);
		Assert.Contains("UIObjCommon_UnitInfoDetail(Clone)/_labelStatusLevelValue: 15/30", output);
		Assert.Contains("_gridRoot_status/_prefStatusInfoCell(Clone)/_labelValue: 780", output);
		Assert.Contains("_gridRoot_skill/_prefSkillInfoCell(Clone)/_labelName: CT短縮", output);
		// `.*` stops at a newline but can take a carriage return, which TrimEnd removes; the last
		// pages line shows that bt_Back closed the detail.
		Assert.EndsWith("pages: UIPageCharaFormation_Change", Regex.Matches(output, "pages: .*").Cast<Match>().Last().Value.TrimEnd());
	}

	[Fact]
	public void AStoneChosenFromItsCategoryShowsItsEffectsAndIsEquipped()
	{
		var output = Run(ToMagicStones(4) + "click Category#2\nwait 1\nclick MagicStoneItem#1\nwait 1\nshow\nclick bt_Equip\nwait 3\n");
		Assert.Contains("UIPageCharaFormation_MagicStone/_labelMagicStoneStock: 所持数   5 /  50", output);
		Assert.Contains("MAGICSTONEINFO_SELECT(Clone)/_labelMagicStoneName: 翠玉の魔石", output);
		Assert.Contains("MAGICSTONEINFO_SELECT(Clone)/_labelSetEffect: 2個セットでHP+50", output);
		Assert.Contains("MAGICSTONEINFO_SELECT(Clone)/_objMainEffect/_prefMSEffectCell(Clone)/_labelBefore: +80", output);
		Assert.Contains("MAGICSTONEINFO_SELECT(Clone)/_gridRoot_SubEffect/_prefMSEffectCell(Clone)/_labelBefore: +10", output);
		Assert.Contains("API: EQUIPMENT_CHANGE", output);
		Assert.Equal(4, Regex.Matches(output, "API: ITEM_GETLIST").Count);	// the units, the stones, then both again after the change
	}

	[Fact]
	public void AnEquippedStoneIsEnhancedToItsNewSlotAndRemoved()
	{
		// The enhance animation's events are sent by name, in order. bt_Remove is tapped twice:
		// the first tap opens the remove page, and the second confirms on it.
		var output = Run(ToMagicStones(1) + "click bt_Enhance_equip\nwait 2\nshow\nclick bt_Enhance\nwait 1\nsend _objCircle switchLoop\nwait 1\n"
			+ "send RES_ID_EQUIPMENT_SUCCESS(Clone) showResult\nsend RES_ID_EQUIPMENT_SUCCESS(Clone) finish\nwait 1\nshow\nclick bt_Back\nwait 2\n"
			+ "click bt_Remove\nwait 2\nshow\nclick bt_Remove\nwait 3\n");
		Assert.Contains("UIPageCharaEquipment_Select/_labelCost: 1000", output);
		Assert.Contains("API: ENHANCE_ACCESARY", output);
		Assert.Contains("UIPageCharaEquipment_Select/_labelTotal: 48000", output);
		Assert.Contains("UIPageCharaEquipment_Select/_labelCost: 1500", output);
		Assert.Contains("UIObj_MagicStoneThumbnail(Clone)/_labelLv: +2", output);
		Assert.Contains("_objMSEffectCell(Clone)/_labelBefore: +5", output);	// the new DEF slot
		Assert.Contains("UIPageCharaEquipment_Remove/_labelInfo: このマジックストーンを外しますか？", output);
		// Enhancing calls ENHANCE_ACCESARY, so the single equipment change comes from the removal
		// alone.
		Assert.Single(Regex.Matches(output, "API: EQUIPMENT_CHANGE"));
	}

	[Fact]
	public void StonesChosenInSellModeAreSoldForTheirTotal()
	{
		var output = Run(ToMagicStones(1) + "click bt_SellMode\nclick Category#1\nwait 1\nclick MagicStoneItem#1\nclick MagicStoneItem#2\nwait 1\n"
			+ "click bt_Sell\nwait 2\nshow\nclick btYes\nwait 2\nshow\nclick btOK\nwait 3\nshow\n");
		Assert.Contains("UIPageCharaFormation_MagicStone/SellMode/SelectCount:  2 / 10", output);
		Assert.Contains("UIPageCharaFormation_SellConfirmation/_labelPrice: 500", output);
		Assert.Contains("UIPageCharaFormation_SellConfirmation/_labelTotal: 12500", output);
		Assert.Contains("API: SELL_EQUIPEXECUTE", output);
		Assert.Contains("UIPageCommon_OkDialog/_titleLabel: 売却完了", output);
		// Group 1 is the text after "pages: ". The last such line shows that the sale and its
		// dialog hand back to the magic stone page.
		Assert.Equal("UIPageCharaFormation_Change > UIPageCharaFormation_MagicStone", Regex.Matches(output, "pages: (.*)").Cast<Match>().Last().Groups[1].Value.TrimEnd());
	}

	[Fact]
	public void TheUnitListSortsAndShowsTheChosenUnitsStatus()
	{
		var output = Run("wait 4\nclick UnitItem#3\nwait 1\nclick bt_SwitchToStatus\nwait 1\nshow\nclick bt_SortMenu\nwait 1\nclick bt_Sort_LEVEL_ASC\nclick bt_OK\nwait 1\n"
			+ "click UnitItem#1\nwait 1\nshow\n", "RES_ID_UIScreenUnitInfo");
		Assert.Contains("UIObjCommon_SortMenu(Clone)/_numLabelText: 9/100", output);
		Assert.Contains("_scrUnitBaseInfoFrame/_labelPhantomName: 炎刃のグレン", output);	// the third by rarity
		Assert.Contains("UIObjCommon_UnitInfoDetail(Clone)/_gridRoot_status/_prefStatusInfoCell(Clone)/_labelBuff: +60", output);
		Assert.Contains("UIObjCommon_SortMenu(Clone)/_labelText: レベル↑", output);
		Assert.Contains("_scrUnitBaseInfoFrame/_labelPhantomName: 疾風のハヤテ", output);	// the first by level
	}

	/// <summary>
	/// Builds the least unit data the thumbnails read. ITEM_CODE grows with the id (id 3 gives
	/// 50100003), so a higher id means a higher code. Skill and equip lists are empty, not null.
	/// </summary>
	static API_item_getList.charaInfo Unit(int id, int folder, int rare, int level, int hp = 100, int attribute = 1)
	{
		return new API_item_getList.charaInfo { CHARA_ID = id, ITEM_CODE = 50100000 + id, FOLDER_CODE = folder, RARE_RANK = rare, LEVEL = level, TOTAL_HP = hp,
			ATTRIBUTE_CODE = attribute, FILE_PATH = "i" + id, SKILL_INFO = new List<API_item_getList.skillInfo>(), EQUIP_INFO = new List<API_item_getList.charaEquipInfo>() };
	}

	[Fact]
	public void TheSortMenuOrdersByItsKeyThenByRarityAndCodeAndTheGridFollows()
	{
		Scene.Clear();
		var grid = new GameObject("grid").AddComponent<UIGrid>();
		var scroll = new GameObject("scroll", typeof(UIPanel)).AddComponent<UIScrollView>();
		var menu = ((GameObject)Object.Instantiate(Resources.Load("RES_ID_UIObjCommon_SortMenu"))).GetComponent<UIObjCommon_SortMenu>();
		// Units 2 and 3 share rarity 40, units 1 and 2 share level 10, and units 2 and 4 share HP
		// 300, so each order below shows its tie-break. RARE_DESC gives 40, 40, 30, 20; between 2
		// and 3 the higher code 50100003 goes first, giving 3, 2, 1, 4.
		var units = new[] { Unit(1, 1, 30, 10, 500, 2), Unit(2, 1, 40, 10, 300, 1), Unit(3, 1, 40, 5, 900, 2), Unit(4, 1, 20, 20, 300, 1) };
		var thumbs = units.Select(u =>
		{
			var thumb = ((GameObject)Object.Instantiate(Resources.Load("RES_ID_UIObj_CharacterThumbnail"), grid.transform)).GetComponent<UIObj_CharacterThumbnail>();
			thumb.SetCharacterData(u);
			return thumb;
		}).ToList();
		menu.SetListItem(null, thumbs, scroll, grid);
		// Returns the CHARA_IDs in the order ListSort gives for the key.
		System.Func<UIPageCommon_SortMenuDialog.SORT_DIV_LIST, int[]> order = key => menu.ListSort(key).Select(t => t.CHARA_ID).ToArray();

		Assert.Equal(new[] { 3, 2, 1, 4 }, order(UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_DESC));	// same rarity: the higher code first
		// Level 20 comes first (unit 4), then the level-10 pair with rarity 40 before 30 (units 2
		// and 1), then level 5 (unit 3).
		Assert.Equal(new[] { 4, 2, 1, 3 }, order(UIPageCommon_SortMenuDialog.SORT_DIV_LIST.LEVEL_DESC));	// same level: the rarer first
		// The grid's children are laid out by the sort just made.
		Assert.Equal(new[] { 4, 2, 1, 3 }, grid.GetChildList().Select(t => t.GetComponent<UIObj_CharacterThumbnail>().CHARA_ID).ToArray());
		// HP 300 is shared by unit 4 (rarity 20) and unit 2 (rarity 40), so 4 leads, then 500 and
		// 900.
		Assert.Equal(new[] { 4, 2, 1, 3 }, order(UIPageCommon_SortMenuDialog.SORT_DIV_LIST.HP_ASC));	// same HP: the less rare first
		// Attribute 1 holds units 2 and 4, rarer first, then attribute 2 holds units 3 and 1.
		Assert.Equal(new[] { 2, 4, 3, 1 }, order(UIPageCommon_SortMenuDialog.SORT_DIV_LIST.ELEMENT_ASC));	// same attribute: the rarer first
		Assert.Equal(new[] { 4, 3, 2, 1 }, order(UIPageCommon_SortMenuDialog.SORT_DIV_LIST.GET_DATE_DESC));	// the newest (highest ID) first
		// The menu's label names the key of the last sort.
		Assert.Equal("入手日↓", menu.GetComponentsInChildren<UILabel>().First(l => l.name == "_labelText").text);
		Assert.Equal(5, UIPageCommon_SortMenuDialog.GetSortList("Library").Length);	// the library's thumbnails have no level or status
	}

	static SAUIContentManager Manager { get { return SAUISystemManager.Instance.CurrentScreen.OwnerScreenManager; } }

	/// <summary>the page alone on a screen, ready for taps</summary>
	static SAUIPageBase Open(string page)
	{
		Scene.Clear();
		new GameObject("UI Root").AddComponent<SAUISystemManager>();
		UnitsTestScreen.page = page;
		SAUISystemManager.setScreenChange("RES_ID_UnitsTestScreen");
		// The assertion fails if RunUntil reports false, that is, if the page never opens or never
		// accepts touches.
		Assert.True(Scene.RunUntil(() => SAUISystemManager.Instance.CurrentScreen != null && Manager.FrontPage != null && Manager.FrontPage.IsTouchEnable));
		return Manager.FrontPage;
	}

	/// <summary>
	/// Unity's GetComponentsInChildren skips inactive objects here, and First throws when no label
	/// by that name is active.
	/// </summary>
	static string Label(Component page, string name) { return page.GetComponentsInChildren<UILabel>().First(l => l.name == name).text; }
	static bool Enabled(Component page, string name) { return page.GetComponentsInChildren<UIButton>().First(b => b.name == name).isEnabled; }

	[Fact]
	public void AFifthUnitIsRefusedUntilASlotIsFreedAndTheOthersCloseUp()
	{
		const int FOLDER = 60100009;
		// Units 901 to 905 have rarity 10 to 50 and level 1 to 5; only the first four are in the
		// deck, at display order 1 to 4.
		var units = Enumerable.Range(1, 5).Select(i => Unit(900 + i, FOLDER, 10 * i, i)).ToList();
		var summary = new UIObjCommon_DeckInfo.CharaSummary(1, new API_formation_getList.folderInfo { FOLDER_CODE = FOLDER, FOLDER_NAME = "テスト", DISP_ORDER = 1 });
		summary.charaInfoList.AddRange(units.Take(4).Select((u, i) => new API_formation_getList.charaInfo { CHARA_ID = u.CHARA_ID, FOLDER_CODE = FOLDER, DISP_ORDER = i + 1 }));
		SAStackManager.set("STACK_CURRENT_MAINCHARA_SUMMARY", summary);
		SAStackManager.set("STACK_ALL_CHARAINFOLIST", units);
		SAStackManager.set("STACK_REQUEST_UPDATE_DATA_CHARAINFO", false);	// the list is at hand: no call
		// The list items are keyed by CHARA_ID; a duplicate ID would make ToDictionary throw.
		var items = Open("RES_ID_UIPageCharaFormation_Change").GetComponentsInChildren<UIObj_PhantomListItem>().ToDictionary(i => i.GetCharaInfo().CHARA_ID);
		System.Action<int> tap = id => items[id].SendMessage("OnClick");
		// Gives each unit's slot number when it is selected and 0 otherwise, in the order of the
		// units list.
		System.Func<int[]> numbers = () => units.Select(u => items[u.CHARA_ID].GetSelectFlag() ? items[u.CHARA_ID].GetNumber() : 0).ToArray();
		Assert.Equal(new[] { 1, 2, 3, 4, 0 }, numbers());

		// With all four slots full, tapping 905 opens the OK dialog and leaves every number as it
		// was.
		tap(905);
		Assert.True(Scene.RunUntil(() => Manager.FrontPage.name == "UIPageCommon_OkDialog"));
		Assert.Equal("ソウルユニット編成枠に空きがありません。", Label(Manager.FrontPage, "_messageLabel"));
		Assert.Equal(new[] { 1, 2, 3, 4, 0 }, numbers());
		Manager.BackPage();
		// Taps go only to a page that accepts touches, so the test waits for the change page again
		// after the dialog closes.
		Assert.True(Scene.RunUntil(() => Manager.FrontPage.name == "UIPageCharaFormation_Change" && Manager.FrontPage.IsTouchEnable));

		tap(902);
		tap(905);
		// Removing 902 frees slot 2; 903 and 904 close up to 2 and 3, and 905 joins as 4. The
		// numbers change at once, with no frames run.
		Assert.Equal(new[] { 1, 0, 2, 3, 4 }, numbers());
		Assert.Equal("UIPageCharaFormation_Change", Manager.FrontPage.name);
	}

	[Fact]
	public void EnhancingIsRefusedAtTheTopLevelOrWithoutTheCostAndRemovingWithoutTheUnsetCost()
	{
		// The user's VM is 400, and the costs below are checked against it: 401 is refused and 400
		// is allowed.
		SAStackManager.set("STACK_USERINFO_RESULT", new API_user_getUserInfo.result { userInfo = new API_user_getUserInfo.userInfo { VM = 400 } });
		System.Func<int, int, int, API_item_getList.equipInfo> stone = (level, cost, unset) => new API_item_getList.equipInfo { ITEM_NAME = "石", FILE_PATH = "ms1",
			LEVEL = level, MAX_LEVEL = 10, ACCESARY_LVUP_COST = cost, UNSET_VAL = unset, MAIN_SLOT = "ATK_ADD_VAL", SUB1_SLOT = "", SUB2_SLOT = "", SUB3_SLOT = "" };

		// Level 10 equals MAX_LEVEL, so the page refuses on level before looking at cost.
		SAStackManager.set("STACK_CURRENT_EQUIP_INFO", stone(10, 100, 0));
		// Each Open clears the Scene and builds the page again, so it reads the stone set just
		// before it.
		var page = Open("RES_ID_UIPageCharaEquipment_Select");
		Assert.Equal("レベルは最大です。これ以上強化できません。", Label(page, "_labelInfo"));
		Assert.False(Enabled(page, "bt_Enhance"));
		SAStackManager.set("STACK_CURRENT_EQUIP_INFO", stone(9, 401, 0));
		page = Open("RES_ID_UIPageCharaEquipment_Select");
		Assert.Equal("所持金が不足しているため強化できません。", Label(page, "_labelInfo"));
		Assert.False(Enabled(page, "bt_Enhance"));
		SAStackManager.set("STACK_CURRENT_EQUIP_INFO", stone(9, 400, 0));
		Assert.True(Enabled(Open("RES_ID_UIPageCharaEquipment_Select"), "bt_Enhance"));

		// Removing uses UNSET_VAL as its cost and shows it. At 401 the remove button is off while
		// bt_Back stays on.
		SAStackManager.set("STACK_CURRENT_EQUIP_INFO", stone(1, 0, 401));
		page = Open("RES_ID_UIPageCharaEquipment_Remove");
		Assert.Equal("所持金が不足しているため外せません。", Label(page, "_labelInfo"));
		Assert.Equal("401", Label(page, "_labelCost"));
		Assert.False(Enabled(page, "bt_Remove"));
		Assert.True(Enabled(page, "bt_Back"));
	}

	[Fact]
	public void AStonesEffectsShowPerCentForRatiosAndForEverySlotOfARatioStone()
	{
		Scene.Clear();
		// One info object is reused, so each SetData must rebuild the effect cells left by the
		// previous call.
		var info = ((GameObject)Object.Instantiate(Resources.Load("RES_ID_UIObjCharaFormation_MagicStoneInfo"))).GetComponent<UIObjCharaFormation_MagicStoneInfo>();
		System.Func<API_item_getList.equipInfo, string[]> effects = stone =>
		{
			info.SetData(stone, "set", UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.SELECT);
			return info.GetComponentsInChildren<UILabel>().Where(l => l.name == "_labelBefore").Select(l => l.text).ToArray();
		};
		// The main slot comes first, then the subs, and the empty third sub adds no cell.
		// CRITICAL_OCCURING_RATIO shows as per cent even without the ratio flag.
		var stone = new API_item_getList.equipInfo { ITEM_NAME = "石", FILE_PATH = "ms1", LEVEL = 1, MAX_LEVEL = 10, MAIN_SLOT = "HP_ADD_VAL", SUB1_SLOT = "CRITICAL_OCCURING_RATIO",
			SUB2_SLOT = "SPEED_ADD_VAL", SUB3_SLOT = "", HP_ADD_VAL = 60, CRITICAL_OCCURING_RATIO = 5, SPEED_ADD_VAL = 3 };
		Assert.Equal(new[] { "+60", "+5%", "+3" }, effects(stone));
		// With the ratio flag set, every slot shows per cent, flat values included.
		stone.ACCESARY_IS_RATIO_FLG = 1;
		Assert.Equal(new[] { "+60%", "+5%", "+3%" }, effects(stone));
		stone.SUB1_SLOT = stone.SUB2_SLOT = "";
		Assert.Equal(new[] { "+60%" }, effects(stone));	// the cells of the stone before are gone
	}
}
