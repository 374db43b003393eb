// The start's part of the engine: builds what the first scene holds, the objects the code finds by name or type.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ExhibitionHall.Player
{
    public static class FirstScene
    {
        /// <summary>Builds the scene; with a class given (--scene), the object carrying it stands in for the GameManager object.</summary>
        public static GameObject Build(Type sceneClass = null)
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            new GameObject("Directional Light").AddComponent<Light>();

            var canvasMobile = NewCanvas("Canvas_Mobile");
            var bg = new GameObject("bg");
            bg.AddComponent<RectTransform>();
            bg.AddComponent<Image>();
            bg.transform.SetParent(canvasMobile.transform, false);
            var canvas = NewCanvas("Canvas");
            var uiCamera = new GameObject("Camera");
            uiCamera.AddComponent<Camera>().enabled = false;
            uiCamera.transform.SetParent(canvas.transform, false);

            var eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();

            if (sceneClass != null)
            {
                // The scene object is built as a prefab is: src/Resources/<Class>.json, else the class with its fields wired.
                var prefab = Resources.Load<GameObject>(sceneClass.Name) ?? PrefabBuilder.FromClass(sceneClass);
                var scene = UnityEngine.Object.Instantiate(prefab);
                scene.name = sceneClass.Name;
                return scene;
            }
            var main = new GameObject("GameManager");
            main.AddComponent<_Test.SyraTro.GameManager>();
            main.AddComponent<_Test.SyraTro.ExcelManager>();
            main.AddComponent<_Test.SyraTro.SelectObjectManager>();
            return main;
        }

        static GameObject NewCanvas(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            go.AddComponent<Canvas>();
            go.AddComponent<GraphicRaycaster>();
            return go;
        }
    }
}
