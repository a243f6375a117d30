// Stand-in for the game engine's (UnityEngine's) physics colliders and bodies, held as data: no
// simulation runs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static,
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public bool usedByEffector { get; set; }
        public bool usedByComposite { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public bool autoTiling { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
    }

    public class PolygonCollider2D : Collider2D
    {
        readonly List<Vector2[]> paths = new List<Vector2[]> { new Vector2[0] };

        /// <summary>
        /// Setting the count adds empty paths or drops the last ones.
        /// </summary>
        public int pathCount
        {
            get => paths.Count;
            set
            {
                while (paths.Count < value)
                {
                    paths.Add(new Vector2[0]);
                }
                paths.RemoveRange(value, paths.Count - value);
            }
        }

        /// <summary>
        /// The first path's points.
        /// </summary>
        public Vector2[] points { get => paths[0]; set => paths[0] = value; }

        public Vector2[] GetPath(int index) => paths[index];
        public void SetPath(int index, Vector2[] points) => paths[index] = points;
    }

    public class CompositeCollider2D : Collider2D
    {
        public enum GenerationType
        {
            Synchronous,
            Manual,
        }

        public enum GeometryType
        {
            Outlines,
            Polygons,
        }

        public GenerationType generationType { get; set; }
        public GeometryType geometryType { get; set; }

        /// <summary>
        /// One path for each collider folded in at the last GenerateGeometry.
        /// </summary>
        public int pathCount { get; private set; }

        /// <summary>
        /// Folds in the enabled colliders below it that are marked usedByComposite.
        /// </summary>
        public void GenerateGeometry()
        {
            pathCount = GetComponentsInChildren<Collider2D>().Count(c => c != this && c.enabled && c.usedByComposite);
        }
    }

    public class MeshCollider : Component
    {
    }
}
