/*
 * Exposes scaleFrom and scaleTo in the Inspector; its Start method is empty.
 */
using DG.Tweening;
using UnityEngine;
namespace MHBLNormalNew
{
    public class MHBLBorder : MonoBehaviour
    {
        [SerializeField] float scaleFrom, scaleTo;

        void Start()
        {

        }
    }
}
