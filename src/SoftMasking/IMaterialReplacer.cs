/*
 * Contract for substituting a material, carrying an integer order value alongside.
 */
namespace SoftMasking
{

public interface IMaterialReplacer
{
    int order { get; }
    UnityEngine.Material Replace(UnityEngine.Material material);
}

}
