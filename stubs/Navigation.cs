// Stand-in for Unity's AI Navigation package (NavMeshSurface) and UnityEngine.AI's
// NavMeshCollectGeometry: no navigation mesh is built; BuildNavMesh logs that it baked.
using UnityEngine;

namespace UnityEngine.AI
{
    public enum NavMeshCollectGeometry
    {
        RenderMeshes,
        PhysicsColliders
    }
}

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
        public UnityEngine.AI.NavMeshCollectGeometry useGeometry;
        public int layerMask;

        public void BuildNavMesh()
        {
            Debug.Log($"NavMesh baked from {useGeometry} on layer mask {layerMask}");
        }
    }
}
