/*
 * Shows the player's star total for the level's trial parts. InitPanel activates the panel, sets
 * the avatar by gender, rebuilds a per-part dictionary of best stars from the profile's points and
 * displays their sum. SendCurrentStarsNumber then compares a part's new star count with the stored
 * one and flies one "+1" object per extra star from startPosition to the counter, raising the
 * shown total as each arrives. InitPanel must run first, since starsCollection is null until then
 * and SendCurrentStarsNumber ignores calls while it is null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PointToStarPanel : MonoBehaviour
{
    [SerializeField] private Image genderImg;
    [SerializeField] private List<Sprite> genderList;
    [SerializeField] private TMP_Text starsNumber;
    [SerializeField] private List<GameObject> plusOneList;
    [SerializeField] private Transform startPosition;

    [Header("AUDIO")] 
    [SerializeField] private AudioClip tingClip;
    [SerializeField] private AudioSource audioSource;
    
    /// <summary>
    /// Part id as a string mapped to that part's best star count, 1 to 3.
    /// </summary>
    private Dictionary<string, int> starsCollection;
    /// <summary>
    /// The shown total; each finished "+1" animation adds one.
    /// </summary>
    private int currentStarsNumber;

    public void InitPanel()
    {
        gameObject.SetActive(true);
        
        ShowAvatar();
        CreateStarsCollection();
        GetPointAndCalculate();

        ShowStar(currentStarsNumber.ToString());
    }

    /// <summary>
    /// Must run before GetPointAndCalculate, which writes into this dictionary; clearing it keeps a
    /// repeat InitPanel from carrying old counts.
    /// </summary>
    private void CreateStarsCollection()
    {
        if (starsCollection == null)
        {
            starsCollection = new Dictionary<string, int>();
        }
        else
        {
            starsCollection.Clear();
        }
    }

    /// <summary>
    /// Any recorded score gives at least one star, even 0: 0 → 1, 30 → 1, 30.5 → 2, 79.9 → 2, 80 →
    /// 3.
    /// </summary>
    private int TranslateToStarNumbers(float scorePart = 0)
    {
        var star = 1;

        if (scorePart > 0)
        {
            if (scorePart <= 30)
            {
                star = 1;
            }
            else if (scorePart > 30 && scorePart < 80)
            {
                star = 2;
            }
            else
            {
                star = 3;
            }
        }

        return star;
    }

    private void ShowAvatar()
    {
        if (genderImg && genderList != null && genderList.Count > 0)
        {
            var gender = APIRequest.instance.profileUser?.gender_class_info?.gender ?? -1;   
            if (gender < 0 || gender >= genderList.Count)
            {
                return;   
            }

            if (genderList[gender])
            {
                genderImg.sprite = genderList[gender];
            }
        }
    }
    
    private void ShowStar(string stars = "__")
    {
        starsNumber.text = stars;
    }

    private void GetPointAndCalculate()
    {
        // The total stays 0 unless the profile, a level entry for the current level and trial part
        // data all exist.
        currentStarsNumber = 0;
        if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null)
        {
            var levelID = DataManager.Instance.getIdLevel();
            var key = levelID.ToString();
            
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(key))
            {
                if (TrialPartID.ExistsData())
                {
                    var partPoints = APIRequest.instance.profileUser.data.levelInfos[key].partPoints;

                    // Trial part ids are looked up in the profile's points by their string form;
                    // ids with no points are skipped and earn no stars.
                    var listKey = TrialPartID.trialPartIDs.Select(x => x.partID).ToList();
                    
                    float partScore = 0;
                    int partStarNumber = 0;
                    string partIndex;
                    
                    for (var index = 0; index < listKey.Count; index++)
                    {
                        partScore = 0;
                        partStarNumber = 0;
                        partIndex = listKey[index].ToString();
                        
                        if (partPoints.ContainsKey(partIndex))
                        {
                            partScore = partPoints[partIndex];
                            partStarNumber = TranslateToStarNumbers(partScore);
                            // A repeated id keeps its higher count, e.g. 2 then 3 stores 3.
                            if (starsCollection.ContainsKey(partIndex))
                            {
                                if (starsCollection[partIndex] < partStarNumber)
                                {
                                    starsCollection[partIndex] = partStarNumber;
                                }
                            }
                            else
                            {
                                starsCollection.Add(partIndex, partStarNumber);
                            }
                        }
                    }

                    // If nothing is found, currentStarsNumber stays at 0.
                    if (starsCollection.Count > 0)
                    {
                        // e.g. points 90, 50 and 10 give 3 + 2 + 1 = 6 stars.
                        currentStarsNumber = starsCollection.Values.Sum();
                    }
                }
            }
        }
    }
    
    public void SendCurrentStarsNumber(int currentPartID = -1, int addNumber = 1)
    {
        // Ids of 0 or below and star counts outside 1–3 are ignored.
        if (currentPartID > 0 && addNumber >= 1 && addNumber <= 3)
        {
            CheckConditionToShowAnim(currentPartID, addNumber);
        }
    }

    private void CheckConditionToShowAnim(int currentPartID, int currentStarNumber)
    {
        if (starsCollection != null)
        {
            var currentPartIndex = currentPartID.ToString();
            
            if (starsCollection.ContainsKey(currentPartIndex))
            {
                // Only the gain is animated, e.g. stored 1 and new 3 give two "+1" objects; equal
                // or fewer stars give none, and a part not in the dictionary animates every new
                // star.
                if (starsCollection[currentPartIndex] < currentStarNumber)
                {
                    SetupAnimation(currentStarNumber - starsCollection[currentPartIndex]);
                }        
            }
            else
            {
                SetupAnimation(currentStarNumber);
            }
        }
    }
    
    private void SetupAnimation(int starsNumber)
    {
        // Nothing plays unless there are at least as many "+1" objects as stars to add; the clip
        // plays once for the whole batch.
        if (plusOneList != null && starsNumber >= 1 && plusOneList.Count >= starsNumber)
        {
            for (var index = 0; index < starsNumber; index++)
            {
                if (plusOneList[index])
                {
                    StartCoroutine(StartAnimation(plusOneList[index], index));
                }
            }
            
            PlayClip(tingClip);
        }
    }

    private IEnumerator StartAnimation(GameObject animationObject, int index = 0)
    {
        // Staggered starts: indexes 0, 1 and 2 begin at 0, 0.1 and 0.2 s.
        yield return new WaitForSeconds(index * 0.1f);
        AnimatePlusPoint(animationObject);
    }

    private void AnimatePlusPoint(GameObject animationObject)
    {
        // Resetting to startPosition lets the same object be reused; move and fade both take 1 s
        // and run together.
        animationObject.transform.position = startPosition.position;
        animationObject.SetActive(true);
        // Here starsNumber is the counter text field, the target of the flight.
        animationObject.transform.DOMove(starsNumber.transform.position, 1f);
        animationObject.GetComponent<Image>().DOFade(0, 1f).OnComplete(() =>
        {
            animationObject.SetActive(false);
            currentStarsNumber++;
            ShowStar(currentStarsNumber.ToString());
        });        
    }
    
    private void PlayClip(AudioClip audioClip)
    {
        if (audioSource != null && audioClip != null)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }
}
