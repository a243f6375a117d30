// Stand-in for the game engine's (UnityEngine's) rendering: no renderer, only records of what the
// scripts set and draw, readable back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Holds each submesh's indices, one after another in the index buffer.
    /// </summary>
    public class Mesh : Object
    {
        readonly List<int[]> submeshes = new List<int[]> { new int[0] };

        public int[] triangles { set => SetTriangles(value, 0); }

        public void SetTriangles(int[] triangles, int submesh)
        {
            while (submeshes.Count <= submesh)
            {
                submeshes.Add(new int[0]);
            }
            submeshes[submesh] = triangles;
        }

        public uint GetIndexCount(int submesh) => (uint)submeshes[submesh].Length;
        public uint GetIndexStart(int submesh) => (uint)submeshes.Take(submesh).Sum(s => s.Length);
    }

    public class Shader : Object
    {
        /// <summary>
        /// This stub always makes a new shader with the given name; Unity returns null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Shader shader { get; }

        public void SetFloat(string propertyName, float value) => properties[propertyName] = value;
        public float GetFloat(string propertyName) => Get(propertyName, 0f);
        public void SetColor(string propertyName, Color value) => properties[propertyName] = value;
        public Color GetColor(string propertyName) => Get(propertyName, new Color());
        public void SetBuffer(string propertyName, ComputeBuffer value) => properties[propertyName] = value;
        public ComputeBuffer GetBuffer(string propertyName) => Get<ComputeBuffer>(propertyName, null);

        /// <summary>
        /// This stub does nothing and always gives true; Unity activates the pass for the next draw
        /// and can give false.
        /// </summary>
        public bool SetPass(int pass) => true;

        T Get<T>(string propertyName, T fallback) => properties.TryGetValue(propertyName, out object value) ? (T)value : fallback;
    }

    public class Renderer : Component
    {
        Material instance;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        /// <summary>
        /// The first read copies the shared material for this renderer alone.
        /// </summary>
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    sharedMaterial = instance;
                }
                return instance;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MaterialPropertyBlock
    {
    }

    public class Camera : Behaviour
    {
    }

    /// <summary>
    /// Holds what is set into it; a released buffer keeps its data for reading back.
    /// </summary>
    public class ComputeBuffer
    {
        Array data;

        public ComputeBuffer(int count, int stride) : this(count, stride, ComputeBufferType.Default)
        {
        }

        /// <summary>
        /// This stub ignores stride and type and sizes nothing on the GPU; Unity uses them to
        /// allocate the buffer.
        /// </summary>
        public ComputeBuffer(int count, int stride, ComputeBufferType type)
        {
            this.count = count;
        }

        public int count { get; }
        public bool released { get; private set; }

        public void SetData(Array source) => SetData(source, 0, 0, source.Length);

        public void SetData(Array source, int managedBufferStartIndex, int computeBufferStartIndex, int count)
        {
            data ??= Array.CreateInstance(source.GetType().GetElementType(), this.count);
            Array.Copy(source, managedBufferStartIndex, data, computeBufferStartIndex, count);
        }

        public void GetData(Array destination) => Array.Copy(data, destination, Math.Min(destination.Length, count));

        public void Release() => released = true;
    }

    public enum ComputeBufferType
    {
        Default,
        IndirectArguments,
    }

    public static class Graphics
    {
        public sealed class DrawCall
        {
            public Mesh mesh;
            public Material material;
            public int instanceCount;
            public int indexCount;
            public int startIndex;
        }

        /// <summary>
        /// This frame's draws, in order.
        /// </summary>
        public static readonly List<DrawCall> drawCalls = new List<DrawCall>();
        public static readonly Dictionary<int, ComputeBuffer> randomWriteTargets = new Dictionary<int, ComputeBuffer>();

        public static void ClearRandomWriteTargets() => randomWriteTargets.Clear();

        public static void SetRandomWriteTarget(int index, ComputeBuffer uav, bool preserveCounterValue) => randomWriteTargets[index] = uav;

        /// <summary>
        /// Records the draw with the index count, instance count and start index read from the
        /// arguments.
        /// </summary>
        public static void DrawMeshInstancedIndirect(Mesh mesh, int submeshIndex, Material material, Bounds bounds, ComputeBuffer bufferWithArgs, int argsOffset, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows, int layer)
        {
            uint[] args = new uint[5];
            // This stub ignores submeshIndex, bounds and argsOffset and reads the arguments from
            // the buffer's start; Unity reads them at argsOffset.
            bufferWithArgs.GetData(args);
            drawCalls.Add(new DrawCall { mesh = mesh, material = material, instanceCount = (int)args[1], indexCount = (int)args[0], startIndex = (int)args[2] });
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool isBatchMode => false;

        internal static void Log(string message, LogType type)
        {
            Console.WriteLine(message);
            logMessageReceived?.Invoke(message, "", type);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly,
    }
}
