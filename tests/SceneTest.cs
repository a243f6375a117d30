using System;
using System.Collections.Generic;
using System.Linq;
using SunHaven.DataSystems;
using UnityEditor;
using UnityEngine;
using Wish;
using Xunit;

// The stand-in world is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A clean world a test: the scene root holds the save, the dialogue box, the scene portals
    /// and the player, and stays inactive until Load, so that Awake sees the filled fields.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly GameObject scene;
        protected readonly List<string> logs = new List<string>();
        protected readonly GameSave save;
        protected readonly Player player;

        protected SceneTest()
        {
            Engine.Reset();
            Application.logMessageReceived += OnLog;
            scene = new GameObject("Scene");
            scene.SetActive(false);
            save = Add<GameSave>("GameSave");
            Add<DialogueController>("DialogueController");
            Add<ScenePortalManager>("ScenePortalManager");
            player = Add<Player>("Player");
            Make("Graphics", player.transform).transform.localPosition = new Vector3(0, 0.5f, 0);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Engine.Reset();
        }

        void OnLog(string message, string stackTrace, LogType type) => logs.Add(message);

        protected static DialogueController Dialogue => DialogueController.Instance;

        protected static string Line => Dialogue.CurrentNode?.dialogueText[0];

        protected GameObject Make(string name, Transform parent = null)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent ?? scene.transform);
            return gameObject;
        }

        protected T Add<T>(string name, params (string field, object value)[] fields) where T : Component
        {
            T component = Make(name).AddComponent<T>();
            foreach ((string field, object value) in fields)
            {
                Inspector.Set(component, field, value);
            }
            return component;
        }

        /// <summary>
        /// Activates the scene and loads it through the scene portal, so that scene-load setup runs.
        /// </summary>
        protected void Load(string sceneName, Vector2 position = default)
        {
            scene.SetActive(true);
            ScenePortalManager.Instance.ChangeScene(position, sceneName, null, null, null, SceneFadeType.SwirlFade);
        }

        protected static DialogueDataType Lines(params string[] lines)
        {
            DialogueDataType cycle = ScriptableObject.CreateInstance<DialogueDataType>();
            cycle.dialogueText = lines.ToList();
            return cycle;
        }
    }
}
