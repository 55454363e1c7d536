// Stands in for NGUI's UICamera, the UI's input. There is no touch: the console's typed commands stand for it
// (registered at Awake through PlayerConsole): `click NAME` clicks a button as NGUI does (the OnClick message),
// `input NAME TEXT` types into an input and submits it, `show` prints the screen and the text of every active
// label and input. A button or input is looked for among the active ones on the front page, then in the whole
// scene but the pages under the front one; when the front page has none of that name, not even a hidden one, it gets a placeholder of that name,
// wired by the page as it wires its own. A name that no button has but a label's link ([url=NAME]) has clicks
// that link: the touch is at the link's line. `click NAME#N` clicks the Nth (from 1; from the end when negative) of
// the active buttons named NAME. `input NAME VALUE` moves the slider NAME to that value.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>最後に触れた位置 (click がラベルのリンクを押す時、その行の位置)</summary>
	public static Vector3 lastWorldPosition;

	void Awake()
	{
		PlayerConsole.Register("click", Click);
		PlayerConsole.Register("input", TypeInto);
		PlayerConsole.Register("show", args => Show());
	}

	static void Click(string args)
	{
		var name = args.Trim();
		var button = Find<UIButton>(name);
		if (button == null && ClickLink(name)) return;
		if (button == null && HiddenOnFrontPage<UIButton>(name)) { Debug.LogWarning("click: " + name + " is hidden"); return; }
		button = button ?? AddToFrontPage<UIButton>(name);
		if (button == null) { Debug.LogWarning("click: no button " + name); return; }
		if (!button.isEnabled) { Debug.LogWarning("click: " + name + " is disabled"); return; }
		button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>リンク [url=name] を持つアクティブなラベル (前面のページ、次にシーン全体) のその行を押す</summary>
	static bool ClickLink(string name)
	{
		var page = PlayerConsole.frontPage();
		var labels = (page == null ? new UILabel[0] : page.GetComponentsInChildren<UILabel>()).Concat(Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Where(l => !PlayerConsole.isCovered(l.gameObject)));
		var label = labels.FirstOrDefault(l => l.UrlPosition(name) != null);
		if (label == null) return false;
		lastWorldPosition = label.UrlPosition(name).Value;
		label.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	static void TypeInto(string args)
	{
		var space = args.IndexOf(' ');
		var name = space < 0 ? args : args.Substring(0, space);
		var text = space < 0 ? "" : args.Substring(space + 1);
		var slider = Find<UISlider>(name);
		if (slider != null) { slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); return; }	// スライダーはその値に動かす
		var input = Find<UIInput>(name);
		if (input == null && HiddenOnFrontPage<UIInput>(name)) { Debug.LogWarning("input: " + name + " is hidden"); return; }
		input = input ?? AddToFrontPage<UIInput>(name);
		if (input == null) { Debug.LogWarning("input: no input " + name); return; }
		input.value = text;
		input.Submit();
	}

	static void Show()
	{
		var screen = PlayerConsole.describeScreen();
		if (!string.IsNullOrEmpty(screen)) Debug.Log(screen);
		foreach (var c in Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			var label = c as UILabel;
			if (label != null && label.text.Length > 0) Debug.Log("  " + PathOf(label.transform) + ": " + OneLine(label.text));
			var input = c as UIInput;
			if (input != null) Debug.Log("  " + PathOf(input.transform) + " (input): " + OneLine(input.value));
		}
	}

	/// <summary>名前の (前にあるものほど後に見つかるので) 最後のアクティブなコンポーネント: まず前面のページ、次にシーン全体</summary>
	static T Find<T>(string name) where T : MonoBehaviour
	{
		int hash = name.LastIndexOf('#'), nth;	// NAME#N: その名前のアクティブなものの N 番目 (1 から、show の順。負なら後ろから: 同じ名前のリストのセル)
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash); else nth = -1;
		System.Func<IEnumerable<T>, T> pick = all => { var named = all.Where(c => c.name == name).ToList(); return named.ElementAtOrDefault(nth > 0 ? nth - 1 : named.Count + nth); };
		var page = PlayerConsole.frontPage();
		var found = page == null ? null : pick(page.GetComponentsInChildren<T>());
		return found ?? pick(Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(c => !PlayerConsole.isCovered(c.gameObject)));
	}

	/// <summary>前面のページに、その名前の非アクティブなものしか無いか (隠されたボタンは押せない)</summary>
	static bool HiddenOnFrontPage<T>(string name) where T : MonoBehaviour
	{
		var page = PlayerConsole.frontPage();
		return page != null && page.GetComponentsInChildren<T>(true).Any(c => c.name == name);
	}

	/// <summary>前面のページにプレースホルダーを足し、ページとその親にボタンをつながせる</summary>
	static T AddToFrontPage<T>(string name) where T : MonoBehaviour
	{
		var page = PlayerConsole.frontPage();
		if (page == null || string.IsNullOrEmpty(name)) return null;
		var added = (T)Resources.AddPlaceholder(page, name, typeof(T));
		if (typeof(T) == typeof(UIButton))
		{
			for (var t = page.transform; t != null; t = t.parent) t.gameObject.SendMessage("_setUIButtonClickHandler", SendMessageOptions.DontRequireReceiver);
		}
		return added;
	}

	/// <summary>いちばん外側の生成されたオブジェクト (名前が "(Clone)" で終わる) からのパス (無ければルートから)</summary>
	static string PathOf(Transform t)
	{
		var names = new List<string>();
		for (; t != null; t = t.parent) names.Insert(0, t.name);
		int outermost = names.FindIndex(n => n.EndsWith("(Clone)"));
		return string.Join("/", names.Skip(Mathf.Max(0, outermost)).ToArray());
	}

	static string OneLine(string text) { return text.Replace("\r", "").Replace("\n", "\\n"); }
}
