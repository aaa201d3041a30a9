/*
 * Unloads the particle surface shader, found by name, when the object starts.
 */
using UnityEngine;

public class ShaderUnload : MonoBehaviour
{
    void Start()
    {
        Resources.UnloadAsset(Shader.Find("Particles/Standard Surface"));
    }
}
