// Stand-in for Procedural UI Image (UnityEngine.UI.ProceduralImage): an Image with border and corner-radius settings from a modifier; nothing is drawn.
using System;

namespace UnityEngine.UI.ProceduralImage
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ModifierID : Attribute
    {
        private readonly string name;
        public ModifierID(string name) { this.name = name; }
        public string Name => name;
    }

    [DisallowMultipleComponent]
    public abstract class ProceduralImageModifier : MonoBehaviour
    {
        private Graphic graphic;
        protected Graphic _Graphic { get { if (graphic == null) graphic = GetComponent<Graphic>(); return graphic; } }
        public abstract Vector4 CalculateRadius(Rect imageRect);
    }

    public class ProceduralImage : Image
    {
        [SerializeField] private float borderWidth;
        [SerializeField] private float falloffDistance = 1;
        private ProceduralImageModifier modifier;
        /// <summary>
        /// Setting BorderWidth or FalloffDistance only marks vertices dirty. The real component
        /// builds a rounded, bordered mesh from these values.
        /// </summary>
        public float BorderWidth { get => borderWidth; set { borderWidth = value; SetVerticesDirty(); } }
        public float FalloffDistance { get => falloffDistance; set { falloffDistance = value; SetVerticesDirty(); } }
        protected ProceduralImageModifier Modifier
        {
            get { if (modifier == null) modifier = GetComponent<ProceduralImageModifier>(); return modifier; }
            set { if (value != null && modifier != null && modifier != value) Destroy(modifier); modifier = value; }
        }
        public System.Type ModifierType
        {
            get => Modifier != null ? Modifier.GetType() : null;
            set { if (Modifier != null && Modifier.GetType() == value) return; Modifier = (ProceduralImageModifier)gameObject.AddComponent(value); SetAllDirty(); }
        }
        /// <summary>The corner radii the modifier gives for the current rect (zero without a modifier).</summary>
        public Vector4 Radius { get { var rt = rectTransform; return Modifier != null ? Modifier.CalculateRadius(rt != null ? rt.rect : new Rect()) : Vector4.zero; } }
        protected override void OnEnable() { base.OnEnable(); if (sprite == null) sprite = EmptySprite.Get(); }
    }
}
