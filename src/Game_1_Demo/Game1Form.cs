/*
 * Holds the scene references for the game's form and wires up to four optional button actions.
 * Initialize hides every button, then shows button i only when an action is given for it and
 * stores that action. The OnClickButton methods run the stored action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Game_1_Demo
{
    public class Game1Form : MonoBehaviour
    {
        public GameObject bg;

        public GameObject videoRoot;

        public GameObject selectionRoot;

        public GameObject characterRoot;

        public GameObject itemRoot;

        public GameObject maxIndexRoot;

        public GameObject prefabSelection;

        public TMP_Text questsCount;

        public FillBar_1 fillbar;

        public TracingGame.GameHelper helper;

        public List<Image> image;

        public List<Button> btn;

        /// <summary>
        /// btn needs an entry for each index from 0 to 3 whose action is passed. Passing null hides
        /// that button but keeps any action stored by an earlier call.
        /// </summary>
        public void Initialize(Action ClickButton_0 = null, Action ClickButton_1 = null, Action ClickButton_2 = null, Action ClickButton_3 = null)
        {
            for(int i = 0; i < btn.Count; i++)
            {
                btn[i].gameObject.SetActive(false);
                // The Button components are enabled here, so a shown button accepts clicks.
                btn[i].enabled = true;
            }

            if(ClickButton_0 != null)
            {
                btn[0].gameObject.SetActive(true);
                this.ClickButton_0 = ClickButton_0;
            }
            if (ClickButton_1 != null)
            {
                btn[1].gameObject.SetActive(true);
                this.ClickButton_1 = ClickButton_1;
            }
            if (ClickButton_2 != null)
            {
                btn[2].gameObject.SetActive(true);
                this.ClickButton_2 = ClickButton_2;
            }
            if (ClickButton_3 != null)
            {
                btn[3].gameObject.SetActive(true);
                this.ClickButton_3 = ClickButton_3;
            }
        }

        /// <summary>
        /// Actions stored by Initialize, one per button index.
        /// </summary>
        private Action ClickButton_0, ClickButton_1, ClickButton_2, ClickButton_3;

        /// <summary>
        /// The null check makes a click do nothing when no action was ever stored for this button.
        /// </summary>
        public void OnClickButton_0()
        {
            this.ClickButton_0?.Invoke();
        }
        public void OnClickButton_1()
        {
            this.ClickButton_1?.Invoke();
        }

        public void OnClickButton_2()
        {
            this.ClickButton_2?.Invoke();
        }

        public void OnClickButton_3()
        {
            this.ClickButton_3?.Invoke();
        }
    }


}
