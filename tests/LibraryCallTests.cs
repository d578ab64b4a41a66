/*
 * Calls the library helpers directly, with no scene built. GHttp fetches strings and bytes and
 * posts protobuf messages. DownLoadFile resumes a partial file and keeps static per-id size and
 * state tallies. JSONObj reads and writes its flat text form, and DownLoadObject turns text into
 * byte lists and back. FileUtils sums and deletes files, and two readers parse AppInfo.xml.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using game.GUser;
using net;
using utils;
using XcDownLoadFile;
using Xunit;

public class LibraryCallTests
{
	/// <summary>
	/// Read from RESOURCE_URL on every access, so a change to the variable takes effect at the next
	/// use.
	/// </summary>
	static string Res { get { return System.Environment.GetEnvironmentVariable("RESOURCE_URL") + "android/CsInfo/1/"; } }

	[Fact]
	public void GHttpGetsStringsAndBytesAndPostsACMsg()
	{
		World.Begin(false);
		string pwd = GHttp.plamUrl + "/UserSystem/userSafe_retrievePwd.action?username=";
		Assert.Equal("{\"status\":\"1\",\"mail\":\"alice@example.com\"}", GHttp.getStrByUrl(pwd + "alice@example.com"));
		// A name with no mail on record comes back as the bare text "2".
		Assert.Equal("2", GHttp.getStrByUrl(pwd + "alice"));
		Assert.Equal(File.ReadAllBytes(World.DataRoot + "/android/CsInfo/1/music.mp3"), GHttp.getBytesByUrl(Res + "music.mp3"));
		// The reply's evt is the module times 100 plus the code: module 10, code 0 gives 1000. The
		// body is the protobuf bytes of Msg_10_0_.
		game.GMsg.CMsg r = GHttp.Post(10, 0, new Msg_10_0 { plam = 1, verstion = 999 });
		Assert.Equal(1000, r.evt);
		Msg_10_0_ v = ProtoBuf.Meta.RuntimeTypeModel.Default.Deserialize<Msg_10_0_>(new MemoryStream(r.msgbody));
		Assert.Equal("https://example.com/app.apk", v.url);
		// For a module and code pair the server does not know, Post gives null.
		Assert.Null(GHttp.Post(99, 9, new Msg_10_0()));
	}

	[Fact]
	public void DownLoadFileResumesByRangeAndRecordsSizesAndStates()
	{
		string data = World.Begin(false);
		byte[] all = File.ReadAllBytes(World.DataRoot + "/android/CsInfo/1/card_logo_1.jpg");
		// a.temp starts with the file's first 50 bytes. The run resumes from there, ends with the
		// whole file, and hasdownedLength counts every byte, including those 50.
		File.WriteAllBytes(data + "/a.temp", all.Take(50).ToArray());
		DownLoadFile a = new DownLoadFile(901, Res + "card_logo_1.jpg", data + "/a"), b = new DownLoadFile(901, Res + "card_logo_2.jpg", data + "/b");
		a.run();
		b.run();
		Assert.True(a.IsDone && b.IsDone);
		Assert.Equal(all, File.ReadAllBytes(data + "/a.temp"));
		Assert.Equal(all.Length, a.hasdownedLength);
		// Both downloads share id 901, so their sizes add up in DownLoadSize. The state kept for
		// that id stays Doing even after both finish.
		Assert.Equal(2 * all.Length, DownLoadFile.DownLoadSize[901]);
		Assert.Equal((byte)DownLoadFile.DownLoadState.Doing, DownLoadFile.DownLoadStateDic[901]);
		// Nothing listens on port 1, so the run fails with ErrorStyle "disconnect" and id 902 is
		// left in state YiChang.
		DownLoadFile c = new DownLoadFile(902, "http://127.0.0.1:1/x.jpg", data + "/c");
		c.run();
		Assert.False(c.IsDone);
		Assert.Equal("disconnect", c.ErrorStyle);
		Assert.Equal((byte)DownLoadFile.DownLoadState.YiChang, DownLoadFile.DownLoadStateDic[902]);
	}

	[Fact]
	public void JsonObjReadsAndWritesFlatJsonAndLists()
	{
		JSONObj o = new JSONObj("{\"code\":\"1\",\"list\":[{\"id\":7},{\"id\":8,\"n\":\"b\"}]}");
		Assert.Equal("1", o.get("code"));
		Assert.Equal(new[] { "7", "8" }, o.getList("list").Select(x => x.get("id")));
		Assert.Equal("b", o.getList("list")[1].get("n"));
		// getList returns null for a key that is missing or that holds a plain value, and an empty
		// list for [].
		Assert.Null(o.getList("code"));
		Assert.Empty(new JSONObj("{\"uid\":\"1\",\"cards\":[]}").getList("cards"));
		Assert.Null(o.get("none"));
		Assert.Null(o.getList("none"));
		// Values that contain colons, such as a URL or a time, are kept whole.
		JSONObj c = new JSONObj("{\"url\":\"http://h/a\",\"at\":\"12:30\"}");
		Assert.Equal(new[] { "http://h/a", "12:30" }, new[] { c.get("url"), c.get("at") });
		JSONObj w = new JSONObj();
		// An empty object writes as null. Written keys and values carry no quotes, and that text
		// parses back to the same map.
		Assert.Null(w.toString());
		w.put("a", "1");
		w.put("b", "x");
		Assert.Equal("{a:1,b:x}", w.toString());
		Assert.Equal(w.map, new JSONObj(w.toString()).map);
	}

	[Fact]
	public void StringBytesFilesAndAppInfo()
	{
		string data = World.Begin(false);
		// Each UTF-8 byte is written as a comma and its decimal value: "中" is the three bytes
		// 228,184,173 and "a" is 97.
		Assert.Equal(",228,184,173,97", DownLoadObject.StringToByte("中a"));
		Assert.Equal("中a", DownLoadObject.ByteToString(DownLoadObject.StringToByte("中a")));
		Assert.Equal("", DownLoadObject.ByteToString(""));
		Directory.CreateDirectory(data + "/d/sub");
		File.WriteAllText(data + "/d/x", "12345");
		File.WriteAllText(data + "/d/y", "12");
		File.WriteAllText(data + "/d/sub/z", "1");
		// Sizes are summed through subfolders: 5 + 2 + 1 = 8. A file path gives that file's
		// length, and a missing path gives 0.
		Assert.Equal(8, FileUtils.GetDirSize(data + "/d"));
		Assert.Equal(5, FileUtils.GetDirSize(data + "/d/x"));
		Assert.Equal(0, FileUtils.GetDirSize(data + "/none"));
		FileUtils.DeleteFile(new List<string> { "x" }, data + "/d");
		// The 6 left is x's 5 plus sub/z's 1, so y, the file not named in the list, is the one
		// removed.
		Assert.Equal(6, FileUtils.GetDirSize(data + "/d"));
		Directory.CreateDirectory(data + "/Xml");
		File.WriteAllText(data + "/Xml/AppInfo.xml", "<root><e id=\"1\" title=\"A\" url=\"u1\"/><e id=\"2\" title=\"B\" url=\"http://h/?a=1&b=2\"/></root>");
		Assert.Equal("http://h/?a=1&b=2", XmlGetUrl.LoadXml());
		XmlAppInfo.LoadXml();
		Assert.Equal("B", XmlAppInfo.GetObj(2).title);
		// An id with no entry gives null.
		Assert.Null(XmlAppInfo.GetObj(3));
	}
}
