/*
 * When enabled, looks up the renderer's shader again by name and reassigns it. A "Spine/Skeleton"
 * shader is swapped for "Sprites/Default". Because this edits sharedMaterial, every renderer using
 * that material changes too.
 */
using UnityEngine;

public class LobbyLayer : MonoBehaviour
{
    void OnEnable()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        // Requires a MeshRenderer with a material on the same GameObject.
        Shader orgShader = Shader.Find(meshRenderer.sharedMaterial.shader.name);

        if (orgShader != null)
        {
            meshRenderer.sharedMaterial.shader = orgShader;
        }

        if (orgShader != null && orgShader.name.Equals("Spine/Skeleton"))
        {
            meshRenderer.sharedMaterial.shader = Shader.Find("Sprites/Default"); ;
        }
    }
}
