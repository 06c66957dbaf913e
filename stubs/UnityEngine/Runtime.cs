// Stand-in for UnityEngine's static services: Random, Debug, Application, Time, Input, LayerMask and
// Gizmos, and ISerializationCallbackReceiver. Debug and Gizmos write lines to the console; the play
// state, the frame time and the input axes are what the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        /// <summary>
        /// min inclusive, max exclusive; min itself when the range is empty.
        /// </summary>
        public static int Range(int min, int max) => max <= min ? min : s_random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("ERROR " + message);
    }

    public static class Application
    {
        public static bool isPlaying { get; set; }
    }

    public static class Time
    {
        public static float deltaTime { get; set; }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out var value) ? value : 0f;

        /// <summary>
        /// The host's part: what the player's stick or keys would give.
        /// </summary>
        public static void SetAxis(string axisName, float value) => s_axes[axisName] = value;
    }

    public static class LayerMask
    {
        // Unity's built-in layers, and the project's user layer 8, "Terrain".
        private static readonly string[] s_layers =
            { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Terrain" };

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var layerName in layerNames)
            {
                var layer = Array.IndexOf(s_layers, layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"Gizmos.DrawLine {from} {to} {color}");
        public static void DrawSphere(Vector3 center, float radius) => Console.WriteLine($"Gizmos.DrawSphere {center} {radius} {color}");
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
