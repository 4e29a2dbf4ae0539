using System;
using System.Collections.Generic;
using System.Linq;
using ZALVETIX.GameObjects.Utility;
using ZALVETIX.Common;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.Scripting.Behaviours;
using TMPro;
using UnityEngine;

namespace ZALVETIX.Common.Scripting.API
{
    using Input = UnityEngine.Input;

    internal class ScriptApi
    {
        public static void SetMouseFree(bool free)
        {
            var freeAction = new MultiPlatformActions.SetMouseFreeAction();
            var arguments = new Dictionary<string, object>
            {
                {"free", free},
                {"gestures", Singleton<ScriptManager>.Instance.Gestures}
            };
            // GetAction builds a delegate from these arguments. It is invoked at once, so the
            // mouse state changes during this call.
            freeAction.GetAction(arguments)();
        }

        public static void StartVideoRecording()
        {
            // A VideoRecorder must be in the scene, because FindObjectOfType returns null
            // otherwise.
            var recorder = UnityEngine.Object.FindObjectOfType<VideoRecorder>();
            recorder.StartRecording();
        }

        public static void StopVideoRecording()
        {
            var recorder = UnityEngine.Object.FindObjectOfType<VideoRecorder>();
            recorder.StopRecording();
        }

        public static void ShowSpatialMesh(bool show)
        {
        }

        /// <summary>
        /// Returns true if the device understands hololens gestures (and does not otherwise)
        /// </summary>
        /// <returns></returns>
        public static bool IsHololens()
        {
            return false;
        }

        /// <summary>
        /// Returns true if the left mouse button is down
        /// </summary>
        /// <returns></returns>
        public static bool LeftMouseButton()
        {
            // Unity button index 0 is left, 1 right, 2 middle.
            return Input.GetMouseButton(0);
        }

        /// <summary>
        /// Returns true if the right mouse button is down
        /// </summary>
        /// <returns></returns>
        public static bool RightMouseButton()
        {
            return Input.GetMouseButton(1);
        }

        /// <summary>
        /// Returns true if the mouse middle button is down
        /// </summary>
        /// <returns></returns>
        public static bool MiddleMouseButton()
        {
           return Input.GetMouseButton(2);
        }

        /// <summary>
        /// Returns a number between -1 and 1 representing how to zoom in based on mouse scrolling
        /// </summary>
        /// <returns></returns>
        public static float MouseScroll()
        {
            // A scroll delta of 3 gives 0.3. The value is divided, not clamped.
            return Input.mouseScrollDelta.y/10f;
        }

        /// <summary>
        /// Returns true if the specified key is pressed
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool KeyDown(string key)
        {
            // Input.GetKey is true on every frame while the key is held. An unknown key name
            // throws ArgumentException.
            return Input.GetKey(key);
        }

        /// <summary>
        /// Sets whether a GameObject can be interecepted by physics
        /// </summary>
        /// <param name="obj">The object to change</param>
        /// <param name="enabled">True if the  object should have phsyics, false otherwise (so raytrace ignores it)</param>
        public static void SetCollider(GameObject obj, bool enabled)
        {
            // GetComponentsInChildren includes obj itself but skips colliders on inactive objects,
            // so those keep their previous state.
            foreach (Collider collider in obj.GetComponentsInChildren<Collider>())
            {
                collider.enabled = enabled;
            }
        }

        /// <summary>
        /// Enables the specified game object in the scene
        /// </summary>
        /// <param name="obj">The object to enable</param>
        public static void Enable(GameObject obj)
        {
            obj.SetActive(true);
        }

        /// <summary>
        /// Disables the specified object in the scene
        /// </summary>
        /// <param name="obj">The object to disable</param>
        public static void Disable(GameObject obj)
        {
            obj.SetActive(false);
        }

        /// <summary>
        /// SCales the specified object in each dimensions so that the object takes to any size in meters.
        /// </summary>
        /// <param name="obj">The object to scale</param>
        /// <param name="size">The size of the object in meters</param>
        public static void Size(GameObject obj, float size)
        {
            GameObjectUtility.ScaleToFill(obj, size);
        }

