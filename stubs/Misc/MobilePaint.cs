// Stand-in for Mobile Paint (unitycoder_MobilePaint): the painter's mode, colour, canvas image and undo state; nothing is painted.
using System.Collections.Generic;
using UnityEngine;

namespace unitycoder_MobilePaint
{
    public class MobilePaint : MonoBehaviour
    {
        public delegate void AreaPainted(int fullArea, int filledArea, float percentageFilled, Vector3 worldPoint);
        public event AreaPainted AreaPaintedEvent;
        public DrawMode drawMode = DrawMode.Default;
        public Color paintColor = Color.black;
        public Texture2D maskTex;
        public Texture2D canvasImage;
        readonly Stack<Texture2D> undoStack = new Stack<Texture2D>();
        public string lastSavePath;

        public void SetDrawModeBrush() => drawMode = DrawMode.Default;
        public void SetDrawModeFill() => drawMode = DrawMode.FloodFill;
        public void SetDrawModeEraser() => drawMode = DrawMode.Eraser;
        public void SetPaintColor(Color color) => paintColor = color;
        public void SetCanvasImage(Texture2D image) { undoStack.Push(canvasImage); canvasImage = image; }
        public void DoUndo() { if (undoStack.Count > 0) canvasImage = undoStack.Pop(); }

        void Awake() => PaintManager.mobilePaint = this;
        void OnDestroy() { if (PaintManager.mobilePaint == this) PaintManager.mobilePaint = null; }

        /// <summary>Records where progress was saved; with nothing painted there are no pixels to write.</summary>
        public void SaveProgress(string path) => lastSavePath = path;
    }

    public static class PaintManager
    {
        public static MobilePaint mobilePaint;
    }
}
