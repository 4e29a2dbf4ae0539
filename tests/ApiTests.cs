using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TMPro;
using UnityEngine;
using Xunit;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Persistence;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.UI.PortableMenu;

namespace Tests
{
    public class ApiTests
    {
        private const string Empty = "function setup(){} function start(){} function update(){}";
        private static readonly List<string> Log = new List<string>();

        static ApiTests() => Application.logMessageReceived += (text, trace, type) => Log.Add(text);

        private static string Url(string name, byte[] bytes)
        {
            var path = Path.Combine(TestHost.Data, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return new Uri(path).AbsoluteUri;
        }

        private static string Png(string name, int width) => Url(name, new Texture2D(width, 2).EncodeToPNG());

        private static T Get<T>(string name) => GameObject.Find(name).GetComponentInChildren<T>();

        private static ScriptManager RunWithAssets(string loads) => TestHost.RunScript("function setup(){ " + loads + " } function start(){} function update(){}");

        [Fact]
        public void ObjectsAreCreatedParentedMovedAndListed()
        {
            TestHost.RunScript(Empty);
            TestHost.Eval("var c = createCube('c', newVector(1,2,3), newVector(0,0,0), newVector(1,1,1)); var e = empty(); setParent(c, e); move(c, 1, 0, 0);"
                + "scale(c, 2, 2, 2); var t = text('a'); t.name = 't'; changeText(t, 'b'); fontSize(t, 5); var l = new ObjectList(); l.Add(c)");
            var c = GameObject.Find("c");
            Assert.Equal((new Vector3(1, 0, 0), new Vector3(2, 2, 2)), (c.transform.localPosition, c.transform.localScale));
            Assert.Equal(("b", 5f), (Get<TextMeshPro>("t").text, Get<TextMeshPro>("t").fontSize));
            Assert.Equal("true (1.0, 0.0, 0.0) c", TestHost.Eval("inList(l, c) + ' ' + lerpVector(newVector(0,0,0), newVector(2,0,0), 0.5) + ' ' + get(l, 0).name"));
            // Only the row's own children are lined up, each its width and the spacing after the one before
            TestHost.Eval("var row = empty(); var a = createCube('a', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1)); var b = createCube('b', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1));"
                + "var g = createCube('g', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1)); setParent(a, row); setParent(b, row); setParent(g, a); g.transform.localPosition = newVector(0,5,0); positionInLine(row, 0.5)");
            Assert.Equal("0 1.5 (0.0, 5.0, 0.0)", TestHost.Eval("a.transform.localPosition.x + ' ' + b.transform.localPosition.x + ' ' + g.transform.localPosition"));
        }

        [Fact]
        public void GetComponentTakesTheTypeAScriptPasses()
        {
            TestHost.RunScript(Empty);
            TestHost.Eval("var p = empty(); var c = createCube('c', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1)); setParent(c, p)");
            Assert.Same(TestHost.Eval("p.transform"), TestHost.Eval("getComponent(p, Transform)"));
            Assert.Same(TestHost.Eval("getInstructionComponent(p)"), TestHost.Eval("getComponent(p, InstructionComponent)"));
            Assert.Null(TestHost.Eval("getComponent(p, Camera)"));
            Assert.IsAssignableFrom<Component>(TestHost.Eval("getComponent(c, Component)"));
        }

        [Fact]
        public void RotateOnAnExhibitBoxTurnsItsObject()
        {
            TestHost.RunScript(Empty);
            TestHost.Eval("var box = exhibit(createCube('c', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1))); rotate(box, 0, 30, 0)");
            Assert.Equal(30f, GameObject.Find("c").transform.eulerAngles.y, 3);
            Assert.Equal(Quaternion.identity, GameObject.Find("c").transform.parent.rotation);
        }

        [Fact]
        public void AppearanceSetsMaterialsAndLoadsWebTextures()
        {
            var url = Png("wide.png", 6);
            TestHost.RunScript(Empty);
            TestHost.Eval($"var c = createCube('c', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1)); setColor(c, newColor(1,0,0,1)); setEmission(c, newColor(0,0,1,1));"
                + $"setTextureTiling(c, 2, 3); makeTwoSided(c); setRenderQueue(c, 3100); setWebTexture(c, '{url}'); cursor('{url}')");
            var material = Get<Renderer>("c").material;
            Assert.Equal((Color.red, Color.blue, new Vector2(2, 3), 0, 3100), (material.color, material.GetColor("_EmissionColor"),
                material.GetTextureScale("_MainTex"), material.GetInt("_Cull"), material.renderQueue));
            Assert.True(TestHost.Until(() => material.mainTexture?.width == 6 && Get<Renderer>("Main Camera/Cursor").material.mainTexture?.width == 6));
        }

        [Fact]
        public void SetColorOnTextSetsOutlineAndBrightSetsLayerOnChildren()
        {
            TestHost.RunScript(Empty);
            TestHost.Eval("var t = text('a'); t.name = 't'; setColor(t, newColor(0,1,0,1)); var c = createCube('c', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1));"
                + "var k = createSphere('k', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1)); k.transform.parent = c.transform; bright(c)");
            Assert.Equal(Color.green, Get<TextMeshPro>("t").fontMaterial.GetColor("_OutlineColor"));
            Assert.Equal((11, 11), (GameObject.Find("c").layer, GameObject.Find("k").layer));
        }

        [Fact]
        public void AssetsLoadIntoImagesAudioAndVideoThatPlay()
        {
            RunWithAssets($"loadAssetFromUrl('{Png("a.png", 4)}', 'img'); loadAssetFromUrl('{Url("s.wav", new byte[4])}', 'snd');"
                + $"loadAssetFromUrl('{Url("v.mp4", new byte[4])}', 'vid'); log('loading ' + numberOfAssetsLoading());");
            Assert.Contains("loading 3", Log);
            Assert.True(TestHost.Until(() => (double)TestHost.Eval("numberOfAssetsLoaded()") == 3));
            TestHost.Eval("var i = createItem('img'); var s = createNamedItem('snd', 'sound'); var v = createItem('vid'); play(s); pause(s); loop(s); play(v); stop(v); play(v)");
            Assert.Null(TestHost.Eval("createNamedItem('none', 'x')"));
            Assert.Equal(4, Get<Renderer>("img").material.mainTexture.width);
            Assert.True(Get<AudioSource>("sound").isPlaying && Get<AudioSource>("sound").loop && Get<VideoOptions>("vid").IsPlaying);
        }

        [Fact]
        public void FailedLoadsAreLoggedAndGoOnBlankSoTheScriptStarts()
        {
            TestHost.RunScript($"var started = false; function setup(){{ loadAssetFromUrl('file:///nowhere/none.png', 'none'); loadAssetFromUrl('{Url("bad.png", new byte[3])}', 'bad');"
                + "loadAssetBundleFromUrl('file:///nowhere/b.zip', 'b'); } function start(){ started = true; } function update(){}");
            Assert.True(TestHost.Until(() => (bool)TestHost.Eval("started")));
            Assert.Contains(Log, l => l.StartsWith("Could not load file:///nowhere/none.png"));
            Assert.Contains(Log, l => l.StartsWith("Could not read") && l.EndsWith("bad.png as an image"));
            Assert.Equal("0 3", TestHost.Eval("numberOfAssetsLoading() + ' ' + numberOfAssetsLoaded()"));
            Assert.Equal(2, ((ImageAsset)ScriptManager.Instance.LoadedAssets.GetAsset("none")).Image.width);
        }

        [Fact]
        public void ExhibitClickMakesItsBoxEditableAndGalleryClicksStep()
        {
            RunWithAssets($"loadAssetFromUrl('{Png("a.png", 4)}', 'a'); loadAssetFromUrl('{Png("b.png", 2)}', 'b');");
            Assert.True(TestHost.Until(() => (double)TestHost.Eval("numberOfAssetsLoaded()") == 2));
            TestHost.Eval("var box = exhibit(createCube('c', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1))); setPosition(box, newVector(0,0,2))");
            Host.Input("click");
            TestHost.Frames(2);
            Assert.True(GameObject.Find("c").transform.parent.Find("Controls").gameObject.activeSelf);
            TestHost.Eval("setPosition(box, newVector(5,0,2)); setPosition(gallery('a', 'b'), newVector(0,0,2))");
            var widths = new List<float> { GameObject.Find("GalleryImage").transform.localScale.x };
            for (var i = 0; i < 2; i++)
            {
                Host.Input("click");
                TestHost.Frames(2);
                widths.Add(GameObject.Find("GalleryImage").transform.localScale.x);
            }
            Assert.Equal(new[] { 2f, 1f, 2f }, widths);
        }

        [Fact]
        public void DestroyAssetsKeepsPortableMenusAndRemoveExhibitBoxesFreesObjects()
        {
            RunWithAssets($"loadAssetFromUrl('{Png("a.png", 4)}', 'a');");
            Assert.True(TestHost.Until(() => (double)TestHost.Eval("numberOfAssetsLoaded()") == 1));
            var anchor = UnityEngine.Object.FindObjectOfType<Anchor>().transform;
            var menu = new GameObject("menu", typeof(PortableMenu));
            menu.transform.parent = anchor;
            new GameObject("menuItem").transform.parent = menu.transform;
            TestHost.Eval("createPlaceableItem('a'); exhibit(createCube('c', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1))); removeExhibitBoxes()");
            TestHost.Frames(1);
            Assert.Null(GameObject.Find("c").transform.parent);
            Assert.Equal("menu", anchor.GetChild(0).name);
            TestHost.Eval("createItem('a').transform.parent = findByName('Anchor').transform; destroyAssets()");
            TestHost.Frames(1);
            Assert.True(GameObject.Find("a") == null && GameObject.Find("c") == null && anchor.childCount == 1 && GameObject.Find("menuItem") != null);
        }

        [Fact]
        public void SaveAndLoadRebuildAPrimitiveAndAnAsset()
        {
            var url = Png("a.png", 4);
            RunWithAssets($"loadAssetFromUrl('{url}', 'img');");
            Assert.True(TestHost.Until(() => (double)TestHost.Eval("numberOfAssetsLoaded()") == 1));
            TestHost.Eval("var b = exhibit(createCube('c', newVector(0,0,0), newVector(0,0,0), newVector(1,1,1))); setPosition(b, newVector(1,2,3)); rotate(b, 0, 40, 0);"
                + "setPosition(createPlaceableItem('img'), newVector(0,0,4)); save('my save'); destroyAssets()");
            var scriptFolder = Path.Combine(TestHost.Persistent, "Scripts", "Test");
            Assert.Contains("\"id\":\"img\"", File.ReadAllText(Path.Combine(scriptFolder, "Saves", "mysave.dat")));
            Assert.Equal("img," + url, File.ReadAllText(Path.Combine(scriptFolder, "AssetMap.txt")));
            TestHost.Frames(1);
            TestHost.Eval("load('my save')");
            var boxes = new Func<ExhibitBox[]>(() => UnityEngine.Object.FindObjectsOfType<ExhibitBox>());
            Assert.True(TestHost.Until(() => boxes().Length == 2 && boxes().All(b => b.Object != null)));
            Assert.Equal("Cube (1.0, 2.0, 3.0) 40|img (0.0, 0.0, 4.0) 0", string.Join("|", boxes().Select(b => $"{b.Object.name} {b.transform.localPosition} {b.Object.transform.eulerAngles.y:0}")));
        }

        [Fact]
        public void MissingSaveIsLoggedAndScriptFolderIsWritten()
        {
            var manager = TestHost.RunScript(Empty);
            TestHost.Eval("load('none')");
            Assert.Contains(Log, l => l.Contains("none.dat cannot be found"));
            manager.SaveLoadManager.InitializeForScript(new Script { Name = "Mix", Description = "about", Javascript = "js", Thumbnail = new Texture2D(3, 2) });
            var folder = Path.Combine(TestHost.Persistent, "Scripts", "Mix");
            Assert.Equal(("about", "js"), (File.ReadAllText(Path.Combine(folder, "description.txt")), File.ReadAllText(Path.Combine(folder, "Mix.js"))));
            var thumbnail = new Texture2D(2, 2);
            Assert.True(thumbnail.LoadImage(File.ReadAllBytes(Path.Combine(folder, "Thumbnail.png"))) && thumbnail.width == 3);
        }

        private static CacheManager StartCache()
        {
            TestHost.Start("Start");
            TestHost.Frames(1);
            return UnityEngine.Object.FindObjectOfType<CacheManager>();
        }

        [Fact]
        public void CacheManagerCachesQueuedUrlsOneAtATimeUnderHashedNames()
        {
            var cache = StartCache();
            string image = Png("i.png", 4), movie = Url("m.mp4", new byte[] { 1, 2 });
            // A failed download is dropped from the queue, and the next one starts
            cache.ToCache.Add(new Uri(Path.Combine(TestHost.Data, "none.png")).AbsoluteUri);
            Assert.True(TestHost.Until(() => cache.ToCache.Count == 0 && cache.CurrentlyCaching.Count == 0));
            Assert.Null(cache.GetTexture2D(image));
            Assert.Null(cache.GetLocalMoviePath(movie));
            TestHost.Frames(1);
            Assert.Equal((movie, 2), (string.Join(",", cache.CurrentlyCaching), cache.ToCache.Count));
            Assert.True(TestHost.Until(() => cache.ToCache.Count == 0 && cache.CurrentlyCaching.Count == 0));
            var path = cache.GetLocalMoviePath(movie);
            var hash = Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(movie))).Replace('/', '_');
            Assert.Equal(Path.Combine(TestHost.Persistent, "Cache", hash + ".mp4"), path);
            Assert.Equal(4, cache.GetTexture2D(image).width);
        }