        /// <summary>
        /// Resets the left hand opacity to the specified opacity level
        /// </summary>
        public static void ResetLeftHand()
        {
        }

        /// <summary>
        /// Resets the left hand opacity to the specified opacity level
        /// </summary>
        public static void ResetRightHand()
        {
        }

        /// <summary>
        /// Sets the left hand GameObject to the specified hand
        /// </summary>
        /// <param name="newModel">GameObject to supply to the left hand</param>
        public static void LeftHand(GameObject newModel)
        {
        }

        /// <summary>
        /// Sets the right hand GameObject to the specified hand
        /// </summary>
        /// <param name="newModel">GameObject to supply to the right hand</param>
        public static void RightHand(GameObject newModel)
        {
        }

        public static void RaysOn(bool raysOn)
        {
        }

        /// <summary>
        /// Stct the parent of the specified game object
        /// </summary>
        /// <param name="obj">The GameObject to set the parent for</param>
        /// <param name="parent">The parent of the object</param>
        public static void SetParent(GameObject obj, GameObject parent)
        {
            // Assigning transform.parent keeps the world pose, so the local values are reset after
            // parenting. This snaps obj onto the parent's origin with the parent's rotation and
            // scale.
            obj.transform.parent = parent.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Rotates the specified object to face a given point
        /// </summary>
        /// <param name="obj">GameObject to rotate</param>
        /// <param name="toFace">Vector3 to face</param>
        public static void Face(GameObject obj, Vector3 toFace)
        {
            obj.transform.LookAt(toFace);

            // LookAt aims local +Z at the point. The extra 90° about local X then leaves local +Y
            // pointing at it instead, which is the face normal of a Unity plane.
            obj.transform.Rotate(90f, 0f, 0f);
        }

        /// <summary>
        /// Disables the Cursor
        /// </summary>
        public static void DisableCursor()
        {
            // Transform.Find only looks at the camera's direct children (or a path). Camera.main
            // must exist.
            var cursor = Camera.main.transform.Find("Cursor")?.gameObject;

            if (cursor != null)
            {
                cursor.SetActive(false);
            }
        }

        /// <summary>
        /// Sets the Cursor by inputting a URL. This URL is passed to a script in Javascript (or any other language, as Unity data types are neutral) 
        /// Make sure that the URL is a PNG with alpha.
        /// </summary>
        /// <param name="url"></param>
        public static void Cursor(object url)
        {
            // Any exception, including one from a missing main camera, is dropped, so the script
            // call always returns normally.
            try
            {
                // A url that is not a string does nothing.
                if (url is string)
                {
                    var cursor = Camera.main.transform.Find("Cursor")?.gameObject;
                    // If the camera has no child named Cursor, cursor is null and SetTexture
                    // returns without changing anything.
                    ScriptApiAssets.SetWebTexture(cursor, url as string);
                }
            }
            catch { }
        }

        /// <summary>
        /// Positions all child GameObjects of the parent in a row and puts the specified distance between each object
        /// </summary>
        /// <param name="parent">The GameObject which represents the parent of all children who should be repositioned</param>
        /// <param name="spacing">FloatNumber stating the amount of space between each child. </param>
        public static void PositionInLine(GameObject parent, float spacing)
        {
            // Children are laid out along local X in sibling order, each starting where the
            // previous one's bounds end. Widths 1 and 2 with spacing 0.5 give x positions 0, 1.5
            // and 4.
            var start = 0f;
            foreach (Transform child in parent.transform)
            {
                child.localPosition = new Vector3(start, child.localPosition.y, child.localPosition.z);

                var bounds = GameObjectUtility.GetCombinedBounds(child.gameObject);
                start += bounds.size.x + spacing;
            }
        }

        /// <summary>
        /// Creates a new empty GameObject
        /// </summary>
        /// <returns></returns>
        public static GameObject Empty()
        {
            return new GameObject();
        }

        /// <summary>
        /// Creates a new Empty GameObject and sets the child to be a child of the new parentg
        /// </summary>
        /// <param name="objToParent">The object to be the child</param>
        /// <returns></returns>
        public static GameObject Parent(GameObject objToParent)
        {
            // A new GameObject has identity rotation and unit scale. Placing it at the child's
            // position and zeroing the child's local position therefore leaves the child where it
            // was in the world.
            var parent = new GameObject().transform;
            parent.position = objToParent.transform.position;
            objToParent.transform.parent = parent;
            objToParent.transform.localPosition = Vector3.zero;
            return parent.gameObject;
        }

        /// <summary>
        /// Returns the script which is attached to a given GameObject. If a script is not attached, a new one is created.
        /// </summary>
        /// <param name="obj">The GameObject to grab the script attached to</param>
        /// <returns></returns>
        public static InstructionComponent GetInstructionComponent(GameObject obj)
        {
            return AssureObjectHasWrapper(obj);
        }

        /// <summary>
        /// Assures that the object has an InstructionComponent. If it does not, a new wrapper is created
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static InstructionComponent AssureObjectHasWrapper(GameObject obj)
        {
            // Repeated calls return the same component. Dependencies are injected only when it is
            // first added.
            var wrapper = obj.GetComponent<InstructionComponent>();
            if (wrapper == null)
            {
                wrapper = obj.AddComponent<InstructionComponent>().SetDependencies(
                    Singleton<ScriptManager>.Instance.Engine, Singleton<ScriptManager>.Instance.Gestures);
            }
            return wrapper;
        }


        /// <summary>
        /// This method attempts to find the specified component on a game object, and if it is not there, creates a new component and adds it to the game object
        /// </summary>
        /// <typeparam name="T">The component to get or create</typeparam>
        /// <param name="obj">The GameObject to get/create the component on</param>
        /// <returns>The component attached to the object</returns>
        public static T GetOrCreate<T>(GameObject obj) where T : Component
        {
            // Unity's overloaded == treats a destroyed component as missing, so a new one is
            // added.
            var comp = obj.GetComponent<T>();

            if (comp == null)
            {
                comp = obj.AddComponent<T>();
            }

            return comp;
        }

        /// <summary>
        /// Creates a new color and returns it
        /// </summary>
        /// <param name="r">Int stating the red value</param>
        /// <param name="g">Int stating the green value</param>
        /// <param name="b">Int stating the blue value</param>
        /// <param name="a">Int stating the alpha value</param>
        /// <returns></returns>
        public static Color NewColor(float r, float g, float b, float a)
        {
            // Unity Color channels are read on a 0 to 1 scale. A value of 255 is not rescaled.
            return new Color(r, g, b, a);
        }

        /// <summary>
        /// Creates a new Vector3 with the specified values
        /// </summary>
        /// <param name="x">X value for the new vector</param>
        /// <param name="y">Y value for the new vector</param>
        /// <param name="z">Z value for the new vector</param>
        /// <returns></returns>
        public static Vector3 NewVector(float x, float y, float z)
        {
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Linearly interpolates between two vectors
        /// </summary>
        /// <param name="a">The first vector</param>
        /// <param name="b">The second vector</param>
        /// <param name="t">a range between [0, 1] signifying how much of the first vector is in the new value</param>
        public static Vector3 LerpVector(Vector3 a, Vector3 b, float t)
        {
            // Vector3.Lerp clamps t to [0,1]. t = 0.25 gives 75% of a and 25% of b.
            return Vector3.Lerp(a, b, t);
        }

        /// <summary>
        /// Linearly interpolates between two colors
        /// </summary>
        /// <param name="a">The first color</param>
        /// <param name="b">The second color</param>
        /// <param name="t">a range between [0, 1] signifying how much of the first color is in the new value</param>
        public static Color LerpColor(Color a, Color b, float t)
        {
            // Color.Lerp clamps t to [0,1]. t = 0 returns a and t = 1 returns b.
            return Color.Lerp(a, b, t);
        }

        /// <summary>
        /// Determines if an object is in a given list
        /// </summary>
        /// <param name="list">The list to search</param>
        /// <param name="obj">The object to determine existence</param>
        /// <returns></returns>
        public static bool InList(List<GameObject> list, GameObject obj)
        {
            Debug.Log((list == null) + " , " + (obj == null));
            // A null list yields false instead of throwing.
            return list != null && list.Contains(obj);
        }

        /// <summary>
        /// Moves an object in a direction at a given speed, so that it continues to move
        /// </summary>
        /// <param name="obj">Object to move</param>
        /// <param name="direction">Normalized vector to apply speed to in order to determine motion direction</param>
        /// <param name="speed">Speed at which to move the object. Note that this speed may be override my a normalized direction</param>
        public static void MoveInDirection(GameObject obj, Vector3 direction, float speed)
        {
            // The closure captures obj, direction and speed. Direction is not normalized here, so
            // its length scales the speed: (2,0,0) at speed 1 moves 2 units per second. The motion
            // is in local space.
            Action<float> action = deltaTime =>
            {
                obj.transform.localPosition += (direction*speed)*deltaTime;
            };
            ScriptManager.Instance.AddUpdateAction(action);
        }


        /// <summary>
        /// Gets the position the player interacts in (AirTap position) in local space
        /// </summary>
        /// <returns>Vector3 containing the local interaction position</returns>
        public static Vector3 OurInteractionPosition()
        {
            // The camera's local position plus the last local interaction offset.
            return OurPosition() + Singleton<ScriptManager>.Instance.Gestures.GetLastLocalInteractionPosition();
        }

        /// <summary>
        /// Gets our position in world space
        /// </summary>
        /// <returns></returns>
        public static Vector3 OurPosition()
        {
            // This is localPosition, so it is relative to the camera's parent if it has one.
            return Camera.main.transform.localPosition;
        }

        public static Vector3 OurRotation()
        {
            return Camera.main.transform.localEulerAngles;
        }

        /// <summary>
        /// Gets a normalized vector of the player's forward vector
        /// </summary>
        /// <returns></returns>
        public static Vector3 Forward()
        {
            return Camera.main.transform.forward;
        }

        /// <summary>
        /// The current time the program has been running 
        /// </summary>
        /// <returns></returns>
        public static float Now()
        {
            // Seconds since startup, fixed at the start of the frame and affected by
            // Time.timeScale.
            return Time.time;
        }

        /// <summary>
        /// Determines the distance between two objects
        /// </summary>
        public static float Distance(GameObject a, GameObject b)
        {
            // Uses world positions, so parents with different transforms are accounted for.
            return Vector3.Distance(a.transform.position, b.transform.position);
        }

        /// <summary>
        /// Returns the position of the specified GameObject
        /// </summary>
        /// <param name="obj">The object to find the position for</param>
        /// <returns>Vector3 containing the position of the object</returns>
        public static Vector3 Pos(GameObject obj)
        {
            // This is local, relative to the parent, unlike Distance which uses world positions.
            return obj.transform.localPosition;
        }

        /// <summary>
        /// Adds two vectors together and returns the new sum
        /// </summary>
        /// <param name="a">First value</param>
        /// <param name="b">Second value</param>
        /// <returns></returns>
        public static Vector3 AddVectors(Vector3 a, Vector3 b)
        {
            return a + b;
        }

        /// <summary>
        /// Gets a script attached to a GameObject that uses Javascript
        /// </summary>
        /// <param name="obj">Object to grab the script from</param>
        /// <param name="type">Type of the component/script to find</param>
        /// <returns></returns>
        public static Component GetComponent(GameObject obj, Type type)
        {
            // Searches obj first, then active children, and returns the first match or null.
            return obj.GetComponentInChildren(type);
        }

        /// <summary>
        /// Gets the GameObject at the specific index
        /// </summary>
        /// <param name="list">GameObject list to search for index from</param>
        /// <param name="index">Index of the list to find the element of</param>
        /// <returns></returns>
        public static GameObject Get(List<GameObject> list, int index)
        {
            // An out-of-range index throws ArgumentOutOfRangeException, unlike
            // GetObjectListElement.
            return list[index];
        }

        /// <summary>
        /// Finds a particular object in the game world based on the Unity name of the object.
        /// </summary>
        /// <param name="name">The name of the object to find</param>
        /// <returns>GameObject with the name specified</returns>
        public static GameObject FindByName(string name)
        {
            // GameObject.Find returns only active objects, treats '/' as a path separator and
            // returns null when nothing matches.
            return GameObject.Find(name);
        }

        /// <summary>
        /// Updates the material of the specified GameObject to be two-sided, so that back faces have a material applied
        /// </summary>
        /// <param name="obj">GameObject to update</param>
        public static void MakeTwoSided(GameObject obj)
        {
            var renderer = obj.GetComponent<Renderer>();

            if (renderer == null) return;

            // Renderer.material returns a per-object copy, so this change does not reach other
            // objects sharing the original material.
            var mat = renderer.material;

            if (mat == null) return;

            // A _Cull value of 0 is CullMode.Off. It only has an effect if the shader exposes a
            // _Cull property.
            mat.SetInt("_Cull", 0);
        }

        /// <summary>
        /// Sets the emission color for the Unity material of a GameObject
        /// </summary>
        /// <param name="obj">GameObject to update</param>
        /// <param name="color">Color to set to the emission of the material</param>
        public static void SetEmission(GameObject obj, Color color)
        {
            var renderers = obj.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers)
            {
                if (renderer == null) return;

                var mat = renderer.material;

                if (mat == null) return;

                mat.SetColor("_EmissionColor", color);
                mat.MaterialChanged(true);
            }
        }

        /// <summary>
        /// Sets the tiling of a GameObject, so that the texture is stretched in each direction by some factor
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public static void SetTextureTiling(GameObject obj, float x, float y)
        {
            // Requires a Renderer on obj itself and changes only the _MainTex tiling of its first
            // material.
            obj.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(x, y));
        }

