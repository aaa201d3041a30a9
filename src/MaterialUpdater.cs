/*
 * Two coroutines that, after a 0.1 second wait, reassign shaders by looking up each material's
 * current shader again by name with Shader.Find. One covers the shared font material of each
 * loaded TextMeshProUGUI; the other covers renderer shared materials, including a particle
 * renderer's main and trail materials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public struct MaterialUpdater
{
    public IEnumerator UpdateDeprecatedTextMesh() {
        yield return new WaitForSeconds(.1f);
        TMPro.TextMeshProUGUI[] texts = Object.FindObjectsOfType<TMPro.TextMeshProUGUI>();
        foreach (TMPro.TextMeshProUGUI text in texts) {
            if (text.fontSharedMaterial == null) {

            }
            else if (Shader.Find(text.fontSharedMaterial.shader.name) != null) {
                // The shared material is changed directly, so every object using that material
                // sees the new shader.
                text.fontSharedMaterial.shader = Shader.Find(text.fontSharedMaterial.shader.name);
            }
        }
    }

    public IEnumerator UpdateDeprecatedMaterials() {
        yield return new WaitForSeconds(.1f);
        // Resources.FindObjectsOfTypeAll also returns inactive objects, unlike the
        // FindObjectsOfType call used for text.
        Renderer[] renderers = (Renderer[])Resources.FindObjectsOfTypeAll(typeof(Renderer));
        
        foreach (Renderer renderer in renderers) {

            if (renderer.sharedMaterial == null)
                continue;
            
            // Particle renderers get their own branch so the trail material, which sharedMaterial
            // does not cover, is updated too.
            if (renderer.TryGetComponent<ParticleSystemRenderer>(out ParticleSystemRenderer particleSystem))
            {
                if (particleSystem.sharedMaterial != null)
                {
                    particleSystem.sharedMaterial.shader = Shader.Find(particleSystem.sharedMaterial.shader.name);
                }
                if (particleSystem.trailMaterial != null)
                {
                    // This looks up the trail shader by the shader
                    // name.
                    particleSystem.trailMaterial.shader = Shader.Find(particleSystem.trailMaterial.shader.name);
                }
            }
            else if (Shader.Find(renderer.sharedMaterial.shader.name))
            {
                Shader newShader = Shader.Find(renderer.sharedMaterial.shader.name);
                renderer.sharedMaterial.shader = newShader;
            }
        }
    }
}
