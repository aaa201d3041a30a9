/*
 * Soft mask contract: liveness and enabled flags, paired get and release of a replacement
 * material, and a child transform update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking
{
public interface ISoftMask
{
    bool isAlive { get; }
    bool isMaskingEnabled { get; }
    Material GetReplacement(Material original);
    void ReleaseReplacement(Material replacement);
    void UpdateTransformChildren(Transform transform);
}

}
