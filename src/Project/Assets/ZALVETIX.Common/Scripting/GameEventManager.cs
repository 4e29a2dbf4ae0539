/*
 * Global string-keyed event bus. Each event name maps to one multicast delegate, and triggering
 * calls its listeners in the order they were added. An enum event maps to its name, so
 * GameEvent.Win and the string "Win" share listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace ZALVETIX.Common.Scripting
{
    public static class GameEventManager
    {
        public enum GameEvent
        {
            GameStart,
            GameOver,
            Win,
            Lose
        }

        private static readonly Dictionary<string, Action<EventParam>> Listeners = new Dictionary<string, Action<EventParam>>();

        // Listeners belong to the scene's running script: a scene load drops them
        static GameEventManager()
        {
            // The hook is added when the class is first used, so only scene loads after that clear
            // the listeners.
            SceneManager.sceneLoaded += (scene, mode) => Listeners.Clear();
        }

        public static void StartListening(GameEvent gameEvent, Action<EventParam> listener)
        {
            StartListening(gameEvent.ToString(), listener);
        }

        public static void StartListening(string eventName, Action<EventParam> listener)
        {
            // An absent name leaves null, and null + listener is just the listener, so a first
            // subscription needs no separate branch; adding one delegate twice makes it run twice.
            Listeners.TryGetValue(eventName, out var listeners);
            Listeners[eventName] = listeners + listener;
        }

        public static void TriggerEvent(GameEvent gameEvent, EventParam param)
        {
            TriggerEvent(gameEvent.ToString(), param);
        }

        public static void TriggerEvent(string eventName, EventParam param)
        {
            // An event with no listeners is ignored.
            if (Listeners.TryGetValue(eventName, out var listeners))
            {
                // Listeners run synchronously, and an exception in one stops those after it.
                listeners(param);
            }
        }
    }
}
