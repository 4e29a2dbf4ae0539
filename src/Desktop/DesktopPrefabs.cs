/*
 * Builds in code the GameObjects that serve as desktop prefabs: named empties or primitives that
 * carry the components and child parts their scripts expect. Factories wraps menu, exhibit and
 * lock prefabs in PrefabFactory subclasses, which DesktopStart adds to its services. Content
 * builds the ContentPrefabs root, which DesktopStart copies into each Game scene. Every root goes
 * through Prefab, which hands it to Host.Prefab before any component is added, and parts made by
 * Part hang under a root. Each call builds new objects, so calling a builder twice gives two
 * separate sets.
 */
using System;
using System.Collections.Generic;
using Assets;
using Core.Health;
using Core.Utilities;
using ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks;
using ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks.Factories;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.GameObjects.Factories;
using ZALVETIX.Common.UI.PortableMenu;
using ZALVETIX.Desktop.UI;
using TMPro;
using UnityEngine;

namespace ZALVETIX.Desktop
{
    // Blank placeholder prefabs holding just the parts their classes look up
    public static class DesktopPrefabs
    {
        /// <summary>
        /// DesktopStart.Inject gives each type the first assignable service, so a request for plain
        /// PrefabFactory would get the ExhibitBoxFactory listed first here.
        /// </summary>
        public static IEnumerable<PrefabFactory> Factories()
        {
            return new PrefabFactory[]
            {
                new ExhibitBoxFactory(ExhibitBox()),
                new InScriptMenuFactory(Prefab("InScriptMenu", null, typeof(PortableMenu))),
                new PortableMenuFactory(Prefab("PortableMenu", null, typeof(PortableMenu))),
                new PortableMenuItemFactory(PortableMenuItem()),
                new ScriptMenuItemFactory(ScriptMenuItem()),
                new ScriptPageFactory(ScriptPage()),
                new ColorButtonFactory(Prefab("ColorButton", null)),
                new ColorCombinationLockFactory(Lock<ColorCombinationLock>("RGBY")),
                new DirectionButtonFactory(Prefab("DirectionButton", null)),
                new DirectionCombinationLockFactory(Lock<DirectionCombinationLock>("UDLR")),
                new FreeTypeLockFactory(Lock<FreeTypeLock>("")),
                new LetterButtonFactory(Prefab("LetterButton", null)),
                new NumberButtonFactory(Prefab("NumberButton", null)),
                new NumberCombinationLockFactory(Lock<NumberCombinationLock>("0123456789")),
                new ShapeButtonFactory(Prefab("ShapeButton", null)),
                new ShapeCombinationLockFactory(Lock<Lock>("OXTS"))
            };
        }

        // A ContentPrefabs to instantiate in each "Game" scene: its fields are read in Awake
        public static GameObject Content()
        {
            // Each field filled below is a separate registered root, not a child of this root.
            var root = Prefab("ContentPrefabs", null);
            var content = root.AddComponent<ContentPrefabs>();
            // Each projectile is a 0.1-scale sphere carrying Projectile.
            content.ProjectileBullet = Projectile("ProjectileBullet");
            content.ProjectileFireball = Projectile("ProjectileFireball");
            content.ProjectileLighteningBolt = Projectile("ProjectileLighteningBolt");
            content.EffectExplosion = Prefab("EffectExplosion", null);
            content.EffectFlare = Prefab("EffectFlare", null);
            content.EffectSmoke = Prefab("EffectSmoke", null);
            content.Player = Prefab("Player", null, typeof(Player), typeof(Score));
            Part(content.Player, "Canvas", null, typeof(Canvas));
            content.HealthBar = Prefab("HealthBar", null, typeof(Health));
            // Part returns the child it made, so the nested call builds HealthBar/LookAt/Bar, with
            // Bar under LookAt.
            Part(Part(content.HealthBar, "LookAt", null, typeof(RectLookAtTarget)), "Bar", null, typeof(SimpleHealthBar));
            content.Zombie = Prefab("Zombie", PrimitiveType.Capsule);
            content.Drone = Prefab("Drone", PrimitiveType.Sphere);
            content.MaterialShield = new Material(Shader.Find("Standard"));
            return root;
        }

        // The "Controls" part SetEditable shows and hides
        private static GameObject ExhibitBox()
        {
            var root = Prefab("ExhibitBox", null, typeof(ExhibitBox));
            Part(root, "Controls", null).SetActive(false);
            return root;
        }