        /// <summary>
        /// Sets the texture of an object to be a specific Texture 2D object
        /// </summary>
        /// <param name="obj">GameObject to update</param>
        /// <param name="texture">Texture2D object to apply to the GameObject</param>
        public static void SetTexture(GameObject obj, Texture2D texture)
        {
            if (obj == null || texture == null) return;

            // The anisotropy is set on the texture itself, so it affects every material that uses
            // it. It is set even when obj has no renderer.
            texture.anisoLevel = 5;

            var renderer = obj.GetComponent<Renderer>();

            if (renderer == null) return;

            var mat = renderer.material;

            if (mat == null) return;

            mat.mainTexture = texture;

            obj.MaterialChanged();
        }

        /// <summary>
        /// Modifies the alpha of the camera to show/hide the walls
        /// </summary>
        /// <param name="enable"></param>
        public static void EnableSpatialMesh(bool enable)
        {
        }

        /// <summary>
        /// Changes a game object to render in the Bright (unlit) layer
        /// </summary>
        /// <param name="obj"></param>
        public static void Bright(GameObject obj)
        {
            // The default overload skips inactive descendants, so they keep their old layer.
            var children = obj.GetComponentsInChildren<Transform>();
            obj.layer = 11;
            foreach (var child in children)
            {
                child.gameObject.layer = 11;
            }
        }

