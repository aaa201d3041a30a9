using TMPro;
using UnityEngine;

/// <summary>
/// Replaces each listed text's shared font material shader with the shader found by the assigned
/// shader's name; the change reaches every text using that material.
/// </summary>
public class ShaderMhbl : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI[] tmp;
    [SerializeField]
    private Shader _shader;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < tmp.Length; i++)
        {
            // Shader.Find returns null if the shader is not included in the build.
            tmp[i].fontSharedMaterial.shader = Shader.Find(_shader.name);
        }
    }
}