        private static GameObject ScriptMenuItem()
        {
            var root = Prefab("ScriptMenuItem", null);
            var item = root.AddComponent<DesktopScriptMenuItem>();
            item.ThumbnailObject = Part(root, "ThumbnailObject", null, typeof(MeshRenderer));
            // A depth of 0.0001 flattens the thumbnail renderer into a 0.2 × 0.2 panel.
            item.ThumbnailObject.transform.localScale = new Vector3(0.2f, 0.2f, 0.0001f);
            item.TopPanel = Part(root, "TopPanel", null);
            item.BottomPanel = Part(root, "BottomPanel", null);
            item.Display = Part(root, "Display", null);
            item.DisplayObjects = Part(root, "DisplayObjects", null);
            // The four text fields sit under DisplayObjects/TextFields, named Name, Author,
            // Version and Description, each a TextMeshPro.
            var fields = Part(item.DisplayObjects, "TextFields", null);
            foreach (var name in new[] { "Name", "Author", "Version", "Description" })
            {
                Part(fields, name, null, typeof(TextMeshPro));
            }
            // The only collider: in front, and narrower than the menu's cells, so the view ray hits the item it points at
            item.RunButton = Part(root, "RunButton", null, typeof(BoxCollider));
            item.RunButton.transform.localPosition = new Vector3(0, 0, -0.05f);
            // A BoxCollider on an empty object defaults to a unit cube, so this scale alone sizes
            // it to 0.2 × 0.2 × 0.02.
            item.RunButton.transform.localScale = new Vector3(0.2f, 0.2f, 0.02f);
            return root;
        }

        private static GameObject ScriptPage()
        {
            var root = Prefab("ScriptPage", null);
            var page = root.AddComponent<DesktopScriptPage>();
            // The page holds two renderer parts, ThumbnailCover and ThumbnailArea.
            page.ThumbnailCover = Part(root, "ThumbnailCover", null, typeof(MeshRenderer));
            page.ThumbnailArea = Part(root, "ThumbnailArea", null, typeof(MeshRenderer));
            return root;
        }

        private static GameObject PortableMenuItem()
        {
            var root = Prefab("PortableMenuItem", PrimitiveType.Cube, typeof(PortableMenuItem));
            // A flat 0.1 × 0.1 tile, 0.01 thick, which keeps the cube's collider.
            root.transform.localScale = new Vector3(0.1f, 0.1f, 0.01f);
            // Parenting keeps the child's world scale of 1, so under this 0.1 × 0.1 × 0.01 root
            // the Text's local scale becomes 10 × 10 × 100.
            Part(root, "Text", null, typeof(TextMeshPro));
            return root;
        }

        // A lock with one clickable button per symbol in a row
        private static GameObject Lock<T>(string symbols) where T : Lock
        {
            var root = Prefab(typeof(T).Name, null, typeof(T));
            for (var i = 0; i < symbols.Length; i++)
            {
                var button = Part(root, "Button" + symbols[i], PrimitiveType.Cube);
                // Buttons are 0.1 wide and 0.12 apart at (i − n/2) × 0.12; for "UDLR" this gives
                // −0.24, −0.12, 0 and 0.12, which puts the row's middle 0.06 left of the root.
                button.transform.localPosition = new Vector3((i - symbols.Length / 2f) * 0.12f, 0, 0);
                button.transform.localScale = Vector3.one * 0.1f;
                // Each button is named "Button" plus its character, and its Symbol is that
                // character as a string.
                button.AddComponent<LockButton>().Symbol = symbols[i].ToString();
            }
            return root;
        }

        private static GameObject Projectile(string name)
        {
            var root = Prefab(name, PrimitiveType.Sphere, typeof(Projectile));
            root.transform.localScale = Vector3.one * 0.1f;
            return root;
        }

        private static GameObject Prefab(string name, PrimitiveType? shape, params Type[] components)
        {
            // A null parent makes Part register the new object as a root.
            return Part(null, name, shape, components);
        }

        // A prefab root (no parent) or a part under its parent; components are added once it is out of the scene
        private static GameObject Part(GameObject parent, string name, PrimitiveType? shape, params Type[] components)
        {
            // CreatePrimitive adds the shape's mesh and collider, while a null shape gives an
            // object with only a Transform.
            var go = shape == null ? new GameObject() : GameObject.CreatePrimitive(shape.Value);
            go.name = name;
            if (parent == null)
            {
                Host.Prefab(go);
            }
            else
            {
                // Setting transform.parent keeps the child's world pose, not its local one.
                go.transform.parent = parent.transform;
            }
            foreach (var type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }
    }
}
