/*
 * On start, writes the English string when Define.isEnglishVersion is true and the Vietnamese one
 * otherwise. The text goes into whichever of the legacy Text and TMP components are assigned.
 */
using UnityEngine;

namespace IxtaNix
{
    public class LocalizeTextController : MonoBehaviour
    {
        [SerializeField] UnityEngine.UI.Text _text;
        [SerializeField] TMPro.TMP_Text _tmp;
        [SerializeField] string _nameVI;
        [SerializeField] string _nameEN;
        void Start()
        {
            if(Define.isEnglishVersion())
            {
                if(_text) _text.text = _nameEN;
                if(_tmp) _tmp.text = _nameEN;
            }
            else
            {
                if (_text) _text.text = _nameVI;
                if (_tmp) _tmp.text = _nameVI;
            }
        }
    }
}
