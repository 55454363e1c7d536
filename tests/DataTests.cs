/*
 * Binds parsed MiniJSON dictionaries onto plain fields with DRWwwBase and walks slash-separated
 * paths through them. It then runs DataBaseVersionUpdater against a local GameServer in a fresh
 * data folder. The first update must download the DB and leave the parsers readable, and a second
 * update must find the same version and request nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Server;
using UnityEngine;
using WeldaNex;
using Xunit;

/// <summary>
/// The API layer's JSON binding (DRWwwBase) and the DB version check of boot (DataBaseVersionUpdater), with a
/// master parser reading the DB it downloads.
/// </summary>
public class DataTests
{
	public class Item { public int id; public string name; }
	/// <summary>
	/// Bound has one field of each kind that bindData is checked on: int, string, double, bool, a
	/// nested class and a list of a class.
	/// </summary>
	public class Bound
	{
		public int count;
		public string title;
		public double rate;
		public bool flag;
		public Item first = new Item();
		public List<Item> items = new List<Item>();
	}

	/// <summary>
	/// MiniJSON returns a JSON object as Dictionary&lt;string, object&gt; and integers as long,
	/// which is why the path test expects 2L.
	/// </summary>
	static Dictionary<string, object> Json(string text)
	{
		return (Dictionary<string, object>)MiniJSON.Json.Deserialize(text);
	}

	[Fact]
	public void BindDataFillsFieldsNestedClassesAndListsAndSkipsWhatItCannotBind()
	{
		var data = new Bound();
		// The third argument maps the JSON key "renamed" onto the field "first". "unknown" has no
		// field and is skipped. The string "12" becomes the int 12, and the number 5 becomes the
		// string "5".
		DRWwwBase.bindData(Json("{\"count\": \"12\", \"title\": 5, \"rate\": 1.5, \"flag\": true, \"unknown\": 1, \"renamed\": {\"id\": 7, \"name\": \"a\"}, \"items\": [{\"id\": 1}, {\"id\": 2, \"name\": \"b\"}]}"),
			data, new Dictionary<string, string> { { "renamed", "first" } });
		Assert.Equal(12, data.count);
		Assert.Equal("5", data.title);
		Assert.Equal(1.5, data.rate);
		Assert.True(data.flag);
		Assert.Equal(7, data.first.id);
		Assert.Equal(new[] { 1, 2 }, data.items.ConvertAll(i => i.id).ToArray());
		Assert.Equal("b", data.items[1].name);

		var bad = new Bound { count = 3 };
		// The text "x" cannot become an int, so count keeps its 3, while title is still bound: one
		// failed field does not stop the rest.
		DRWwwBase.bindData(Json("{\"count\": \"x\", \"title\": \"kept\"}"), bad);
		Assert.Equal(3, bad.count);
		Assert.Equal("kept", bad.title);
	}

	[Fact]
	public void FindJsonObjectFollowsAPathAndAnswersNullForWhatIsNotThere()
	{
		var json = Json("{\"header\": {\"authFlg\": \"1\", \"inner\": {\"x\": 2}}, \"result\": {}}");
		Assert.Equal("1", DRWwwBase.findJsonObject(json, "header/authFlg"));
		Assert.Equal(2L, DRWwwBase.findJsonObject(json, "header/inner/x"));
		Assert.Null(DRWwwBase.findJsonObject(json, "header/missing"));
		Assert.Null(DRWwwBase.findJsonObject(json, "missing/authFlg"));
	}

	[Fact]
	public void TheDBVersionCheckDownloadsANewerVersionOnceAndKeepsTheSameOne()
	{
		Scene.Clear();
		// A new persistentDataPath for each run means no DB saved earlier is found, so the first
		// updater has to download.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "dbcheck-" + Guid.NewGuid().ToString("N"));
		var requests = new List<string>();
		using (var server = new GameServer(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
		{
			server.Log = line => { lock (requests) requests.Add(line); };
			server.Start();
			var settings = SAGameSettings.Instance;
			// Only the entries for the current environment are redirected, as both URL tables are
			// indexed by settings.environment.
			settings.dbURL[settings.environment] = server.Url + "db";
			settings.resourceURL[settings.environment] = server.Url + "resource";
			var managers = new GameObject("Managers");
			managers.AddComponent<SAWWWManager>();
			managers.AddComponent<SAResourceManager>();

			// Adding the component is all that starts the check; RunUntil then advances frames
			// until it either completes or fails.
			var first = new GameObject("first").AddComponent<DataBaseVersionUpdater>();
			Assert.True(Scene.RunUntil(() => first.isComplete || first.isError));
			Assert.True(first.isComplete, first.ErrorMessage);
			Assert.True(first.isUpdated);
			Assert.Contains("GET /db/1", requests);
			Assert.True(SADataManager.IsInit);
			Assert.NotEmpty(SADataParser_ResourceID.Instance.ParseList());
			// ParseByKey looks rows up by their key column, here "21", while the primary key of
			// the same row is "7".
			var poison = DataParser_SkillAffectData.Instance.ParseByKey("21");	// a row of the master DB by its effect div
			Assert.Equal(new object[] { "7", "21", 7, "毒", 3, 0, 1, 0, 0 },
				new object[] { poison._pkValue, poison._keyValue, poison._id, poison._name, poison._sub_categoly, poison._overlap, poison._owner_dead, poison._passive, poison._del_flag });
			Assert.Null(DataParser_SkillAffectData.Instance.ParseByKey("99"));

			requests.Clear();
			// The second updater uses the same data folder and server, finds the version it
			// already has, and reports isUpdated as false without a DB request.
			var second = new GameObject("second").AddComponent<DataBaseVersionUpdater>();
			Assert.True(Scene.RunUntil(() => second.isComplete || second.isError));
			Assert.True(second.isComplete, second.ErrorMessage);
			Assert.False(second.isUpdated);
			Assert.DoesNotContain("GET /db/1", requests);
		}
	}
}
