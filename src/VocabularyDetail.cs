/*
 * Lists vocabulary words beside their translations for the story stored in StoryDetailPanel. Each
 * time the object is enabled, it destroys old rows, splits both '#'-separated strings and spawns
 * one pair row per word. In each row, child 0 holds the word and child 1 the translation.
 */
using System;
using TMPro;
using UnityEngine;

public class VocabularyDetail : MonoBehaviour
{
    [SerializeField] private GameObject vocabPairPrefab;

    [SerializeField]
    private TextMeshProUGUI vocabulariesCount;

    [SerializeField]
    private Transform vocabPairsParent;

    /// <summary>
    /// Splitting on this keeps empty entries, so "a##b" gives three words.
    /// </summary>
    private readonly char[] seperator = "#".ToCharArray();

    /// <summary>
    /// Public, so Unity serializes them and an Inspector value replaces these defaults. The count
    /// label is start, then the number, then end.
    /// </summary>
    public string start = "Từ vựng (";
    public string end = " từ):";

    private string[] vocabularies;
    private string[] translation;

    private bool NoData
    {
        get
        {
            return vocabularies == null || vocabularies.Length == 0 || translation == null || translation.Length == 0;
        }
    }


    void OnEnable()
    {
        vocabularies = null;
        translation = null;
        if (vocabPairsParent.transform.childCount > 0)
        {
            for (var i = vocabPairsParent.childCount - 1; i > -1; i--)
            {
                Debug.Log("destroy");
                Destroy(vocabPairsParent.GetChild(i).gameObject);
            }
        }
        GetVocab();
        ReloadVocab();
    }

    /// <summary>
    /// Indexes translation by word position, so translation needs at least as many entries as
    /// vocabularies or the indexing throws.
    /// </summary>
    private void ReloadVocab()
    {
        var index = 0;
        if (NoData)
        {
            GetVocab();
        }

        // No data => no items are spawned
        if (NoData)
        {
            return;
        }
        else
        {

            foreach (var item in vocabularies)
            {

                var go = Instantiate(vocabPairPrefab, vocabPairsParent);
                go.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = item;
                go.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = translation[index];
                index++;
            }

        }
    }

    /// <summary>
    /// The count shows the number of words, but is overwritten with 0 when the translation string
    /// is null or empty. That case also leaves translation null, so NoData stops any rows from
    /// spawning.
    /// </summary>
    private void GetVocab()
    {
        string vocabString = StoryDetailPanel.GetVocabularyString();
        if (string.IsNullOrEmpty(vocabString))
        {
            vocabulariesCount.text = start + "0" + end;
        }
        else
        {
            vocabularies = vocabString.Split(seperator);
            vocabulariesCount.text = start + vocabularies.Length + end;
        }

        string vietString = StoryDetailPanel.GetVocabularyViString();
        if (string.IsNullOrEmpty(vietString))
        {
            vocabulariesCount.text = start + "0" + end;
            return;
        }
        translation = vietString.Split(seperator);

    }
}
