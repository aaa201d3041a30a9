/*
 * Callback signature for receiving a single Spine event.
 */
namespace Spine.Unity.Playables
{
    public delegate void SpineEventDelegate(Event e);
}
