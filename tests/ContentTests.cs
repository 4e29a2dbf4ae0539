using Assets;
using Core.Health;
using HoloToolkit.Unity;
using RenderHeads.Media.AVProMovieCapture;
using TMPro;
using UnityEngine;
using Xunit;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Scripting.API;
using ZALVETIX.Shared;

namespace Tests
{
    public class ContentTests
    {
        private const string Fight = "function setup(){ setPlayerHealth(100); e = createCube('e', newVector(0,0,3), newVector(0,0,0), newVector(0.5,0.5,0.5)); setEnemyHealth(e, 25); } ";

        private static void Input(params string[] lines)
        {
            foreach (var line in lines)
            {
                Host.Input(line);
            }
            TestHost.Frames(lines.Length + 2);
        }

        [Fact]
        public void ContentIsFoundByNameSynonymOrClosestName()
        {
            TestHost.RunScript("function setup(){ c = createCube('c', newVector(0,0,2), newVector(0,0,0), newVector(1,1,1)); material(c, 'bluetransparent'); }");
            Assert.Equal("EffectExplosion,EffectExplosion,EffectSmoke,EffectFlare", TestHost.Eval("['explosion','blow up','smok','sparkz'].map(n => effectByName(n).name).join()"));
            Assert.Null(TestHost.Eval("effectByName('nothing')"));
            Assert.Same(ContentPrefabs.Instance.MaterialShield, GameObject.Find("c").GetComponent<Renderer>().material);
            TestHost.Eval("customScript(c, 'space invaders enemy'); customScript(c, 'SpaceInvaders_Evnts')");
            Assert.NotNull(GameObject.Find("c").GetComponent<SpaceInvaderAI>());
            Assert.NotNull(GameObject.Find("c").GetComponent<SpaceInvaderEvents>());
        }

        [Fact]
        public void PlayerSitsUnderTheCameraWithHealthScoreAndUi()
        {
            TestHost.RunScript("function setup(){ setPlayerHealth(100); setPlayerHealth(50); increaseScore(5); increaseScore(2.5); showUIElement(getPlayer(), 'Canvas', false); }");
            var canvas = Player.Instance.transform.Find("Canvas").gameObject;
            Assert.False(canvas.activeSelf);
            TestHost.Eval("showUIElement(getPlayer(), 'Canvas', true)");
            Assert.True(canvas.activeSelf);
            TestHost.Eval("enableUi(false); enableUi(true)");
            Assert.True(canvas.activeSelf);
            Assert.Equal(50d, TestHost.Eval("getPlayerHealth()"));
            Assert.Same(Camera.main.transform, Player.Instance.transform.parent);
            Assert.Single(Object.FindObjectsOfType<Player>());
            Assert.Equal(7.5f, Score.Instance.score);
        }

        [Fact]
        public void PlayerPrefabWithCameraTakesOverTheMainCamera()
        {
            TestHost.RunScript("");
            var prefab = Object.Instantiate(ContentPrefabs.Instance.Player);
            new GameObject("Eye").AddComponent<Camera>().transform.parent = prefab.transform;
            ContentPrefabs.Instance.Player = Host.Prefab(prefab);
            TestHost.Eval("createPlayer()");
            TestHost.Frames(1);
            Assert.Equal("Eye", Camera.main.name);
        }

        [Fact]
        public void EnemyApproachesAndAttacksThePlayerWithItsBarFacingTheCamera()
        {
            TestHost.RunScript(Fight + "function start(){ setEnemyHealthPosition(e, 0, 1, 0); attackPlayer(e, 10, 2, 3); }");
            Assert.True(TestHost.Until(() => (double)TestHost.Eval("getPlayerHealth()") <= 80));
            var enemy = GameObject.Find("e").transform;
            Assert.InRange(enemy.position.z, 0.9f, 1.01f);
            Assert.Equal(new Vector3(0, 1, 0), enemy.GetComponentInChildren<Health>().transform.localPosition);
            var bar = enemy.GetComponentInChildren<Core.Utilities.RectLookAtTarget>().transform;
            Assert.True(Vector3.Dot(bar.forward, bar.position - Camera.main.transform.position) > 0.99f * (bar.position - Camera.main.transform.position).magnitude);
        }

        [Fact]
        public void EnemyDyingSpawnsItsDeathEffect()
        {
            TestHost.RunScript(Fight + "function start(){ setEnemyOnDeathEffect(e, 'explode'); disableEnemyHealthDisplay(e); }");
            TestHost.Frames(1);
            Assert.Null(GameObject.Find("e").GetComponentInChildren<Health>(true));
            GameObject.Find("e").GetComponent<Enemy>().Damage(20);
            Assert.Equal(5d, TestHost.Eval("getEnemyHealth(e)"));
            GameObject.Find("e").GetComponent<Enemy>().Damage(20);
            TestHost.Frames(1);
            Assert.Null(GameObject.Find("e"));
            Assert.NotNull(GameObject.Find("EffectExplosion(Clone)"));
        }

