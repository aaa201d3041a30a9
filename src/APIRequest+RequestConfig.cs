/*
 * Fetches the remote configuration and spreads its key/value entries into app settings. It sends a
 * bodyless POST whose parameters are all headers: device, platform, app version and, when stored,
 * user and profile ids. Matching entries are copied into DataManager.Instance,
 * ThemeController.Instance and static fields of FlashSale, NonVipInstall and JalnenixMHBLClass.
 * RequestConfig returns false on a transport or HTTP error before any setting is touched, and true
 * once the whole list has been processed. Keys absent from the response leave their fields as they
 * were. Depending on the key, an empty value either resets the field to a hard-coded default or is
 * ignored, and an unparseable value is either logged and skipped or replaced by a default.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;
using System.Net.NetworkInformation;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using IxtaNix;

public partial class APIRequest : MonoBehaviour
{
	/// <summary>
	/// Awaits one request and applies the response before returning, so callers that read any of
	/// the fields set below should await this first. The returned bool reports only whether the
	/// request succeeded; per-key parse failures are logged and still lead to true.
	/// </summary>
	public async UniTask<bool> RequestConfig()
	{
		// The request carries no body, since every parameter travels as a header. The using block
		// disposes the request and its handlers on every return path, including the early false
		// returns.
		using (UnityWebRequest webRequest = new UnityWebRequest(LocalPathUtils.API_GET_CONFIG, "POST"))
		{
			webRequest.SetRequestHeader("deviceid", deviceID);
			webRequest.SetRequestHeader("product", "ixtanix");
			// Gender is read from PlayerPrefs and sent as "0" when nothing has been stored under
			// that key.
			webRequest.SetRequestHeader("gender", PlayerPrefs.GetString("Gender", "0"));
			webRequest.SetRequestHeader("subtitle", GetSubTitleValue());

			webRequest.SetRequestHeader("platformAction", platform);
			webRequest.SetRequestHeader("version", Application.version);
			webRequest.SetRequestHeader("devicetype", deviceOS);

			// User and profile ids default to -1 when absent, and only positive ids are sent, so a
			// device with no stored ids sends neither header. The ids are turned into decimal
			// strings by concatenation, e.g. 42 becomes "42".
			int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
			if (userId > 0)
			{
				webRequest.SetRequestHeader("userid", "" + userId);
			}

			int profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
			if (profileId > 0)
			{
				webRequest.SetRequestHeader("profileid", "" + profileId);
			}
			// A buffer download handler is what makes downloadHandler.text readable after the
			// request finishes.
			webRequest.downloadHandler = new DownloadHandlerBuffer();

			// Timeout is in seconds: a server slower than 5 s ends the request as an error, which
			// reaches the catch below and returns false.
			webRequest.timeout = 5;

			try
			{
				// Awaiting UniTask's wrapper over SendWebRequest throws UnityWebRequestException
				// when the request ends in a network or HTTP error, so failures normally land in
				// the catch. The flag check after it covers a completion that did not throw.
				await webRequest.SendWebRequest();
			}
			catch (UnityWebRequestException ex)
			{
				// Logs the exception and returns false, leaving dataConfig and every setting with
				// their previous values.
				UnityEngine.Debug.Log(ex);
				return false;
			}

			// isNetworkError and isHttpError are the older Unity result flags. Either one logs the
			// error text with the endpoint appended and returns false before dataConfig is
			// replaced.
			if (webRequest.isNetworkError || webRequest.isHttpError)
			{
				UnityEngine.Debug.Log(webRequest.error + LocalPathUtils.API_GET_CONFIG);
				return false;
			}
			else
			{
				// The fresh instance is overwritten on the next line by the deserialized result.
				// If the body deserializes to null, or data is null, reading data.configs in the
				// loop throws, and that exception reaches the awaiting caller instead of becoming
				// false.
				this.dataConfig = new DataConfig();
				string jsonResult = webRequest.downloadHandler.text;
				this.dataConfig = JsonConvert.DeserializeObject<DataConfig>(jsonResult);

				// Each entry is tested against every key below with ordinal, case-sensitive
				// Equals, and nothing stops the tests after a match. Fields are assigned in list
				// order, so a later duplicate key, or a later key writing the same field,
				// overwrites an earlier value.
				foreach (var cf in this.dataConfig.data.configs)
				{
					// Xử lý CATEGORY_GAME_LOGIN
					if (cf.key.Equals("CATEGORY_GAME_LOGIN") &&
						!string.IsNullOrEmpty(cf.value))
					{
						// Clamps the value into 1..10: "15" becomes 10, "0" or "-3" becomes 1, "7"
						// stays 7. A non-numeric string, or one too large for int, throws inside
						// int.Parse, is logged, and leaves categoryGameLogin unchanged.
						try
						{
							int requestValue = int.Parse(cf.value);
							if (requestValue > 10)
							{
								DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin = 10;
							}
							else if (requestValue <= 0)
							{
								DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin = 1;
							}
							else
							{
								DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin = int.Parse(cf.value);
							}
						}
						catch (System.Exception ex)
						{
							UnityEngine.Debug.LogError("Paser value failed: " + ex);
						}
					}

					if (cf.key.Equals("CATEGORY_GAME_COMPLETE_LESSON") &&
						!string.IsNullOrEmpty(cf.value))
					{
						// Same 1..10 clamp for categoryGameCompleteLesson, e.g. "12" stores 10 and
						// "4" stores 4; parse failures keep the old value.
						try
						{
							int requestValue = int.Parse(cf.value);
							if (requestValue > 10)
							{
								DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson = 10;
							}
							else if (requestValue <= 0)
							{
								DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson = 1;
							}
							else
							{
								DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson = int.Parse(cf.value);
							}
						}
						catch (System.Exception ex)
						{
							UnityEngine.Debug.LogError("Paser value failed: " + ex);
						}
					}

					if (cf.key.Equals("CATEGORY_GAME_MATH_LIMIT_CONTENT_CLASS") &&
						!string.IsNullOrEmpty(cf.value))
					{
						// Same clamp applied to mathGameLimitContent; a parse failure leaves the
						// previous limit.
						try
						{
							int requestValue = int.Parse(cf.value);
							if (requestValue > 10)
							{
								DataManager.Instance.jalnenixMathConfig.mathGameLimitContent = 10;
							}
							else if (requestValue <= 0)
							{
								DataManager.Instance.jalnenixMathConfig.mathGameLimitContent = 1;
							}
							else
							{
								DataManager.Instance.jalnenixMathConfig.mathGameLimitContent = int.Parse(cf.value);
							}
						}
						catch (System.Exception ex)
						{
							UnityEngine.Debug.LogError("Paser value failed: " + ex);
						}
					}

					if (cf.key.Equals("CONFIG_LIST_PART_CLASSIFY_MATH_CLASS") &&
					    !string.IsNullOrEmpty(cf.value))
					{
						// Splits on commas and skips empty segments, so "3,,5," adds 3 and 5.
						// int.Parse accepts surrounding spaces, so "3, 5" works too. Values are
						// appended to whatever listPartClassifyMath already holds. If one segment
						// is not an integer, the segments before it stay added and the rest are
						// dropped when the exception is caught.
						try
						{
							var list = cf.value.Split(',');
							for (int i = 0; i < list.Length; i++)
							{
								if (!string.IsNullOrEmpty(list[i]))
								{
									DataManager.Instance.jalnenixConfigL1.listPartClassifyMath.Add(int.Parse(list[i]));
								}
							}
						}
						catch (System.Exception ex)
						{
							UnityEngine.Debug.LogError("Paser value failed: " + ex);
						}
					}

					if (cf.key.Equals("CONFIG_LIST_PART_CLASSIFY_ENGLISH") &&
					    !string.IsNullOrEmpty(cf.value))
					{
						// Same comma parsing as the math list, appended to
						// listPartClassifyEnglish; "1, 2" yields 1 and 2.
						try
						{
							var list = cf.value.Split(',');
							for (int i = 0; i < list.Length; i++)
							{
								if (!string.IsNullOrEmpty(list[i]))
								{
									DataManager.Instance.jalnenixConfigL1.listPartClassifyEnglish.Add(int.Parse(list[i]));
								}
							}
						}
						catch (System.Exception ex)
						{
							UnityEngine.Debug.LogError("Paser value failed: " + ex);
						}
					}

					if (cf.key.Equals("LIST_KEY_ERROR_VIDEO") &&
					    !string.IsNullOrEmpty(cf.value))
					{
						// Segments are trimmed after the empty check, so "a, b" stores "a" and
						// "b". A segment made only of spaces passes the check and is stored as an
						// empty string. Entries are appended without clearing the list first.
						try
						{
							var list = cf.value.Split(',');
							for (int i = 0; i < list.Length; i++)
							{
								if (!string.IsNullOrEmpty(list[i]))
								{
									DataManager.Instance.jalnenixConfigAPI.listErrorKeyVideo.Add(list[i].Trim());
								}
							}
						}
						catch (System.Exception ex)
						{
							UnityEngine.Debug.LogError("Paser value failed: " + ex);
						}
					}

					if (cf.key.Equals("TRIAL_LESSON_NEW_VIEW_2") &&
						!string.IsNullOrEmpty(cf.value))
					{
						// Only the exact value "1" changes the flag, and only to true; any other
						// value leaves isShowTrialLessonNewView as it was.
						if ("1".Equals(cf.value))
						{
							DataManager.Instance.jalnenixKeyBool.isShowTrialLessonNewView = true;
						}
					}

					// For this and the next per-week limits, an empty value sets a default: 2 here
					// and for levels 1 to 5, 1 for levels 6 and 7. A non-numeric value is logged
					// and leaves the field unchanged. No range check is applied, so zero or
					// negative counts are stored as given.
					if (cf.key.Equals("MATH_LESSON_PER_WEEK_UN_VIP_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMath = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMath = 2;
						}
					}

					if (cf.key.Equals("MATH_LESSON_PER_WEEK_VIP_LV1_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv1 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv1 = 2;
						}
					}

					if (cf.key.Equals("MATH_LESSON_PER_WEEK_VIP_LV2_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv2 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv2 = 2;
						}
					}

					if (cf.key.Equals("MATH_LESSON_PER_WEEK_VIP_LV3_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv3 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv3 = 2;
						}
					}

					if (cf.key.Equals("MATH_LESSON_PER_WEEK_VIP_LV4_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv4 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv4 = 2;
						}
					}

					if (cf.key.Equals("MATH_LESSON_PER_WEEK_VIP_LV5_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv5 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv5 = 2;
						}
					}

					if (cf.key.Equals("MATH_LESSON_PER_WEEK_VIP_LV6_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv6 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv6 = 1;
						}
					}

					if (cf.key.Equals("MATH_LESSON_PER_WEEK_VIP_LV7_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv7 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMathVipLv7 = 1;
						}
					}

					// MATH_LEVEL_ACTIVE and MATH_LEVEL_ACTIVE_VER2_CLASS both write
					// maxLevelActiveMath, so whichever of the two the server lists later decides
					// the final value.
					if (cf.key.Equals("MATH_LEVEL_ACTIVE"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLevelActiveMath = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLevelActiveMath = 1;
						}
					}

					if (cf.key.Equals("MATH_LEVEL_ACTIVE_VER2_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLevelActiveMath = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLevelActiveMath = 1;
						}
					}

					// An empty value sets the uploaded-level cap to 5; a parse failure keeps the
					// earlier value.
					if (cf.key.Equals("MATH_LEVEL_UPLOADED_VER2_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLevelUploadedMath = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLevelUploadedMath = 5;
						}
					}

					// On an empty value, the lesson content limits default to 40 for this key, 25
					// for levels 2 to 5, and 1 for levels 6 and 7. Parse failures are logged and
					// leave the previous limit.
					if (cf.key.Equals("API_LESSON_LIMIT_MATH_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMath = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMath = 40;
						}
					}

					if (cf.key.Equals("API_LESSON_LIMIT_MATH_LV2_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv2 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv2 = 25;
						}
					}

					if (cf.key.Equals("API_LESSON_LIMIT_MATH_LV3_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv3 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv3 = 25;
						}
					}

					if (cf.key.Equals("API_LESSON_LIMIT_MATH_LV4_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv4 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv4 = 25;
						}
					}

					if (cf.key.Equals("API_LESSON_LIMIT_MATH_LV5_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv5 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv5 = 25;
						}
					}

					if (cf.key.Equals("API_LESSON_LIMIT_MATH_LV6_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv6 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv6 = 1;
						}
					}

					if (cf.key.Equals("API_LESSON_LIMIT_MATH_LV7_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv7 = int.Parse(cf.value);
							}
							catch (System.Exception ex)
							{
								UnityEngine.Debug.LogError("Paser value failed: " + ex);
							}
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMathLv7 = 1;
						}
					}

					if (cf.key.Equals("IS_ON_PARENTGATE_MATH_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							// The comparison is case-insensitive through ToUpper, so "on" and "On"
							// set ON; any other non-empty text sets OFF.
							DataManager.Instance.jalnenixMathConfig.isOnParentGateMath = cf.value.ToUpper().Equals("ON") ? MATH_JALNENIX.IS_ON_PARENTGATE_MATH.ON : MATH_JALNENIX.IS_ON_PARENTGATE_MATH.OFF;
						}
						else
						{
							DataManager.Instance.jalnenixMathConfig.isOnParentGateMath = MATH_JALNENIX.IS_ON_PARENTGATE_MATH.OFF;
						}
					}

					if (cf.key.Equals("DAYS_AFTER_ACTIVE_ENGLISH_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							// A parse failure here falls back to 14 instead of keeping the old
							// value, so dayAfterVipEnglish is set to a number whenever this key is
							// seen.
							try
							{
								DataManager.Instance.jalnenixConfigAPI.dayAfterVipEnglish = int.Parse(cf.value);
							}
							catch (System.Exception)
							{
								DataManager.Instance.jalnenixConfigAPI.dayAfterVipEnglish = 14;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.dayAfterVipEnglish = 14;
						}
					}

					if (cf.key.Equals("TIME_AUTO_NEXT_TRIAL_PART") &&
						!string.IsNullOrEmpty(cf.value))
					{
						// Only a positive integer is taken: "0", "-5" or "abc" leave
						// timeAutoNextTrialPart unchanged.
						var requestTimeAuto = -1;
						var isSuccess = int.TryParse(cf.value, out requestTimeAuto);
						if (isSuccess && requestTimeAuto > 0)
						{
							DataManager.Instance.jalnenixKeyInt.timeAutoNextTrialPart = requestTimeAuto;
						}
					}

					if (cf.key.Equals("IS_SUGGEST_MATH_FROM_ENGLISH_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							// bool.TryParse accepts "true" or "false" in any letter case, ignoring
							// surrounding whitespace. Anything else, including "ON" or "1", sets
							// the flag to false, and so does an empty value.
							bool on = false;
							if (bool.TryParse(cf.value, out on))
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingSuggestMathFromEnglish = on;
							}
							else
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingSuggestMathFromEnglish = false;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSuggestMathFromEnglish = false;
						}
					}

					if (cf.key.Equals("IS_SHOW_SPECIAL_PACKAGE"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							bool on = false;
							if (bool.TryParse(cf.value, out on))
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackage = false;
							}
							else
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackage = false;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackage = false;
						}
					}

					if (cf.key.Equals("IS_SHOW_SPECIAL_PACKAGE_MATH"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							bool on = false;
							if (bool.TryParse(cf.value, out on))
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackageMath = on;
							}
							else
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackageMath = false;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackageMath = false;
						}
					}

					if (cf.key.Equals("IS_SHOW_SPECIAL_PACKAGE_CATEGORY"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							bool on = false;
							if (bool.TryParse(cf.value, out on))
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackageCategory = on;
							}
							else
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackageCategory = false;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSpecialPackageCategory = false;
						}
					}

					if (cf.key.Equals("MICRO_PERMISSION_PART") &&
						!string.IsNullOrEmpty(cf.value))
					{
						// The list is cleared before refilling, so this key replaces earlier
						// entries. Segments are stored untrimmed and empty ones are kept: "a,,b "
						// yields "a", "" and "b ".
						try
						{
							var listSplit = cf.value.Split(',');
							DataManager.Instance.jalnenixConfigL1.skipMicroPermissionParts.Clear();
							for (int i = 0; i < listSplit.Length; i++)
							{
								DataManager.Instance.jalnenixConfigL1.skipMicroPermissionParts.Add(listSplit[i]);
							}
						}
						catch (System.Exception ex)
						{
							UnityEngine.Debug.LogError("Paser value failed: " + ex);
						}
					}

					// Same bool.TryParse rule as above: "True" turns the flag on, while "ON" turns
					// it off.
					if (cf.key.Equals("IS_OFFLINE_ALERT_PHONE_B2B"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							bool on = false;
							if (bool.TryParse(cf.value, out on))
							{
								DataManager.Instance.jalnenixConfigAPI.isOffHasPhoneB2B = on;
							}
							else
							{
								DataManager.Instance.jalnenixConfigAPI.isOffHasPhoneB2B = false;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isOffHasPhoneB2B = false;
						}
					}

					if (cf.key.Equals("IS_USING_ADJUST_POPUP_MKT"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							bool on = false;
							if (bool.TryParse(cf.value, out on))
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingAdjustPopupMKT = on;
							}
							else
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingAdjustPopupMKT = false;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingAdjustPopupMKT = false;
						}
					}

					if (cf.key.Equals("THEME_EVENT"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							// An empty value keeps the previously set theme name. Even then, the
							// theme flag is set to true and GetThemeEvent is called whenever this
							// key is present.
							ThemeController.Instance.mCurrentThemeName = cf.value;
						}
						
						ThemeController.Instance.mIsUsingTheme = true;
						ThemeController.Instance.GetThemeEvent();
					}

					if (cf.key.Equals("IS_ON_FLASH_SALE"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							bool on = false;
							if (bool.TryParse(cf.value, out on))
							{
								// FlashSale.isFlashSaleON is a static field, so the parsed value
								// is shared by every user of FlashSale rather than kept on
								// DataManager.
								FlashSale.isFlashSaleON = on;
							}
							else
							{
								FlashSale.isFlashSaleON = false;
							}
						}
						else
						{
							FlashSale.isFlashSaleON = false;
						}
					}

					if (cf.key.Equals("DAYS_FLASH_SALE") &&
						!string.IsNullOrEmpty(cf.value))
					{
						// A non-numeric value leaves dayFlashSale unchanged, while a parsed zero
						// or negative number is replaced by 14. For example, "0" stores 14 and "3"
						// stores 3.
						var resultDays = -1;
						var isSuccess = int.TryParse(cf.value, out resultDays);
						if (isSuccess)
						{
							if (resultDays > 0)
							{
								FlashSale.dayFlashSale = resultDays;
							}
							else
							{
								FlashSale.dayFlashSale = 14;
							}
						}
					}

					if (cf.key.Equals("DAYS_FLASH_SALE_ALIVE") &&
						!string.IsNullOrEmpty(cf.value))
					{
						// Same rule for dayFlashSaleAlive: non-numeric text keeps the old value,
						// and a parsed number below 1 becomes 14.
						var resultDays = -1;
						var isSuccess = int.TryParse(cf.value, out resultDays);
						if (isSuccess)
						{
							if (resultDays > 0)
							{
								FlashSale.dayFlashSaleAlive = resultDays;
							}
							else
							{
								FlashSale.dayFlashSaleAlive = 14;
							}
						}
					}

					if (cf.key.Equals("DAYS_FLASH_SALE_OFF_POPUP") && !string.IsNullOrEmpty(cf.value))
					{
						// Same rule for dayOffPopupFlashSale, but with 7 as the replacement for
						// zero or negative numbers.
						var resultDays = -1;
						var isSuccess = int.TryParse(cf.value, out resultDays);
						if (isSuccess)
						{
							if (resultDays > 0)
							{
								FlashSale.dayOffPopupFlashSale = resultDays;
							}
							else
							{
								FlashSale.dayOffPopupFlashSale = 7;
							}
						}
					}

					if (cf.key.Equals("SHOW_RATING_APP"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							// A non-empty value sets the flag to true only for exactly "1" and
							// false otherwise; an empty value leaves isShowRatingApp untouched.
							if ("1".Equals(cf.value))
							{
								DataManager.Instance.jalnenixKeyBool.isShowRatingApp = true;
							}
							else
							{
								DataManager.Instance.jalnenixKeyBool.isShowRatingApp = false;
							}
						}
					}

					if (cf.key.Equals("DAY_OFF_MHBL_MATH_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							// A parsed zero or negative number leaves dayOffMHBLMath unchanged,
							// whereas non-numeric or empty text sets 30. For example, "-1" keeps
							// the old value and "x" stores 30.
							var resultDays = -1;
							var isSuccess = int.TryParse(cf.value, out resultDays);
							if (isSuccess)
							{
								if (resultDays > 0)
								{
									DataManager.Instance.jalnenixConfigAPI.dayOffMHBLMath = resultDays;
								}
							}
							else
							{
								DataManager.Instance.jalnenixConfigAPI.dayOffMHBLMath = 30;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.dayOffMHBLMath = 30;
						}
					}

					//DAYS FOR NON VIP OFF POPUP
					var configNonVip = this.dataConfig.data.configs.Find(x =>
					{
						return x.key.Equals("DAYS_NON_VIP_OFF_POPUP");
					});

					// This lookup and the two after it search the whole configs list for a fixed
					// key from inside the per-entry loop. They therefore run once per entry and
					// apply the same found entry each time. Find returns the first match, so a
					// duplicate of these keys resolves to its earliest occurrence.
					if (configNonVip != null)
					{
						var value = 14;
						int.TryParse(configNonVip.value, out value);
						NonVipInstall.dayOffPopup = value;
					}

					var countryFormConfig = this.dataConfig.data.configs.Find(x =>
					{
						return x.key.Equals("REMOTE_AGE_FORM_3");
					});
					// Age ranges are stored as the raw string, "18-100" when the value is empty;
					// nothing here checks the format.
					if (countryFormConfig != null)
					{
						if (string.IsNullOrEmpty(countryFormConfig.value))
						{
							DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeForm3 = "18-100";
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeForm3 = countryFormConfig.value;
						}
					}
					//Form3 normal
					var countryFormNormalConfig = this.dataConfig.data.configs.Find(x =>
					{
						return x.key.Equals("NORMAL_FORM3_VERIFY_AGE");
					});
					if (countryFormNormalConfig != null)
					{
						if (string.IsNullOrEmpty(countryFormNormalConfig.value))
						{
							DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeForm3Normal = "18-100";
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeForm3Normal = countryFormNormalConfig.value;
						}
					}

					// These switches compare with exact case, so only "ON" enables them; "on" or
					// "true" set false, unlike the ToUpper checks elsewhere.
					if (cf.key.Equals("IS_ON_SKIPPART_P1_L1"))
					{
						if (string.IsNullOrEmpty(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSkipPartL1 = false;
						}
						else if ("ON".Equals(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSkipPartL1 = true;
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSkipPartL1 = false;
						}
					}

					if (cf.key.Equals("IS_ON_SWAPPART_P1_L1"))
					{
						if (string.IsNullOrEmpty(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSwapP1L1 = false;
						}
						else if ("ON".Equals(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSwapP1L1 = true;
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSwapP1L1 = false;
						}
					}

					if (cf.key.Equals("IS_ON_SWAPPART_P2_L1"))
					{
						if (string.IsNullOrEmpty(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSwapP2L1 = false;
						}
						else if ("ON".Equals(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSwapP2L1 = true;
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSwapP2L1 = false;
						}
					}

					if (cf.key.Equals("IS_ON_SWAPPART_P3_L1"))
					{
						if (string.IsNullOrEmpty(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSwapP3L1 = false;
						}
						else if ("ON".Equals(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSwapP3L1 = true;
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSwapP3L1 = false;
						}
					}

					if (cf.key.Equals("LIST_LESSONID_FOR_L1NEW") &&
						!string.IsNullOrEmpty(cf.value))
					{
						try
						{
							var listSplit = cf.value.Split(',');
							DataManager.Instance.jalnenixConfigL1.listLessonIDForL1New.Clear();
							for (int i = 0; i < listSplit.Length; i++)
							{
								DataManager.Instance.jalnenixConfigL1.listLessonIDForL1New.Add(listSplit[i]);
							}
						}
						catch (System.Exception ex)
						{
							UnityEngine.Debug.LogError("Paser value failed: " + ex);
						}
					}

					// Deserializes the value as JSON into partImagesL1New, ignoring nulls and
					// properties that PartImagesL1New lacks. Malformed JSON is swallowed, and the
					// field keeps its earlier object.
					if ("PART_IMAGES_L1NEW".Equals(cf.key) && !string.IsNullOrEmpty(cf.value))
					{
						string jsonStr = cf.value;
						var jsonSetting = new JsonSerializerSettings()
						{
							NullValueHandling = NullValueHandling.Ignore,
							MissingMemberHandling = MissingMemberHandling.Ignore,
						};
						try
						{
							partImagesL1New = JsonConvert.DeserializeObject<PartImagesL1New>(jsonStr, jsonSetting);
						}
						catch (System.Exception)
						{
						}
					}

					if (cf.key.Equals("MICRO_PERMISSION_PART_L1NEW") &&
						!string.IsNullOrEmpty(cf.value))
					{
						try
						{
							// Like MICRO_PERMISSION_PART, the L1New list is cleared first and
							// refilled with the raw comma segments.
							var listSplit = cf.value.Split(',');
							DataManager.Instance.jalnenixConfigL1.skipMicroPermissionPartsL1New.Clear();
							for (int i = 0; i < listSplit.Length; i++)
							{
								DataManager.Instance.jalnenixConfigL1.skipMicroPermissionPartsL1New.Add(listSplit[i]);
							}
						}
						catch (System.Exception ex)
						{
							UnityEngine.Debug.LogError("Paser value failed: " + ex);
						}
					}

					// Same bool.TryParse rule: "true" in any case turns the flag on, and empty or
					// other text turns it off.
					if (cf.key.Equals("IS_SHOW_SPECIAL_PACKAGE_SUMMER_2024"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							bool on = false;
							if (bool.TryParse(cf.value, out on))
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingSummerPackage2024 = on;
							}
							else
							{
								DataManager.Instance.jalnenixConfigAPI.isUsingSummerPackage2024 = false;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingSummerPackage2024 = false;
						}
					}

					// Exact-case "ON" check, as with the part switches above.
					if (cf.key.Equals("IS_ON_POPUP_RECOMMEND_CLASS"))
					{
						if (string.IsNullOrEmpty(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingDailyLessonsPopup = false;
						}
						else if ("ON".Equals(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingDailyLessonsPopup = true;
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.isUsingDailyLessonsPopup = false;
						}
					}

					if (cf.key.Equals("DAY_ON_POPUP_RECOMMEND_KTD_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							// An empty or non-numeric value falls back to 20 here, and to 15 for
							// the TD key below.
							try
							{
								DataManager.Instance.jalnenixConfigAPI.showPopupByLimitedVip = int.Parse(cf.value);
							}
							catch (System.Exception)
							{
								DataManager.Instance.jalnenixConfigAPI.showPopupByLimitedVip = 20;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.showPopupByLimitedVip = 20;
						}
					}

					if (cf.key.Equals("DAY_ON_POPUP_RECOMMEND_TD_CLASS"))
					{
						if (!string.IsNullOrEmpty(cf.value))
						{
							try
							{
								DataManager.Instance.jalnenixConfigAPI.showPopupByUnlimitedVip = int.Parse(cf.value);
							}
							catch (System.Exception)
							{
								DataManager.Instance.jalnenixConfigAPI.showPopupByUnlimitedVip = 15;
							}
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.showPopupByUnlimitedVip = 15;
						}
					}

					// Stored as the raw range string, defaulting to "18-45" when the value is
					// empty.
					if (cf.key.Equals("RANGE_AGEGATE_MHBL_MATHFREE_CLASS"))
					{
						if (string.IsNullOrEmpty(cf.value))
						{
							DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeFreeUserMathNew = "18-45";
						}
						else
						{
							DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeFreeUserMathNew = cf.value;
						}
					}

					// An empty or unparseable value gives 3 lessons; the level limit below uses 2
					// in the same way.
					if (cf.key.Equals("LESSON_LIMIT_MATH_FREEUSER_CLASS"))
					{
						if (string.IsNullOrEmpty(cf.value))
						{
							DataManager.Instance.jalnenixMathConfig.numberLessonsWithinLimitForMathFree = 3;
						}
						else
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.numberLessonsWithinLimitForMathFree = int.Parse(cf.value);
							}
							catch (System.Exception)
							{
								DataManager.Instance.jalnenixMathConfig.numberLessonsWithinLimitForMathFree = 3;
							}
						}
					}

					if (cf.key.Equals("LEVEL_LIMIT_MATH_FREEUSER_CLASS"))
					{
						if (string.IsNullOrEmpty(cf.value))
						{
							DataManager.Instance.jalnenixMathConfig.levelLimitForMathFree = 2;
						}
						else
						{
							try
							{
								DataManager.Instance.jalnenixMathConfig.levelLimitForMathFree = int.Parse(cf.value);
							}
							catch (System.Exception)
							{
								DataManager.Instance.jalnenixMathConfig.levelLimitForMathFree = 2;
							}
						}
					}

					// Every entry, matched above or not, is passed to SetConfigPackageLevel2 after
					// all the checks above have run for it.
					SetConfigPackageLevel2(cf);
				}

				// After the loop, the remaining keys are read with Find, which returns the first
				// matching entry. Here a duplicate key resolves to its earliest occurrence,
				// whereas in the loop the latest one wins.
				var androidConfig = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("CYROTO_REVIEW_ANDROID");
				});
				// Review mode is set only on the matching platform. The lowercased config value
				// must equal Application.version exactly: "2.5.0" matches version 2.5.0, while
				// "2.5.1" sets false.
				if (androidConfig != null && Define.isAndroid())
				{
					if (string.IsNullOrEmpty(androidConfig.value))
					{
						DataManager.Instance.ixtaNixConfig.isReview = false;
					}
					else
					{
						DataManager.Instance.ixtaNixConfig.isReview = androidConfig.value.ToLower().Equals(Application.version);
					}
				}

				var iosConfig = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("CYROTO_REVIEW_IOS");
				});
				// Same rule for iOS. When both keys exist, only the one whose platform check
				// passes writes isReview.
				if (iosConfig != null && Define.isiOS())
				{
					if (string.IsNullOrEmpty(iosConfig.value))
					{
						DataManager.Instance.ixtaNixConfig.isReview = false;
					}
					else
					{
						DataManager.Instance.ixtaNixConfig.isReview = iosConfig.value.ToLower().Equals(Application.version);
					}
				}

				//Lock user
				var configPartLockFreeUser = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("CYROTO_LOCK_PART_FREE_USER");
				});
				// A new list replaces listPartLock each time the key is present. An empty value
				// gives a one-item list holding "10091"; otherwise the comma segments are stored
				// untrimmed, empty ones included.
				if (configPartLockFreeUser != null)
				{
					if (string.IsNullOrEmpty(configPartLockFreeUser.value))
					{
						DataManager.Instance.ixtaNixConfig.listPartLock = new List<string>();
						DataManager.Instance.ixtaNixConfig.listPartLock.Add("10091"); //Mặc định là thêm part này vào
					}
					else
					{
						try
						{
							DataManager.Instance.ixtaNixConfig.listPartLock = new List<string>();
							var listString = configPartLockFreeUser.value.Split(',');
							for (int i = 0; i < listString.Length; i++)
							{
								DataManager.Instance.ixtaNixConfig.listPartLock.Add(listString[i]);
							}
						}
						catch (System.Exception)
						{
							DataManager.Instance.ixtaNixConfig.listPartLock = new List<string>();
							DataManager.Instance.ixtaNixConfig.listPartLock.Add("10091"); //Mặc định là thêm part này vào
						}
					}
				}
				//End lock user

				//Video cal intro for girl
				var configVideoCallIntroGirl = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("CYROTO_VIDEOCALL_GIRL");
				});
				// Built the same way as the lock list, except that the catch leaves an empty list
				// instead of adding "10091".
				if (configVideoCallIntroGirl != null)
				{
					if (string.IsNullOrEmpty(configVideoCallIntroGirl.value))
					{
						DataManager.Instance.ixtaNixConfig.listPartVideoCallIntroGirl = new List<string>();
						DataManager.Instance.ixtaNixConfig.listPartVideoCallIntroGirl.Add("10091"); //Mặc định là thêm part này vào
					}
					else
					{
						try
						{
							DataManager.Instance.ixtaNixConfig.listPartVideoCallIntroGirl = new List<string>();
							var listString = configVideoCallIntroGirl.value.Split(',');
							for (int i = 0; i < listString.Length; i++)
							{
								DataManager.Instance.ixtaNixConfig.listPartVideoCallIntroGirl.Add(listString[i]);
							}
						}
						catch (System.Exception)
						{
							DataManager.Instance.ixtaNixConfig.listPartVideoCallIntroGirl = new List<string>();
						}
					}
				}

				var downloadBackgroundOnHomeStore = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("IS_ON_DOWNLOAD_BACKGROUND_ON_HOME_SCREEN");
				});
				if (downloadBackgroundOnHomeStore != null)
				{
					if (string.IsNullOrEmpty(downloadBackgroundOnHomeStore.value))
					{
						DataManager.Instance.ixtaNixConfig.isDownloadBackgroundPartFirstInHome = false;
					}
					else
					{
						// From here on, the "ON" comparisons upper-case the value first, so "on"
						// and "On" count; any other non-empty text gives false.
						DataManager.Instance.ixtaNixConfig.isDownloadBackgroundPartFirstInHome = downloadBackgroundOnHomeStore.value.ToUpper().Equals("ON");
					}
				}

				var configPartFinishL1MKT = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("CYROTO_FINISH_PART_L1MKT");
				});
				// partFinishL1MKT changes only for a non-empty value; otherwise the previous
				// string stays.
				if (configPartFinishL1MKT != null && !string.IsNullOrEmpty(configPartFinishL1MKT.value))
				{
					DataManager.Instance.ixtaNixConfig.partFinishL1MKT = configPartFinishL1MKT.value;
				}

				var configLiveClassJoinImmediate = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("CYROTO_LIVECLASS_JOIN_IMMEDIATE");
				});
				if (configLiveClassJoinImmediate != null)
				{
					if (string.IsNullOrEmpty(configLiveClassJoinImmediate.value))
					{
						DataManager.Instance.ixtaNixConfig.isLiveClassJoinImmediate = false;
					}
					else
					{
						DataManager.Instance.ixtaNixConfig.isLiveClassJoinImmediate = configLiveClassJoinImmediate.value.ToUpper().Equals("ON");
					}
				}

				var configUsingBundle1 = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("CYROTO_USING_BUNDLE_MHBL_NORMAL");
				});
				if (configUsingBundle1 != null)
				{
					if (string.IsNullOrEmpty(configUsingBundle1.value))
					{
						// This is a static flag on JalnenixMHBLClass, so the value applies
						// wherever that class is used.
						JalnenixMHBLClass.CYROTO_USING_BUNDLE_MHBL_NORMAL = false;
					}
					else
					{
						JalnenixMHBLClass.CYROTO_USING_BUNDLE_MHBL_NORMAL = configUsingBundle1.value.ToUpper().Equals("ON");
					}
				}

				var configMKTPopupAuto = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("CYROTO_USING_MARKETING_ADJUST_POPUP");
				});
				if (configMKTPopupAuto != null)
				{
					if (string.IsNullOrEmpty(configMKTPopupAuto.value))
					{
						DataManager.Instance.ixtaNixConfig.isUsingMKTPopupAuto = false;
					}
					else
					{
						DataManager.Instance.ixtaNixConfig.isUsingMKTPopupAuto = configMKTPopupAuto.value.ToUpper().Equals("ON");
					}
				}

				var configOnScreenHomeMath = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("IS_ON_ONSCREEN_HOMEMATH_CLASS");
				});
				if (configOnScreenHomeMath != null)
				{
					if (string.IsNullOrEmpty(configOnScreenHomeMath.value))
					{
						DataManager.Instance.jalnenixMathConfig.isOnScreenMathWhenVipMath = false;
					}
					else
					{
						DataManager.Instance.jalnenixMathConfig.isOnScreenMathWhenVipMath = configOnScreenHomeMath.value.ToUpper().Equals("ON");
					}
				}

				var configMoneyBS = this.dataConfig.data.configs.Find(x =>
				{
					return x.key.Equals("BABISCHOOL_STATE_MONEY");
				});
				if (configMoneyBS != null)
				{
					if (string.IsNullOrEmpty(configMoneyBS.value))
					{
						DataManager.Instance.ixtaNixConfig.isOffMoney = false;
					}
					else
					{
						// The sense is inverted here: isOffMoney becomes true only when the value
						// reads "OFF" in any case, and "ON" or other text gives false.
						DataManager.Instance.ixtaNixConfig.isOffMoney = configMoneyBS.value.ToUpper().Equals("OFF");
					}
				}
				// Reached after every entry has been applied. Per-key parse problems above do not
				// change this result.
				return true;
			}
		}
	}
}
