/*
 * Small contracts for skeleton runtime parts: updatable items, ordered constraints, timelines
 * keyed by bone or slot index, holders of a renderer object, and a loader that loads and unloads
 * atlas page textures.
 */
namespace Spine
{
    public interface IUpdatable
    {
        void Update();
    }

    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public interface IBoneTimeline
    {
        int BoneIndex { get; }
    }

    public interface ISlotTimeline
    {
        int SlotIndex { get; }
    }

    public interface IHasRendererObject
    {
        object RendererObject { get; set; }
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }
}
