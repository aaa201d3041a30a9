/*
 * On each enable, sets every character image to the girl sprite when the stored Gender preference
 * is "0" or missing, and otherwise to the boy sprite at the same index. listGirl and listBoy need
 * at least as many entries as listCharacter.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickerUnit : MonoBehaviour
{
    public Text Title;
    public GameObject StickerLesonPrefab;
    public GameObject StickerParent;
    public AudioClip AudioSticker;
    public GameObject[] listCharacter;
    public Sprite[] listBoy;
    public Sprite[] listGirl;

    private void OnEnable()
    {
        if (PlayerPrefs.GetString("Gender", "0") == "0")
        {
            for (int i = 0; i < listCharacter.Length; i++)
            {
                listCharacter[i].GetComponent<Image>().sprite = listGirl[i];
            }
        }
        else
        {
            for (int i = 0; i < listCharacter.Length; i++)
            {
                listCharacter[i].GetComponent<Image>().sprite = listBoy[i];
            }

        }
    }

}
