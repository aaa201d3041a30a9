/*
 * A three-digit parent check. InitData draws three random digits into listDA, shows each one as a
 * localized word, and wires the keypad children by name. Each tap adds a digit to listANS, shows
 * the entered digits in the NUM slots and hides one progress dot. The third digit calls Oke
 * automatically, and the OK button can call it earlier. A full match reports true through the
 * callback from RegisterCallbackResult; any other result shrinks the panel, reports false, resets
 * the camera colour and destroys the gate.
 */
namespace IxtaNix
{
	using System;
	using System.Collections.Generic;
	using DG.Tweening;
	using UnityEngine;
	using UnityEngine.UI;

	public class JalnenixParentGate : MonoBehaviour
	{
		/// <summary>
		/// Set through RegisterCallbackResult; if none is set, the result is dropped.
		/// </summary>
		private System.Action<bool> _resultCallBack;

		/// <summary>
		/// Answer slots, filled in order from listANS; an empty slot holds two spaces.
		/// </summary>
		public List<Text> NUM = new List<Text>();
		public Text TextNum_1, TextNum_2, TextNum_3;

		[SerializeField] private GameObject _point1, _point2, _point3;

		/// <summary>
		/// The digits that must be entered, in order; listANS holds the digits tapped so far.
		/// </summary>
		private List<int> listDA = new List<int>();

		private List<int> listANS = new List<int>();

		public GameObject Input;

		public Button btnBack;

		public int indexChild;
		[SerializeField] private ColorCamera _colorCamera;
		/// <summary>
		/// Posts HOME_SHOW_TUTORIAL and destroys the gate at once, with no result sent to the
		/// callback.
		/// </summary>
		public void OnClickBack()
		{
			this.PostEvent(EventID.HOME_SHOW_TUTORIAL);
			Destroy(gameObject);
		}

		public void RegisterCallbackResult(System.Action<bool> callback)
		{
			_resultCallBack = callback;
		}

		private void OnEnable()
		{
			InitData();
		}

		private void InitData()
		{
			foreach (var VARIABLE in NUM)
			{
				VARIABLE.text = "  ";
			}

			listDA = new List<int>();
			listANS = new List<int>();
			// The int overload of Range excludes its upper bound, so each digit is 0 to 9 and
			// always has a word in ChangeNumToText.
			var valueNum1 = UnityEngine.Random.Range(0, 10);
			listDA.Add(valueNum1);
			TextNum_1.text = ChangeNumToText(valueNum1);
			var valueNum2 = UnityEngine.Random.Range(0, 10);
			listDA.Add(valueNum2);
			TextNum_2.text = ChangeNumToText(valueNum2);
			var valueNum3 = UnityEngine.Random.Range(0, 10);
			listDA.Add(valueNum3);
			TextNum_3.text = ChangeNumToText(valueNum3);

			// Keypad buttons are matched by child name. Runtime listeners are cleared first, so a
			// gate enabled more than once does not add the digit several times per tap.
			foreach (Transform child in Input.transform)
			{
				if (child.GetComponent<Button>()) child.GetComponent<Button>().onClick.RemoveAllListeners();
				if (child.name == "1") child.GetComponent<Button>().onClick.AddListener(() => { UserInput(1); });
				if (child.name == "2") child.GetComponent<Button>().onClick.AddListener(() => { UserInput(2); });
				if (child.name == "3") child.GetComponent<Button>().onClick.AddListener(() => { UserInput(3); });
				if (child.name == "4") child.GetComponent<Button>().onClick.AddListener(() => { UserInput(4); });
				if (child.name == "5") child.GetComponent<Button>().onClick.AddListener(() => { UserInput(5); });
				if (child.name == "6") child.GetComponent<Button>().onClick.AddListener(() => { UserInput(6); });
				if (child.name == "7") child.GetComponent<Button>().onClick.AddListener(() => { UserInput(7); });
				if (child.name == "8") child.GetComponent<Button>().onClick.AddListener(() => { UserInput(8); });
				if (child.name == "9") child.GetComponent<Button>().onClick.AddListener(() => { UserInput(9); });
				if (child.name == "0") child.GetComponent<Button>().onClick.AddListener(() => { UserInput(0); });
				if (child.name == "Delete") child.GetComponent<Button>().onClick.AddListener(() => { Delete(); });
				if (child.name == "OK") child.GetComponent<Button>().onClick.AddListener(() => { Oke(); });
			}

			btnBack.onClick.RemoveAllListeners();
			// The back button shrinks child 0 over 0.3 s and then destroys the gate; no result
			// reaches the callback on this path.
			btnBack.onClick.AddListener(() =>
			{
				transform.GetChild(0).DOScale(new Vector3(0, 0, 0), .3f).OnComplete(() => { Destroy(gameObject); });
			});
		}

