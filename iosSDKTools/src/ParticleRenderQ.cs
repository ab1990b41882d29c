/*
 * Sets the render queue on this object's MeshRenderer and, when asked, on every descendant's
 * renderer too, so effects sort together with UI models.
 */
using UnityEngine;

/// <summary>
/// 设置特效的渲染队列，让它和界面上的模型排在一起
/// </summary>
public class ParticleRenderQ : MonoBehaviour
{
    //withChildren 时子对象的渲染器也一起设置
    public void SetRenderQ(int renderQ, bool withChildren)
    {
        SetRenderQ(transform, renderQ, withChildren);
    }

    static void SetRenderQ(Transform node, int renderQ, bool withChildren)
    {
        // Nodes without a MeshRenderer are skipped, but their children are still visited.
        MeshRenderer renderer = node.GetComponent<MeshRenderer>();
        if (renderer != null)
        {
            // Reading renderer.material gives this renderer its own material instance, so other
            // objects that share the material keep their queue.
            renderer.material.renderQueue = renderQ;
        }
        if (withChildren)
        {
            foreach (Transform child in node)
            {
                SetRenderQ(child, renderQ, true);
            }
        }
    }
}