        public static void SetRenderQueue(GameObject obj, int queue)
        {
            // Requires a Renderer on obj itself. Unlike SetRenderOrder, children are not affected.
            var mat = obj.GetComponent<Renderer>().material;
            mat.renderQueue = queue;
            obj.MaterialChanged();
        }


        /// <summary>
        /// Sets the color of an object
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="color"></param>
        public static void SetColor(GameObject obj, Color color)
        {
            var renderers = obj.GetComponentsInChildren<Renderer>();

            // When any TextMeshPro exists in the hierarchy, only its outline color changes and the
            // renderers below are not touched at all.
            var txt = obj.GetComponentInChildren<TextMeshPro>();

            if (txt != null)
            {
                txt.fontMaterial.SetColor("_OutlineColor", color);
                return;
            }

            foreach (var renderer in renderers)
            {
                if (renderer == null) return;

                var mat = renderer.material;

                if (mat == null) return;

                mat.SetColor("_Color", color);
                mat.MaterialChanged(true);
            }
        }

        /// <summary>
        /// Creates a primitive object in the game world 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="primitiveType"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public static GameObject CreatePrimitive(string name, PrimitiveType primitiveType, Vector3 position,
                                                 Vector3 rotation, Vector3 scale)
        {
            var primitive = GameObject.CreatePrimitive(primitiveType);
            primitive.GetComponent<Renderer>().material = MaterialUtility.GetNewColorMaterial();
            primitive.name = name;
            primitive.transform.position = position;

            // Rotation is Euler angles in degrees. With no parent, localScale equals the world
            // scale.
            primitive.transform.rotation = Quaternion.Euler(rotation);
            primitive.transform.localScale = scale;

            // The HologramInfo marker is what DestroyAssets uses to find created objects. Its Name
            // is the primitive type, e.g. "Cube".
            primitive.AddComponent<HologramInfo>().Name = primitiveType.ToString();

            return primitive;
        }