        [Fact]
        public void FiredBulletDamagesTheEnemyShowsItsHitEffectAndGoes()
        {
            TestHost.RunScript(Fight + "function start(){ b = bullet(); hitEffect(b, 'smoke'); projectileDamage(b, 10); fire(b); }");
            TestHost.Frames(2);
            Assert.Equal(15d, TestHost.Eval("getEnemyHealth(e)"));
            Assert.NotNull(GameObject.Find("EffectSmoke(Clone)"));
            Assert.Null(GameObject.Find("ProjectileBullet(Clone)"));
        }

        [Fact]
        public void ProjectileSparesItsOwnSideAndEndsWithItsLifespan()
        {
            TestHost.RunScript(Fight + "function start(){ f = fireball(); f.transform.position = newVector(5,0,0); projectileLifespan(f, 0.5); projectileSpeed(f, 2); fire(f); }");
            var enemy = GameObject.Find("e").GetComponent<Enemy>();
            ScriptApiContent.FireProjectile(new Vector3(0, 0, 2.9f), Vector3.forward, ContentPrefabs.Instance.ProjectileBullet, null, null, enemy.alignmentProvider);
            TestHost.Frames(15);
            Assert.Equal(25, enemy.currentHealth);
            Assert.InRange(GameObject.Find("ProjectileFireball(Clone)").transform.position.z, 0.4f, 0.6f);
            TestHost.Frames(20);
            Assert.Null(GameObject.Find("ProjectileFireball(Clone)"));
        }

        [Fact]
        public void LockOpensOnceOnlyOnTheRightAnswer()
        {
            TestHost.RunScript("var n = 0, t = 0; function open(){ n++; } function text(){ t++; } function setup(){ var l = newNumberLock('4'); l.transform.position = newVector(0,0,2); onUnlock(l, 'open'); onUnlock(newTextLock('open'), 'text'); }");
            Input("click", "type opex");
            Assert.Equal(0d, TestHost.Eval("n + t"));
            Input("move -11.43 0", "click", "click", "type open", "type open");
            Assert.Equal("1,1", TestHost.Eval("[n, t].join()"));
        }

        [Fact]
        public void MenuItemsCallBackOnClickAndTheLogShows()
        {
            TestHost.RunScript($"var said = []; function setup(){{ log('early line'); loadAssetFromUrl('{new System.Uri(TestHost.Server).AbsoluteUri}/scripts/sample.png', 'img'); m = newMenu('m'); m.transform.position = newVector(0,0,2); }} " +
                "function start(){ showLog(); newMenuItem(m, 'img', 'Hi', 'hi'); newImageOption(m, 'img', 'pic'); } function hi(){ said.push('hi'); } function pic(){ said.push('pic'); }");
            Assert.True(TestHost.Until(() => (bool)TestHost.Eval("m.transform.childCount == 2")));
            Assert.Contains("early line", Camera.main.GetComponentInChildren<TextMeshPro>().text);
            Input("click", "move 0 -11.46", "click");
            Assert.Equal("hi,pic", TestHost.Eval("said.join()"));
            Assert.Equal(false, TestHost.Eval("minimize(m); m.transform.GetChild(0).gameObject.activeSelf"));
            TestHost.Eval("showLog(); log('shown line')");
            Assert.Contains("shown line", Camera.main.GetComponentInChildren<TextMeshPro>().text);
            TestHost.Eval("hideLog()");
            Assert.False(Camera.main.transform.Find("OnScreenLogger").gameObject.activeSelf);
        }

        [Fact]
        public void RecordingRestartsEveryTenSecondsAndBackslashToggles()
        {
            TestHost.RunScript("function start(){ startVideoRecording(); }");
            var starts = 0;
            Application.LogCallback count = (m, s, t) => starts += m == "Capture started" ? 1 : 0;
            Application.logMessageReceived += count;
            TestHost.Frames(610);
            Application.logMessageReceived -= count;
            var capture = Object.FindObjectOfType<CaptureFromScreen>();
            Assert.Equal(1, starts);
            Input("key Backslash");
            Assert.False(capture.IsCapturing());
            Input("key Backslash");
            Assert.True(capture.IsCapturing());
        }

        [Fact]
        public void CalibrationSetsShaderMatrices()
        {
            TestHost.RunScript("function start(){ findByName('CalibrationSpace').transform.position = newVector(1,2,3); }");
            TestHost.Frames(1);
            var space = Object.FindObjectOfType<CalibrationSpace>().transform;
            Assert.Equal(space.localToWorldMatrix, Shader.GetGlobalMatrix("CalibrationSpaceLocalToWorld"));
            Assert.Equal(space.worldToLocalMatrix, Shader.GetGlobalMatrix("CalibrationSpaceWorldToLocal"));
        }
    }
}
