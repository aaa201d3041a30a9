// Stand-in for Soft Mask (SoftMasking): the SoftMask component and the replacer attribute; materials are handed back unchanged, nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GlobalMaterialReplacerAttribute : Attribute { }

    public class SoftMask : UIBehaviour, ISoftMask
    {
        public enum MaskSource { Graphic, Sprite, Texture }
        public enum BorderMode { Simple, Sliced, Tiled }
        public enum MaskChannel { Alpha, Red, Green, Blue, Custom }
        public MaskSource source { get; set; }
        public RectTransform separateMask { get; set; }
        public Sprite sprite { get; set; }
        public BorderMode spriteBorderMode { get; set; }
        public float spritePixelsPerUnitMultiplier { get; set; } = 1f;
        public Texture texture { get; set; }
        public Rect textureUVRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Color channelWeights { get; set; } = new Color(0f, 0f, 0f, 1f);
        public float raycastThreshold { get; set; }
        public bool invertMask { get; set; }
        public bool invertOutsides { get; set; }
        public bool isAlive => this != null;
        public bool isMaskingEnabled => isActiveAndEnabled;
        public bool isUsingRaycastFiltering => raycastThreshold > 0f;
        /// <summary>
        /// Returns the material it is given, so nothing is masked; the real SoftMask returns a
        /// replacement material that applies the mask.
        /// </summary>
        public Material GetReplacement(Material original) => original;
        public void ReleaseReplacement(Material replacement) { }
        public void UpdateTransformChildren(Transform transform) { }
    }
}