        /// <summary>
        /// Creates a cube in the world
        /// </summary>
        /// <param name="name">Unity name of the object</param>
        /// <param name="position">Position of the cube in worldspace</param>
        /// <param name="rotation">Rotation of the object in worldspace</param>
        /// <param name="scale">Scale of the object in each dimension</param>
        /// <returns></returns>
        public static GameObject CreateCube(string name, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            return CreatePrimitive(name, PrimitiveType.Cube, position, rotation, scale);
        }

        /// <summary>
        /// Creates a sphere in the world
        /// </summary>
        /// <param name="name">Unity name of the object</param>
        /// <param name="position">Position of the sphere in worldspace</param>
        /// <param name="rotation">Rotation of the object in worldspace</param>
        /// <param name="scale">Scale of the object in each dimension</param>
        /// <returns></returns>
        public static GameObject CreateSphere(string name, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            return CreatePrimitive(name, PrimitiveType.Sphere, position, rotation, scale);
        }

        /// <summary>
        /// Creates a plane in the world
        /// </summary>
        /// <param name="name">Unity name of the object</param>
        /// <param name="position">Position of the plane in worldspace</param>
        /// <param name="rotation">Rotation of the object in worldspace</param>
        /// <param name="scale">Scale of the object in each dimension</param>
        /// <returns></returns>
        public static GameObject CreatePlane(string name, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            return CreatePrimitive(name, PrimitiveType.Plane, position, rotation, scale);
        }

