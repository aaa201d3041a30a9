/*
 * Swaps TextMeshPro materials for soft-mask copies. A material whose shader name starts with
 * TextMeshPro/ gets a new material that uses the same shader name under Soft Mask/, with all
 * properties copied over.
 */
using UnityEngine;

namespace SoftMasking.TextMeshPro
{
    [GlobalMaterialReplacer]
    public class MaterialReplacer : IMaterialReplacer
    {
        public int order => 10;

        public Material Replace(Material material)
        {
            if (material && material.shader && material.shader.name.StartsWith("TextMeshPro/"))
            {
                // For example, TextMeshPro/Distance Field is looked up as Soft
                // Mask/TextMeshPro/Distance Field.
                var shader = Shader.Find("Soft Mask/" + material.shader.name);
                if (shader)
                {
                    var mat = new Material(shader);
                    mat.CopyPropertiesFromMaterial(material);
                    return mat;
                }
            }
            // Null means no replacement: the material is not TextMeshPro, or no matching shader
            // was found.
            return null;
        }
    }
}
