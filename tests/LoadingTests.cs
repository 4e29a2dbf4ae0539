using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Assets._Project.Scripts.Common.SceneControllers;
using Assets._Project.Scripts.Common.Scripting.Loader;
using Assets._Test;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZALVETIX._Test;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.Collections;
using ZALVETIX.Common.Controllers;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.GameObjects.Factories;
using ZALVETIX.Common.Input.Utility;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.Scripting.Loader;
using ZALVETIX.Common.UI.Effects;
using ZALVETIX.Desktop;
using ZALVETIX.Desktop.UI;
using ZXing;
using Object = UnityEngine.Object;

namespace Tests
{
    public class LoadingTests
    {
        private static string D(string name) => Path.Combine(TestHost.Data, name);

        private static DesktopScriptMenuItem[] Items() => Object.FindObjectsOfType<DesktopScriptMenuItem>();

        // Api key, an include setting inc, and Config.BaseUrl at the data folder, where OpenIndex writes api/mixes/menu
        private static void Begin(Type loader = null)
        {
            TestHost.Start(null, loader);
            File.WriteAllText(D("api-key.txt"), "k");
            File.WriteAllText(D("inc.js"), "\ninc = 1;");
            Directory.CreateDirectory(D("api/mixes"));
            Config.BaseUrl = new Uri(TestHost.Data).AbsoluteUri;
        }

        // A script NAME.js whose start sets ran to NAME + inc, and a W x H thumbnail
        private static string Item(string name, string file, string target, int w = 40, int h = 20)
        {
            File.WriteAllText(D(name + ".js"), $"var inc = 0; function setup(){{}} function start(){{ ran = '{name}' + inc; }} function update(){{}}");
            File.WriteAllBytes(D(name + ".png"), new Texture2D(w, h).EncodeToPNG());
            return $"{{\"name\":\"{name}\",\"fileName\":\"{file}\",\"includes\":[\"{D("inc.js")}\"],\"description\":\"about {name}\","
                + $"\"author\":\"me\",\"revision\":2,\"thumbnail\":\"{D(name + ".png")}\",\"targets\":[\"{target}\"]}}";
        }

        private static void OpenIndex(string json)
        {
            if (json != null)
            {
                File.WriteAllText(D("api/mixes/menu"), json);
            }
            SceneManager.LoadScene("Start");
        }

        private static string Index(params string[] items) => "{\"menuItems\":[" + string.Join(",", items) + "]}";

        private static bool Ran(string value) => TestHost.Until(() => SceneManager.GetActiveScene().name == "Game"
            && ScriptManager.Instance.Engine != null && value.Equals(TestHost.Eval("typeof ran == 'undefined' ? null : ran")));

        [Theory]
        [InlineData(null)]
        [InlineData(typeof(StaticProjectLoader))]
        public void StartSceneFillsMenuFromIndex(Type loader)
        {
            Begin(loader);
            // Web has no includes and no thumbnail: it is added with a blank one
            var web = Item("Web", "http://127.0.0.1:9/Web.js", "WindowsMixedReality").Replace($"\"includes\":[\"{D("inc.js")}\"],", "").Replace(D("Web.png"), "");
            OpenIndex(Index(Item("Zed", "local:Zed.js", "Desktop"), Item("Alpha", "local:Alpha.js", "HoloLens", 10, 30), web, Item("Gone", "local:none.js", "Desktop"), Item("Phone", "local:Phone.js", "Android")));
            Assert.True(TestHost.Until(() => Items().Length == 3));
            var items = Items().ToDictionary(i => i.GetScript().Name);
            Assert.Equal(new[] { "Alpha", "Web", "Zed" }, items.Keys.OrderBy(k => k));
            var alpha = items["Alpha"];
            Assert.Equal(D("Alpha.js"), alpha.GetScript().Url);
            Assert.Equal("Alpha|me|2|about Alpha", string.Join("|", alpha.GetComponentsInChildren<TextMeshPro>().Select(t => t.text.Trim())));
            Assert.Equal(30, alpha.ThumbnailObject.GetComponent<MeshRenderer>().material.mainTexture.height);
            Assert.Equal((2, 0), (items["Web"].GetScript().Thumbnail.width, items["Web"].GetScript().Includes.Length));
            Assert.Equal(0.2f / 3, alpha.ThumbnailObject.transform.localScale.x, 3);
            Assert.Equal(0.1f, items["Zed"].ThumbnailObject.transform.localScale.y, 3);
            Assert.All(items.Values, i => Assert.Equal(2f, i.transform.localPosition.magnitude, 3));
            Assert.Equal(new[] { "Alpha", "Web", "Zed" }, Items().OrderBy(i => i.transform.localPosition.x).Select(i => i.GetScript().Name));
        }

