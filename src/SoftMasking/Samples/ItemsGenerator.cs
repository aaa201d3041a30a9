/*
 * Rebuilds a list of Item instances under target. Existing children are destroyed first, then
 * count prefab copies are parented, numbered and given a palette color plus random health and
 * damage.
 */
using UnityEngine;

namespace SoftMasking.Samples
{
    public class ItemsGenerator: MonoBehaviour
    {
        public RectTransform target;
        public Sprite image;
        public int count;
        public string baseName;
        public Item itemPrefab;

        private static readonly Color[] colors = {
            Color.red, Color.green, Color.blue, Color.cyan, Color.yellow, Color.magenta, Color.gray
        };

        public void Generate()
        {
            DestroyChildren();
            // The int overload excludes its upper bound, so the start is 0 to 5. Items then step
            // through the palette: start 5 gives magenta, gray, red.
            var firstColorIndex = Random.Range(0, colors.Length-1);
            for (var i = 0; i < count; i++)
            {
                var item = Instantiate(itemPrefab);
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position.
                item.transform.SetParent(target, false);
                item.Set(
                    string.Format("{0} {1:D2}", baseName, i+1),
                    image,
                    colors[(firstColorIndex+i) % colors.Length],
                    Random.Range(0.4f, 1),
                    Random.Range(0.4f, 1));
            }
        }

        private void DestroyChildren()
        {
            while (target.childCount > 0)
            {
                // Immediate destruction lowers childCount at once, which is what lets this loop
                // end.
                DestroyImmediate(target.GetChild(0).gameObject);
            }
        }
    }
}
