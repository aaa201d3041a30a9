/*
 * Serializable per-part settings pairing a PART_TYPE with its on/off and Lucy icons and its
 * normal, selected, disabled, boy and girl colors.
 */
using UnityEngine;
using DG.Tweening;

namespace IxtaNix
{
    [System.Serializable]
    public class HomePartConfig
    {
        public PART_TYPE _partType;
        public Sprite _iconON;
        public Sprite _iconOFF;
        public Color _colorNormal;
        public Color _colorSelected;
        public Color _colorDisable;
        public Color _colorBoy;
        public Color _colorGirl;
        public Sprite _iconLucyON;
        public Sprite _iconLucyOFF;
    }
}
