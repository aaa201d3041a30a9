/*
 * Drives a bottom navigation bar whose items switch between ON and OFF sprite and colour states.
 * The selected menu lives in the static DEFINE._currentMenu, which persists across scene loads.
 * Each click handler either sets that value and loads another scene, or stays in the current scene
 * and posts events that show the matching panel. On Start, InitData reads the stored value to
 * restore the highlight, and OnDisable re-applies it. The account item first opens a gate popup
 * and navigates only when the gate's callback reports true.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
	[Serializable]
	public class MenuBottom
	{
		public Image _img;

		public Sprite _spON;

		public Sprite _spOFF;

		public TextMeshProUGUI _txtName;

		public Color _colorON;

		public Color _colorOFF;

		public BottomMenu _typeMenu;

		/// <summary>
		/// A selected item shows _spON and _colorON; any other item shows the OFF pair.
		/// </summary>
		public void OnShowStatus(bool _isSelected)
		{
			_img.sprite = (_isSelected ? _spON : _spOFF);
			_txtName.color = (_isSelected ? _colorON : _colorOFF);
		}
	}

	public class MenuBottomController : MonoBehaviour
	{
		public List<MenuBottom> menuBottoms;

		public GameObject _parentGate;

		public Transform _canvasPopup;

		[SerializeField]
		private GameObject _objShop;

		[SerializeField]
		private GameObject _objCategory;

		[SerializeField]
		private RectTransform _rectContent;

		private void Start()
		{
			InitData();
		}

		private void OnDisable()
		{
			// NONE means no menu has been chosen yet, so nothing is re-applied.
			if (DEFINE._currentMenu != BottomMenu.NONE)
			{
				InitMenu(DEFINE._currentMenu);
			}
		}

		private void InitData()
		{
			if (Define.isPC())
			{
				// On PC the content moves to y = 140 and keeps its x.
				_rectContent.anchoredPosition = new Vector2(_rectContent.anchoredPosition.x, 140f);
			}
			if (DataManager.Instance.ixtaNixConfig.isReview)
			{
				_objShop.SetActive(value: false);
				_objCategory.SetActive(value: false);
			}
			TaskUtil.Delay(this, delegate
			{
				// NONE falls back to home. SHOP also runs OnClickShop so the shop panel opens,
				// while CATEGORY and ACCOUNT only restore the highlight.
				if (DEFINE._currentMenu == BottomMenu.NONE)
				{
					OnClickHome();
				}
				else
				{
					switch (DEFINE._currentMenu)
					{
					case BottomMenu.HOME:
						OnClickHome();
						break;
					case BottomMenu.SHOP:
						InitMenu(DEFINE._currentMenu);
						OnClickShop();
						break;
					case BottomMenu.CATEGORY:
					case BottomMenu.ACCOUNT:
						InitMenu(DEFINE._currentMenu);
						break;
					}
				}
			}, 0f);
		}

		public void OnClickHome()
		{
			// From the account or shop scene, home loads the home scene; from categories, the
			// category state is reset first. In any other scene, the home panel is shown in place
			// through events.
			if (DEFINE.getNameScene().Equals(DEFINE.SCENE_HOME_ACCOUNT) || DEFINE.getNameScene().Equals(DEFINE.SCENE_SHOP))
			{
				DEFINE._currentMenu = BottomMenu.HOME;
				DEFINE.LoadScene(DEFINE.SCENE_HOME);
			}
			else if (DEFINE.getNameScene().Equals(DEFINE.SCENE_CATEGORIES))
			{
				CategoriesData.ResetVariables();
				DEFINE._currentMenu = BottomMenu.HOME;
				DEFINE.LoadScene(DEFINE.SCENE_HOME);
			}
			else
			{
				InitMenu(BottomMenu.HOME);
				this.PostEvent(EventID.HOME_SHOW_HOME, true);
				this.PostEvent(EventID.HOME_BANNER_TOP_PAUSE, false);
				this.PostEvent(EventID.HOME_SHOW_TUTORIAL);
			}
		}

		public void OnClickShop()
		{
			if (DEFINE.getNameScene().Equals(DEFINE.SCENE_SHOP))
			{
				return;
			}
			// In the account scene, a VIP class or isOffMoney leads to the home scene instead of
			// the shop.
			if (DEFINE.getNameScene().Equals(DEFINE.SCENE_HOME_ACCOUNT))
			{
				if (Define.isVipClass() || DataManager.Instance.ixtaNixConfig.isOffMoney)
				{
					DEFINE.LoadScene(DEFINE.SCENE_HOME);
					return;
				}
				DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
				DEFINE._currentMenu = BottomMenu.SHOP;
				DEFINE.LoadScene(DEFINE.SCENE_SHOP);
				return;
			}
			this.PostEvent(EventID.HOME_CANCEL_ALL_CORORINE);
			// From any other scene, a user who is not VIP and has no isOffMoney goes to the shop
			// scene, so only VIP or isOffMoney users reach the lines below.
			if (!Define.isVipClass() && !DataManager.Instance.ixtaNixConfig.isOffMoney)
			{
				CategoriesData.ResetVariables();
				DEFINE._currentMenu = BottomMenu.SHOP;
				DEFINE.LoadScene(DEFINE.SCENE_SHOP);
				return;
			}
			// This case loads the home scene with SHOP stored; InitData there calls OnClickShop,
			// which reaches the in-scene shop path at the end.
			if (DEFINE.getNameScene().Equals(DEFINE.SCENE_CATEGORIES))
			{
				CategoriesData.ResetVariables();
				DEFINE._currentMenu = BottomMenu.SHOP;
				DEFINE.LoadScene(DEFINE.SCENE_HOME);
				return;
			}
			DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
			InitMenu(BottomMenu.SHOP);
			this.PostEvent(EventID.HOME_SHOW_SHOP, true);
			this.PostEvent(EventID.HOME_BANNER_TOP_PAUSE, true);
		}

		public void OnClickCategory()
		{
			if (DEFINE.getNameScene().Equals(DEFINE.SCENE_CATEGORIES))
			{
				return;
			}
			// This branch has no return, so after LoadScene is requested the reset, highlight and
			// events below still run in the current scene.
			if (DEFINE.getNameScene().Equals(DEFINE.SCENE_HOME_ACCOUNT) || DEFINE.getNameScene().Equals(DEFINE.SCENE_SHOP))
			{
				CategoriesData.ResetVariables();
				DEFINE._currentMenu = BottomMenu.CATEGORY;
				DEFINE.LoadScene(DEFINE.SCENE_CATEGORIES);
			}
			CategoriesData.ResetVariables();
			DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
			InitMenu(BottomMenu.CATEGORY);
			this.PostEvent(EventID.HOME_SHOW_CATEGORY, true);
			this.PostEvent(EventID.HOME_BANNER_TOP_PAUSE, true);
		}

		public void OnClickAccount()
		{
			if (DEFINE.getNameScene().Equals(DEFINE.SCENE_HOME_ACCOUNT))
			{
				return;
			}
			// Without a _parentGate prefab the click does nothing.
			if ((bool)_parentGate)
			{
				this.PostEvent(EventID.HOME_CANCEL_ALL_CORORINE);
				// The gate is created under _canvasPopup and reports through the callback
				// registered below.
				GameObject _parentGO = UnityEngine.Object.Instantiate(_parentGate, _canvasPopup);
				_parentGO.GetComponent<JalnenixParentGate>().RegisterCallbackResult(delegate(bool isDone)
				{
					if (isDone)
					{
						if (DEFINE.getNameScene().Equals(DEFINE.SCENE_CATEGORIES) || DEFINE.getNameScene().Equals(DEFINE.SCENE_SHOP))
						{
							CategoriesData.ResetVariables();
							DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
							DEFINE._currentMenu = BottomMenu.ACCOUNT;
							DEFINE.LoadScene(DEFINE.SCENE_HOME_ACCOUNT);
						}
						else
						{
							CategoriesData.ResetVariables();
							DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.NONE;
							// In other scenes the gate is shrunk to zero scale rather than
							// destroyed, and only _currentMenu is set before HOME_SHOW_ACCOUNT is
							// posted.
							_parentGO.transform.localScale = Vector3.zero;
							DEFINE._currentMenu = BottomMenu.ACCOUNT;
							this.PostEvent(EventID.HOME_SHOW_ACCOUNT, true);
						}
					}
					else
					{
						// A false result from the gate posts HOME_SHOW_TUTORIAL.
						this.PostEvent(EventID.HOME_SHOW_TUTORIAL);
					}
				});
			}
		}

		public void InitMenu(BottomMenu _menu)
		{
			// Stores the menu globally, then highlights each item whose _typeMenu equals it and
			// turns the rest off.
			DEFINE._currentMenu = _menu;
			for (int i = 0; i < menuBottoms.Count; i++)
			{
				menuBottoms[i].OnShowStatus(_menu.Equals(menuBottoms[i]._typeMenu));
			}
		}
	}
}
