using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork
{
    /// <summary>Shared lookups of the scene's "MiniGame" object: the coroutine runner and its "SoundPlayer".</summary>
    internal static class MiniGameScene
    {
        public static MonoBehaviour Runner()
        {
            return GameObject.Find("MiniGame").GetComponent<EduMiniGame>();
        }

        public static AudioSource SoundPlayer()
        {
            return GameObject.Find("MiniGame").transform.Find("SoundPlayer").GetComponent<AudioSource>();
        }
    }

    /// <summary>Shows or hides the object, then finishes.</summary>
    [Serializable]
    public class VisibleAttribute
    {
        public bool mIsVisible = true;

        public void DoVisibleAction(GameObject obj, Action cb)
        {
            obj.SetActive(mIsVisible);
            cb?.Invoke();
        }
    }

    /// <summary>Plays one of the game's effects (the children of "MiniGame/VFX_List") at the object.</summary>
    [Serializable]
    public class AnimVFXPlayAttribute
    {
        public eParticleID mParticleID;

        public void DoAction(GameObject obj)
        {
            Transform list = GameObject.Find("MiniGame").transform.Find("VFX_List");
            if (list == null || (int)mParticleID >= list.childCount) return;
            GameObject vfx = list.GetChild((int)mParticleID).gameObject;
            vfx.transform.position = obj.transform.position;
            vfx.SetActive(true);
            ParticleSystem particle = vfx.GetComponent<ParticleSystem>();
            if (particle != null) particle.Play();
        }
    }

    /// <summary>Puts a new picture on the object's Image.</summary>
    [Serializable]
    public class SpriteChangeAttribute
    {
        public Sprite mSprite;

        public void DoAction(GameObject obj)
        {
            Image image = obj.GetComponent<Image>();
            if (image != null) image.sprite = mSprite;
        }
    }

    /// <summary>Writes a text on the object's label.</summary>
    [Serializable]
    public class TextChangeAttribute
    {
        public string mText;

        public void DoAction(GameObject obj)
        {
            TMP_Text tmp = obj.GetComponentInChildren<TMP_Text>(true);
            if (tmp != null) { tmp.text = mText; return; }
            Text text = obj.GetComponentInChildren<Text>(true);
            if (text != null) text.text = mText;
        }
    }

    /// <summary>Plays a clip on the game's sound player without waiting for it.</summary>
    [Serializable]
    public class SoundAttribute
    {
        public AudioClip mClip;

        public void DoAction()
        {
            if (mClip != null) MiniGameScene.SoundPlayer().PlayOneShot(mClip);
        }
    }

    /// <summary>Plays a clip on the game's sound player and finishes when it has played.</summary>
    [Serializable]
    public class SFXAttribute
    {
        public AudioClip mClip;

        public void DoAction(Action cb)
        {
            if (mClip == null) { cb?.Invoke(); return; }
            MiniGameScene.SoundPlayer().PlayOneShot(mClip);
            MiniGameScene.Runner().StartCoroutine(Wait(mClip.length, cb));
        }

        internal static IEnumerator Wait(float seconds, Action cb)
        {
            yield return new WaitForSeconds(seconds);
            cb?.Invoke();
        }
    }

    /// <summary>Waits, then finishes.</summary>
    [Serializable]
    public class DelayActionAttribute
    {
        public float mDelayTime;

        public void DoAction(Action cb)
        {
            MiniGameScene.Runner().StartCoroutine(SFXAttribute.Wait(mDelayTime, cb));
        }
    }

    /// <summary>Makes a copy of a prefab under the parent.</summary>
    [Serializable]
    public class SpawnObjAttribute
    {
        public GameObject mPrefab;
        public Transform mParent;

        public void DoAction()
        {
            if (mPrefab != null) UnityEngine.Object.Instantiate(mPrefab, mParent);
        }
    }

    /// <summary>Stops (or gives back) taps on the listed pictures, e.g. the other choices once one is chosen.</summary>
    [Serializable]
    public class DisableInteractionAttribute
    {
        public List<Graphic> mListTarget = new List<Graphic>();
        public bool mIsDisable = true;

        public void DoAction()
        {
            foreach (Graphic g in mListTarget)
            {
                if (g != null) g.raycastTarget = !mIsDisable;
            }
        }
    }

    /// <summary>
    /// The touched object follows the finger; let go near the target, it lands there and the step
    /// finishes, else it goes back to where it was.
    /// </summary>
    [Serializable]
    public class UserDragAttribute
    {
        public Transform mTarget;
        public float mDropDistance = 100f;

        private GameObject mObj;
        private Vector3 mStartPos;
        private bool mIsDragging;
        private Action mFinish;

        public void OnStart(GameObject obj)
        {
            mObj = obj;
            mStartPos = obj.transform.position;
        }

        public void OnUserChoosed(GameObject obj, Action cb)
        {
            if (mObj != obj) OnStart(obj);
            mFinish = cb;
            mIsDragging = true;
        }

        public void OnUpdate()
        {
            if (!mIsDragging) return;
            if (Input.GetMouseButton(0))
            {
                mObj.transform.position = Input.mousePosition;
                return;
            }
            Drop(Input.mousePosition);
        }

        /// <summary>Lets go of the object at pos.</summary>
        public void Drop(Vector3 pos)
        {
            mIsDragging = false;
            if (mTarget != null && Vector3.Distance(pos, mTarget.position) <= mDropDistance)
            {
                mObj.transform.position = mTarget.position;
                mFinish?.Invoke();
            }
            else
            {
                mObj.transform.position = mStartPos;
            }
        }
    }

    /// <summary>The drag of the newer games, with the same rule.</summary>
    [Serializable]
    public class DragAttribute : UserDragAttribute
    {
    }

    /// <summary>
    /// A line is drawn from the pressed object to the finger; released on the target, the line
    /// stays joined and the step finishes, else it is taken away.
    /// </summary>
    [Serializable]
    public class DrawLineAttribute
    {
        public RectTransform mLine;
        public Transform mTarget;
        public float mDropDistance = 100f;

        private GameObject mObj;
        private bool mIsDrawing;
        private Action mFinish;

        public void Init(GameObject obj)
        {
            mObj = obj;
            if (mLine != null) mLine.gameObject.SetActive(false);
        }

        public void OnPressed(GameObject obj, Action cb)
        {
            mObj = obj;
            mFinish = cb;
            mIsDrawing = true;
            if (mLine != null) mLine.gameObject.SetActive(true);
        }

        public void OnUpdate()
        {
            if (!mIsDrawing) return;
            if (Input.GetMouseButton(0))
            {
                DrawTo(Input.mousePosition);
                return;
            }
            Release(Input.mousePosition);
        }

        /// <summary>Lets go of the line at pos.</summary>
        public void Release(Vector3 pos)
        {
            mIsDrawing = false;
            if (mTarget != null && Vector3.Distance(pos, mTarget.position) <= mDropDistance)
            {
                DrawTo(mTarget.position);
                mFinish?.Invoke();
            }
            else if (mLine != null)
            {
                mLine.gameObject.SetActive(false);
            }
        }

        private void DrawTo(Vector3 end)
        {
            if (mLine == null) return;
            Vector3 start = mObj.transform.position;
            Vector3 dir = end - start;
            mLine.position = (start + end) / 2f;
            mLine.sizeDelta = new Vector2(dir.magnitude, mLine.sizeDelta.y);
            mLine.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
        }

        public void OnDisable()
        {
            mIsDrawing = false;
            if (mLine != null) mLine.gameObject.SetActive(false);
        }
    }
}