        /// <summary>
        /// Creates a cylinder made up of flat planes in the world
        /// </summary>
        /// <param name="name">Unity name of the object</param>
        /// <param name="position">Position of the cylinder in worldspace</param>
        /// <param name="rotation">Rotation of the object in worldspace</param>
        /// <param name="scale">Scale of the object in each dimension</param>
        /// <returns></returns>
        public static GameObject CreateCylinder(string name, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            return CreatePrimitive(name, PrimitiveType.Cylinder, position, rotation, scale);
        }

        public static GameObject Floor(float size, float height)
        {
            // The plane sits 2 below the given height: height 1 gives y = -1. A Unity plane is 10
            // units wide at scale 1, so size 2 covers 20 by 20.
            return CreatePlane("floor", new Vector3(0, height - 2, 0), new Vector3(0, 0, 0), new Vector3(size, size, size));
        }

        /// <summary>
        /// Sets the RenderOrder for the specified object
        /// </summary>
        /// <param name="obj">GameObject to update</param>
        /// <param name="renderOrder">Position in the RenderOrder this object should take. Higher numbers are rendered last, lower are rendered first</param>
        public static void SetRenderOrder(GameObject obj, float renderOrder)
        {
            var renderers = obj.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers)
            {
                if (renderer == null) return;

                var mat = renderer.material;

                if (mat == null) return;

                // The cast truncates: 2000.9 becomes queue 2000. Every renderer in the hierarchy
                // gets the same queue.
                mat.renderQueue = (int) renderOrder;
                mat.MaterialChanged(true);
            }
        }

        /// <summary>
        /// Gets a value at a particular index from a list
        /// </summary>
        /// <param name="list">The list to index</param>
        /// <param name="index">The index within the list to find</param>
        /// <returns></returns>
        public static int GetObjectListElement(List<int> list, int index)
        {
            // An out-of-range index returns 0, which cannot be told apart from a stored 0.
            return index >= 0 && index < list.Count ? list[index] : 0;
        }

        /// <summary>
        /// Gets the time that has passed since the last update
        /// </summary>
        /// <returns></returns>
        public static float Delta()
        {
            // Seconds taken by the previous frame.
            return Time.deltaTime;
        }
    }
}