        [Fact]
        public void GltfIsCachedWithItsFilesButNotOutsideTheCacheFolder()
        {
            var cache = StartCache();
            Url("model/m.bin", new byte[] { 7 });
            var gltf = Url("model/m.gltf", Encoding.UTF8.GetBytes("{\"buffers\":[{\"uri\":\"m.bin\"},{\"uri\": \"../../out.bin\"}]}"));
            cache.ToCache.Add(gltf);
            var folder = Path.GetDirectoryName(cache.GetFilePath(gltf));
            // The model counts as cached only once its files are there
            Assert.True(TestHost.Until(() => cache.IsCached(gltf)));
            Assert.True(File.Exists(Path.Combine(folder, "m.bin")));
            Assert.Contains("Skipping dependency outside of cache folder: ../../out.bin", Log);
            Assert.False(File.Exists(Path.Combine(TestHost.Persistent, "out.bin")));
            // A model whose file fails to download is not cached, and the queue goes on
            var broken = Url("model/b.gltf", Encoding.UTF8.GetBytes("{\"images\":[{\"uri\":\"none.png\"}]}"));
            cache.ToCache.Add(broken);
            Assert.True(TestHost.Until(() => cache.ToCache.Count == 0 && cache.CurrentlyCaching.Count == 0));
            Assert.False(cache.IsCached(broken));
        }
    }
}