		private void UserInput(int _num)
		{
			listANS.Add(_num);
			foreach (var VARIABLE in NUM)
			{
				VARIABLE.text = "  ";
			}

			for (int i = 0; i < listANS.Count; i++)
			{
				NUM[i].text = listANS[i].ToString();
			}

			// For example, if listDA is 4, 7, 1, tapping 4, 7 and 1 fills three slots and calls
			// Oke, which invokes the callback with true. The success branch does not destroy the
			// gate, and UpdatePoint still runs after Oke.
			if (listANS.Count == 3)
			{
				Oke();
			}

			UpdatePoint(listANS.Count);
		}

		/// <summary>
		/// Removing the last digit brings back the two-space placeholders; otherwise the slots are
		/// blanked and the remaining digits are written again.
		/// </summary>
		private void Delete()
		{
			if (listANS.Count == 0)
				return;

			listANS.RemoveAt(listANS.Count - 1);

			if (listANS.Count == 0)
			{
				foreach (var VARIABLE in NUM)
				{
					VARIABLE.text = "  ";
				}
			}
			else
			{
				foreach (var VARIABLE in NUM)
				{
					VARIABLE.text = "";
				}

				for (int i = 0; i < listANS.Count; i++)
				{
					NUM[i].text = listANS[i].ToString();
				}
			}

			UpdatePoint(listANS.Count);
		}

		/// <summary>
		/// The dots hide from left to right as digits are entered: one digit hides _point1, and
		/// three hide all of them. Zero digits shows all three again, and any other count leaves
		/// the dots as they are.
		/// </summary>
		private void UpdatePoint(int _length)
		{
			switch (_length)
			{
				case 1:
					_point1.SetActive(false);
					_point2.SetActive(true);
					_point3.SetActive(true);
					break;
				case 2:
					_point1.SetActive(false);
					_point2.SetActive(false);
					_point3.SetActive(true);
					break;
				case 3:
					_point1.SetActive(false);
					_point2.SetActive(false);
					_point3.SetActive(false);
					break;
				case 0:
					_point1.SetActive(true);
					_point2.SetActive(true);
					_point3.SetActive(true);
					break;
				default:
					break;
			}
		}

		private void Oke()
		{
			// Pressing OK with fewer than three digits fails the same way as a wrong code.
			if (listANS.Count == listDA.Count)
			{
				if (listANS[0] == listDA[0] && listANS[1] == listDA[1] && listANS[2] == listDA[2])
				{
					_resultCallBack?.Invoke(true);
				}
				else
				{
					// The false result is sent only after the InBack shrink finishes; then the
					// camera colour is reset and the gate destroyed.
					transform.GetChild(0).DOScale(new Vector3(0, 0, 0), .3f).SetEase(Ease.InBack)
						.OnComplete(() =>
						{
							_resultCallBack?.Invoke(false);
							_colorCamera.ResetColor();
							Destroy(gameObject);
						});
				}
			}
			else
			{
				transform.GetChild(0).DOScale(new Vector3(0, 0, 0), .3f).SetEase(Ease.InBack)
					.OnComplete(() =>
					{
						_resultCallBack?.Invoke(false);
						_colorCamera.ResetColor();
						Destroy(gameObject);
					});
			}
		}

		private string ChangeNumToText(int num)
		{
			// Returns the empty string for numbers outside 0 to 9.
			string _x = "";
			switch (num)
			{
				case 0:
					_x = Lean.Localization.LeanLocalization.GetTranslationText("number/zero");
					break;
				case 1:
					_x = Lean.Localization.LeanLocalization.GetTranslationText("number/one");
					break;
				case 2:
					_x = Lean.Localization.LeanLocalization.GetTranslationText("number/two");
					break;
				case 3:
					_x = Lean.Localization.LeanLocalization.GetTranslationText("number/three");
					break;
				case 4:
					_x = Lean.Localization.LeanLocalization.GetTranslationText("number/four");
					break;
				case 5:
					_x = Lean.Localization.LeanLocalization.GetTranslationText("number/five");
					break;
				case 6:
					_x = Lean.Localization.LeanLocalization.GetTranslationText("number/six");
					break;
				case 7:
					_x = Lean.Localization.LeanLocalization.GetTranslationText("number/seven");
					break;
				case 8:
					_x = Lean.Localization.LeanLocalization.GetTranslationText("number/eight");
					break;
				case 9:
					_x = Lean.Localization.LeanLocalization.GetTranslationText("number/nine");
					break;
				default:
					break;
			}

			return _x;
		}
	}
}
