// Stand-in for the Unity engine: Resources and the prefabs. Scenes and prefabs are not written: a
// resource ID names its class (RES_ID_UIPageGuild_Search is a GameObject carrying UIPageGuild_Search,
// whatever the case), a text resource is a file under Resources/ beside the program, and missing art is a
// blank placeholder. Instantiate copies the serialized fields as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		const string RESOURCE_ID_PREFIX = "RES_ID_";
		const int MAX_FILL_DEPTH = 4;
		const string PREFAB_VALUES = "Prefabs";
		static JObject prefabValues;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static Dictionary<string, Type> componentTypes;
		static int fillDepth;

		/// <summary>テキストリソースのフォルダ</summary>
		public static string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>
		/// A path with no matching file and no known component class still gives an object here: a
		/// blank placeholder GameObject, or a new instance for other concrete Object types. Unity's
		/// Resources.Load gives null for an asset that is not there.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			var key = type.FullName + ":" + path;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset) return asset;
			asset = LoadText(path, type) ?? LoadScriptableObject(path, type) ?? LoadPrefab(path, type);
			if (asset == null && typeof(Component).IsAssignableFrom(type)) asset = ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
			if (asset == null && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Component).IsAssignableFrom(type))
			{
				asset = (Object)Activator.CreateInstance(type, true);
			}
			if (asset != null && !(asset is GameObject)) asset.name = Path.GetFileName(path);
			loaded[key] = asset;
			return asset;
		}

		/// <summary>
		/// The body is empty, so nothing is released, and no AsyncOperation is returned. Unity's
		/// method unloads unreferenced assets and returns an operation that can be waited on.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		/// <summary>プレハブにあるはずのオブジェクトを足す (type を持つ子 name)</summary>
		public static Component AddPlaceholder(GameObject parent, string name, Type type)
		{
			return Child(parent, name).AddComponent(type);
		}

		static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name, parent.isAsset) { isPlaceholder = true };
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		static Object LoadText(string path, Type type)
		{
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			var file = FindFile(path);
			return file == null ? null : new TextAsset(File.ReadAllBytes(file));
		}

		static string FindFile(string path)
		{
			var dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
			return Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
		}

		/// <summary>ScriptableObject のアセットは同じ名前の JSON ファイル (シリアライズされたフィールドの値)</summary>
		static Object LoadScriptableObject(string path, Type type)
		{
			if (!typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			var file = FindFile(path);
			if (file == null) return null;
			var asset = (ScriptableObject)Activator.CreateInstance(type, true);
			JsonConvert.PopulateObject(File.ReadAllText(file), asset);
			return asset;
		}

		/// <summary>プレハブのコンポーネントに入っている値 (クラス名 → フィールド名 → 値)</summary>
		static JObject PrefabValues()
		{
			if (prefabValues == null)
			{
				var file = FindFile(PREFAB_VALUES);
				prefabValues = file == null ? new JObject() : JObject.Parse(File.ReadAllText(file));
			}
			return prefabValues;
		}

		static Object LoadPrefab(string path, Type type)
		{
			if (!type.IsAssignableFrom(typeof(GameObject))) return null;
			var name = Path.GetFileName(path);
			var className = name.StartsWith(RESOURCE_ID_PREFIX, StringComparison.OrdinalIgnoreCase) ? name.Substring(RESOURCE_ID_PREFIX.Length) : name;
			Type componentType;
			if (!ComponentTypes().TryGetValue(className.ToLowerInvariant(), out componentType))
			{
				var blank = new GameObject(name, true) { isPlaceholder = true };
				var blankValues = PrefabValues()[name] as JObject;
				if (blankValues != null) PrefabValueConverter.Populate(blankValues, blank, blank);
				return blank;
			}
			var prefab = new GameObject(componentType.Name, true) { isPlaceholder = true };
			var component = prefab.AddComponent(componentType);
			var values = PrefabValues()[componentType.Name] as JObject;
			if (values != null) PrefabValueConverter.Populate(values, component, prefab);
			return prefab;
		}

		/// <summary>
		/// プレハブの値: 各フィールドの値。オブジェクトの参照は値がクラス名 (プレハブにあるそのコンポーネント。"子のパス/クラス名" ならその子にあるもの。"RES_ID_..." ならそのプレハブ)、
		/// 子のオブジェクトは値が JSON のオブジェクト ("$add" で足す・"$disabled" で止めるコンポーネントのクラス名、"$inactive": true で非アクティブ、"$only": true で GetComponent に足さずに答える、ほかはそのフィールドの値)、
		/// "$children" はフィールドに無い子 (パス → その子の値: GameObject.Find や名前で探される子。その値のクラス名はそのコンポーネントの値)、
		/// 配列とリストは要素数 (null の要素は FillReferences が子で埋める)
		/// </summary>
		sealed class PrefabValueConverter : JsonConverter
		{
			readonly GameObject prefab;
			PrefabValueConverter(GameObject prefab) { this.prefab = prefab; }

			internal static void Populate(JObject values, Object target, GameObject prefab)
			{
				var go = target as GameObject ?? ((Component)target).gameObject;
				foreach (var name in values["$add"] ?? new JArray()) go.AddComponent(ComponentTypes()[((string)name).ToLowerInvariant()]);
				foreach (var name in values["$disabled"] ?? new JArray()) ((Behaviour)go.GetComponent(ComponentTypes()[((string)name).ToLowerInvariant()])).enabled = false;
				if (values["$inactive"] != null) go.SetActive(false);
				if (values["$only"] != null) go.isPlaceholder = false;	// GetComponent は持つものだけで答える
				foreach (var child in ((JObject)values["$children"] ?? new JObject()).Properties()) Populate((JObject)child.Value, go.transform.Find(child.Name).gameObject, prefab);
				var fields = (JObject)values.DeepClone();
				fields.Remove("$add");
				fields.Remove("$disabled");
				fields.Remove("$children");
				fields.Remove("$inactive");
				fields.Remove("$only");
				if (target is GameObject) { foreach (var c in fields.Properties()) Populate((JObject)c.Value, go.GetComponent(ComponentTypes()[c.Name.ToLowerInvariant()]), prefab); return; }	// 子のオブジェクトの値: クラス名 → そのコンポーネントの値
				var settings = new JsonSerializerSettings { ContractResolver = new FieldResolver(), Converters = { new PrefabValueConverter(prefab) } };
				JsonSerializer.Create(settings).Populate(fields.CreateReader(), target);
				FillReferences((Component)target);
			}

			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
			public override bool CanWrite { get { return false; } }
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				var token = JToken.Load(reader);
				if (token.Type == JTokenType.String)
				{
					var path = (string)token;
					if (path.StartsWith(RESOURCE_ID_PREFIX, StringComparison.OrdinalIgnoreCase))	// 別のプレハブ (アセット) の参照: Instantiate のもと
					{
						var asset = (GameObject)Load(path, typeof(GameObject));
						return objectType == typeof(GameObject) ? asset : (object)asset.GetComponent(objectType);
					}
					int slash = path.LastIndexOf('/');
					var owner = slash < 0 ? prefab.transform : prefab.transform.Find(path.Substring(0, slash));
					var type = ComponentTypes()[path.Substring(slash + 1).ToLowerInvariant()];
					var found = owner.GetComponentsInChildren(type, true).FirstOrDefault();
					return objectType == typeof(GameObject) && found != null ? found.gameObject : (object)found;	// GameObject の参照: そのコンポーネントのオブジェクト
				}
				if (token.Type == JTokenType.Object && existingValue is Object existing) Populate((JObject)token, existing, prefab);
				return existingValue;
			}
		}

		static Dictionary<string, Type> ComponentTypes()
		{
			if (componentTypes != null) return componentTypes;
			componentTypes = new Dictionary<string, Type>();
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.IsDynamic) continue;
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var t in types)
				{
					if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsNested) componentTypes[t.Name.ToLowerInvariant()] = t;
				}
			}
			return componentTypes;
		}

		/// <summary>
		/// プレハブの参照を埋める: 空の [SerializeField] 参照は親にあるその型のコンポーネント、無ければフィールド名の子オブジェクト
		/// (その型を持つ)。文字列は空文字、配列とリストは空、Serializable のクラスは新しいインスタンスになる。
		/// </summary>
		internal static void FillReferences(Component c)
		{
			if (IsStandIn(c.GetType())) return;
			fillDepth++;
			try
			{
				foreach (var field in Serialization.Fields(c.GetType()))
				{
					if (IsStandIn(field.DeclaringType)) continue;
					var value = field.GetValue(c);
					if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
					{
						for (int i = 0; i < array.Length; i++)
						{
							if (!(array.GetValue(i) is Object element && element)) array.SetValue(Placeholder(c.gameObject, field.Name + i, array.GetType().GetElementType()), i);
						}
					}
					if (value is IList list && Serialization.IsList(field.FieldType) && typeof(Object).IsAssignableFrom(field.FieldType.GetGenericArguments()[0]))
					{
						for (int i = 0; i < list.Count; i++)	// リストも配列と同じ
						{
							if (!(list[i] is Object element && element)) list[i] = Placeholder(c.gameObject, field.Name + i, field.FieldType.GetGenericArguments()[0]);
						}
					}
					if (value != null && !(value is Object o && !o))
					{
						FillSerializable(value);
						continue;
					}
					var filled = Placeholder(c.gameObject, field.Name, field.FieldType);
					if (filled != null) field.SetValue(c, filled);
					if (filled != null) FillSerializable(filled);
				}
			}
			finally { fillDepth--; }
		}

		/// <summary>Serializable のクラスの中の値も、Unity が読み込んだ時と同じく null にしない</summary>
		static void FillSerializable(object value, int depth = 0)
		{
			var type = value.GetType();
			if (value is Object || value is string || type.IsArray || Serialization.IsList(type) || !type.IsClass || depth > MAX_FILL_DEPTH) return;
			foreach (var field in Serialization.Fields(type))
			{
				if (typeof(Object).IsAssignableFrom(field.FieldType)) continue;
				var inner = field.GetValue(value) ?? Placeholder(null, field.Name, field.FieldType);
				if (inner == null) continue;
				field.SetValue(value, inner);
				FillSerializable(inner, depth + 1);
			}
		}

		static bool IsStandIn(Type t)
		{
			var asm = t.Assembly.GetName().Name;
			return asm == "UnityEngine" || asm == "Assembly-CSharp-firstpass";
		}

		static object Placeholder(GameObject owner, string fieldName, Type type)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (Serialization.IsList(type) || (!typeof(Object).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract))
			{
				return type.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(type);
			}
			if (!typeof(Object).IsAssignableFrom(type)) return null;
			if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform))
			{
				var found = owner.GetComponentInParent(type);
				if (found != null || type.IsAbstract || fillDepth > MAX_FILL_DEPTH) return found;
			}
			else if (type != typeof(GameObject) && type != typeof(Transform))
			{
				return type.IsAbstract ? null : Activator.CreateInstance(type, true);
			}
			var child = Child(owner, fieldName);
			if (type == typeof(GameObject)) return child;
			if (type == typeof(Transform)) return child.transform;
			return child.AddComponent(type);
		}
	}

	/// <summary>JSON の値をシリアライズされるフィールドに入れる</summary>
	sealed class FieldResolver : DefaultContractResolver
	{
		protected override List<MemberInfo> GetSerializableMembers(Type objectType) { return Serialization.Fields(objectType).Cast<MemberInfo>().ToList(); }
		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var property = base.CreateProperty(member, memberSerialization);
			property.Writable = true;
			property.Readable = true;	// 子の値 (JSON のオブジェクト) は private のフィールドにある子に入れる
			return property;
		}
	}

	/// <summary>Unity がシリアライズするフィールド</summary>
	static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (cache.TryGetValue(type, out fields)) return fields;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (Serializable(f.FieldType)) list.Add(f);
				}
			}
			cache[type] = fields = list.ToArray();
			return fields;
		}

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			return t.IsSerializable && !t.IsGenericType && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "System";
		}

		/// <summary>値の写し: 複製の中のオブジェクトは複製に付け替え、配列・リスト・Serializable クラスは新しく作る</summary>
		internal static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			var type = value.GetType();
			if (value is Object o)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (type.IsPrimitive || type.IsEnum || value is string) return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
				return copy;
			}
			if (IsList(type))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(Copy(item, map));
				return list;
			}
			if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return value;
			var target = Activator.CreateInstance(type, true);
			foreach (var f in Fields(type)) f.SetValue(target, Copy(f.GetValue(value), map));
			return target;
		}
	}

	static class Cloner
	{
		/// <summary>
		/// Field values are copied by reference, so arrays, lists and Serializable class values
		/// stay shared with the original. Unity's Instantiate of a ScriptableObject gives the copy
		/// its own serialized data.
		/// </summary>
		internal static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			foreach (var f in Serialization.Fields(original.GetType())) f.SetValue(copy, f.GetValue(original));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal static GameObject CloneHierarchy(GameObject original, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			var root = Create(original, map);
			foreach (var pair in map.ToArray())
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				foreach (var f in Serialization.Fields(pair.Key.GetType())) f.SetValue(pair.Value, Serialization.Copy(f.GetValue(pair.Key), map));
			}
			root.name = original.name + "(Clone)";
			root.transform.SetParent(parent, false);
			if (root.activeInHierarchy) Engine.NotifyActivation(root, true);
			return root;
		}

		/// <summary>コンポーネントはまだ起こさずに作る</summary>
		static GameObject Create(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name, false) { isPlaceholder = src.isPlaceholder };
			dst.SetActiveSilently(src.activeSelf);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObjectValue = dst;
				dst.components.Add(copy);
				if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
				map[c] = copy;
			}
			foreach (var child in src.transform.children) Create(child.gameObject, map).transform.AttachSilently(dst.transform);
			return dst;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}
}