        [Theory]
        [InlineData("{}")]
        [InlineData("{\"menuItems\":[{\"name\":")]
        [InlineData(null)]
        public void EmptyUnreadableOrMissingIndexAddsNothing(string index)
        {
            Begin();
            OpenIndex(index);
            TestHost.Frames(30);
            ScriptLoader.Instance.LoadFromIndexFile("");
            TestHost.Frames(1);
            Assert.Empty(Items());
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AutorunRunsScriptWithThetamixInclude(bool viaField)
        {
            TestHost.Start();
            File.WriteAllText(D("auto.js"), "function setup(){} function start(){ ran = typeof callInstructions; } function update(){}");
            var url = new Uri(D("auto.js")).AbsoluteUri;
            if (!viaField)
            {
                File.WriteAllText(D("launch-file.txt"), url);
            }
            SceneManager.LoadScene("Start");
            if (viaField)
            {
                ScriptLoader.Instance.autoRunScriptUrl = url;
            }
            Assert.True(Ran("function"));
            Assert.Equal(Config.BaseUrl + "/thetamix.js", ScriptManager.Instance.ScriptInfo.Includes.Single());
        }

        [Theory]
        [InlineData(typeof(QRCodeProjectLoader), true)]
        [InlineData(typeof(QRCodeProjectLoader), false)]
        [InlineData(typeof(ScreenshotQRCodeProjectLoader), true)]
        [InlineData(typeof(ScreenshotQRCodeProjectLoader), false)]
        public void QrCodeRunsMixscriptOrLoadsIndexUrl(Type loader, bool runCode)
        {
            Begin(loader);
            Directory.CreateDirectory(D("mixes/mixscript"));
            var code = runCode ? new Uri(D("mixes/mixscript/Q.js")).AbsoluteUri : new Uri(D("api/mixes/menu")).AbsoluteUri;
            var matrix = new BarcodeWriterGeneric { Format = BarcodeFormat.QR_CODE }.Encode(code);
            var image = new Texture2D(matrix.Width, matrix.Height);
            image.SetPixels32(Enumerable.Range(0, image.width * image.height).Select(i => matrix[i % image.width, image.height - 1 - i / image.width]
                ? new Color32(0, 0, 0, 255) : new Color32(255, 255, 255, 255)).ToArray());
            File.WriteAllBytes(BarcodeScanner.Scanner.Scanner.ImagePath = D("qr.png"), image.EncodeToPNG());
            Host.ScreenImage = image;
            var stdout = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            OpenIndex(Index(Item("mixes/mixscript/Q", "local:mixes/mixscript/Q.js", "Desktop")));
            Assert.True(runCode ? Ran("mixes/mixscript/Q0") : TestHost.Until(() => Items().Length == 1));
            Console.SetOut(stdout);
            Host.ScreenImage = null;
            BarcodeScanner.Scanner.Scanner.ImagePath = null;
            Assert.Equal(loader == typeof(QRCodeProjectLoader), log.ToString().Contains("Scan confirmed"));
        }

        [Fact]
        public void QrClickBackReturnsToBoot()
        {
            TestHost.Start("Start", typeof(QRCodeProjectLoader));
            TestHost.Frames(2);
            Object.FindObjectOfType<QRCodeProjectLoader>().ClickBack();
            Assert.True(TestHost.Until(() => SceneManager.GetActiveScene().name == "Boot"));
        }

        [Fact]
        public void ClickingRunButtonMinimizesOthersAndRunsPickedScript()
        {
            Begin();
            OpenIndex(Index(Item("Alpha", "local:Alpha.js", "Desktop"), Item("Mike", "local:Mike.js", "Desktop"), Item("Zulu", "local:Zulu.js", "Desktop")));
            Assert.True(TestHost.Until(() => Items().Length == 3));
            string Aimed() => Items().SingleOrDefault(i => i.RunButton == Object.FindObjectOfType<GestureManager>().GetCurrentHitObject())?.GetScript().Name;
            var aimed = new[] { "", "move -20 0", "move 40 0", "move -20 0" }.Select(line => { Host.Input(line); TestHost.Frames(2); return Aimed(); });
            Assert.Equal("Mike,Alpha,Zulu,Mike", string.Join(",", aimed));
            var picked = Items().Single(i => i.GetScript().Name == "Mike");
            Host.Input("click");
            Assert.True(TestHost.Until(() => Items().All(i => i.Display.activeSelf == (i == picked))));
            Assert.True(Ran("Mike1"));
            Assert.Same(picked.GetScript(), PersistentSettings.Instance.CurrentScript);
        }

        [Fact]
        public void RunDefaultScriptRunsTheDefaultScript()
        {
            TestHost.Start("Game");
            GameSceneInit.Instance.runDefaultScript = true;
            TestHost.Frames(3);
            Assert.Equal("Autorun", ScriptManager.Instance.ScriptInfo.Name);
            Assert.Equal("function", TestHost.Eval("typeof update"));
        }

        [Fact]
        public void ScriptPageShowsThumbnailAndRunsScriptThroughMenu()
        {
            Begin();
            OpenIndex(Index(Item("P", "local:P.js", "Desktop")));
            Assert.True(TestHost.Until(() => Items().Length == 1));
            var menu = Object.FindObjectOfType<DesktopScriptMenu>();
            var factory = typeof(DesktopScriptMenu).GetProperty("ScriptPageFactory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
            Camera.main.transform.position = new Vector3(1, 0, 0);
            MenuTransitions.TiledScriptsToSingleScriptPage(menu, menu.GetComponent<ObjectCollection>(), Items()[0].gameObject, (ScriptPageFactory)factory);
            DesktopScriptPage page = null;
            Assert.True(TestHost.Until(() => (page = Object.FindObjectOfType<DesktopScriptPage>()) != null));
            Assert.Same(page.Script.Thumbnail, page.ThumbnailArea.GetComponent<Renderer>().material.mainTexture);
            var away = (page.transform.position - Camera.main.transform.position).normalized;
            Assert.True(Vector3.Dot(page.transform.forward, away) > 0.99f);
            page.RunScript();
            Assert.True(Ran("P1"));
        }

        // Hands back a small image at once, whatever the url
        private class Images : IPlatformDependentAssetLoader
        {
            public void LoadAssetFromUrl(string name, string url, Action<IAsset> callback) => callback(new ImageAsset { Name = name, Image = new Texture2D(4, 2) });
            public void LoadAssetFromUrl(string name, string url, string extension, Action<IAsset> callback) => LoadAssetFromUrl(name, url, callback);
            public void LoadAssetFromFile(string path, Action<IAsset> callback) { }
            public void LoadAssetBundleFromUrl(string url, Action<AssetBundle> callback) { }
        }

        [Fact]
        public void EndToEndScriptFeaturesAddsResourceScriptWhenThumbnailLoads()
        {
            TestHost.Start("Start");
            var go = new GameObject("E2E");
            var e2e = go.AddComponent<EndToEndScriptFeatures>();
            DesktopStart.Inject(new[] { go });
            e2e.assets = new Images();
            var menu = Object.FindObjectOfType<DesktopScriptMenu>();
            TestHost.Frames(2);
            var script = menu.GetComponentsInChildren<DesktopScriptMenuItem>(true).Single().GetScript();
            Assert.Equal("End2End Example Script", script.Name);
            Assert.Equal(((TextAsset)Resources.Load("EndToEndScriptFeatures")).text, script.Javascript);
            Assert.False(menu.gameObject.activeSelf);
        }

        [Fact]
        public void AssetLoaderTestExhibitsFileAndInstantiatesBundleAssets()
        {
            TestHost.Start("Start");
            var go = new GameObject("AssetLoaderTest");
            var test = go.AddComponent<AssetLoaderTest>();
            DesktopStart.Inject(new[] { go });
            File.WriteAllBytes(D("pic.png"), new Texture2D(40, 20).EncodeToPNG());
            test.LoadAsset(D("pic.png"));
            var box = Object.FindObjectOfType<ExhibitBox>();
            Assert.Equal("Object: " + D("pic.png"), box.Object.name);
            Assert.Equal(2f, box.Object.transform.localScale.x);
            using (var zip = ZipFile.Open(D("b.zip"), ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(D("pic.png"), "logo.png");
            }
            test.LoadAssetBundleFromUrl(new Uri(D("b.zip")).AbsoluteUri);
            Assert.True(TestHost.Until(() => GameObject.Find("logo(Clone)") != null));
        }
    }
}
