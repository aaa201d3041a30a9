/*
 * Answers questions about the signed-in user from cached server responses (profileUser, userInfo,
 * currentLevelAndWeek, weekIndexByLevel, allUnit, dataCategories, dataPart) and from local prefs,
 * and decides which local notifications to schedule or cancel. Progress queries look up English,
 * math and class level dictionaries by string level ids that Define or DataManager derive, and the
 * "new profile" checks run first so that the later lookups find a data object. CheckAndSetNotify
 * runs four scheduling passes and then a VIP cancel pass, so the last pass has the final word.
 * GetUnfinishedLesson validates the week and unit caches before calling helpers that index into
 * them without their own checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lean.Localization;
using UnityEngine.Networking;
using SimpleJSON;
using TMPro;
using Newtonsoft.Json;
using Cysharp.Threading.Tasks;
using Firebase.Analytics;

public partial class APIRequest : MonoBehaviour {
	string GetUserIdString()
	{
		// Gives the string "-1" when no user id has been stored.
		return PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
	}

	string GetUserIdStringTemp()
	{
		// Reads the id from the DataManager profile object instead of PlayerPrefs.
		return DataManager.Instance.jalnenixKeyProfile.userId;
	}

	string GetProfileIdString()
	{
		return PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
	}

	string GetTokenString()
	{
		// Gives an empty string when no token has been saved.
		return PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
	}

	string GetTokenStringTemp() 
	{
		return DataManager.Instance.jalnenixKeyProfile.token;
	}

	string GetGenderString()
	{
		// A missing profile or gender makes the lifted comparison null >= 0, which is false, so it
		// falls back to the first userInfo.users entry. Example: profile gender 1 gives "1";
		// profile gender -1 gives users[0].gender.
		return profileUser?.gender_class_info?.gender >= 0 ? profileUser?.gender_class_info?.gender.ToString() : userInfo.users[0].gender.ToString();
	}

	public int GetGender()
	{
		// Same choice as GetGenderString, returned as an int for indexing.
		int genderUser = -1;
		if (profileUser?.gender_class_info?.gender >= 0)
        {
			// The cast only runs after the check above has shown the chain is non-null and at
			// least 0.
			genderUser = (int)profileUser?.gender_class_info?.gender;
		}
		else
        {
			genderUser = userInfo.users[0].gender;
		}
		return genderUser;
	}

	public string GetCurrentFlow()
	{
		return profileUser?.gender_class_info?.flow;
	}

	public List<string> GetPartImagesL1New()
	{
		// Indexes the list first by gender and then by flow key, and returns a new empty list
		// whenever a piece is missing, so callers never get null. Example: gender 1 and flow "x"
		// give data[1]["x"]; if data has only one entry, the result is empty.
		if(this.partImagesL1New != null)
		{
			var gender = this.GetGender();
			if(gender >= 0 && this.partImagesL1New.data.Count > gender)
			{
				var flow = this.GetCurrentFlow();
				if(flow != null && this.partImagesL1New.data[gender].ContainsKey(flow))
				{
					return this.partImagesL1New.data[gender][flow];
				}
			}
		}
		return new List<string>();
	}

	string GetSubTitleValue()
	{
		// "0" is returned when the key has never been written.
		return PlayerPrefs.GetString ("Sub_UnSub", "0");
	}

	public string GetTutorUserType() {
		return profileUser.is_tutor.ToString();
	}

	public bool IsNewProfile() {
		// profileUser itself must be set; only its data object and the English level map are
		// checked here.
		if(profileUser.data == null)
		{
			return true;
		}
		else
		{
			if(profileUser.data.levelInfos == null || profileUser.data.levelInfos.Count == 0)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsInCurrentFirstLesson() {
		// The first lesson counts as current while the level-1 entry holds fewer than two lesson
		// scores; a new profile counts as being in it.
		if(IsNewProfile())
		{
			return true;
		}

		var levelId = Define.GetLevelIdByLevel(1);
		if(levelId > 0)
		{
			var levelIdStr = levelId.ToString();
			if(profileUser.data.levelInfos.ContainsKey(levelIdStr))
			{
				return (profileUser.data.levelInfos[levelIdStr].lessonPoints.Count < 2);
			}
		}
		return false;
	}

	public int PartNumbersHasPointInL1New() {
		// Returns 0 for a new profile, the number of scored parts in the level-1 entry, or -1 when
		// level 1 has no positive id or no entry. ScheduleNotifyToFinishPartL1New cancels every
		// part reminder on -1.
		if(IsNewProfile())
		{
			return 0;
		}

		var levelId = Define.GetLevelIdByLevel(1);
		if(levelId > 0)
		{
			var levelIdStr = levelId.ToString();
			if(profileUser.data.levelInfos.ContainsKey(levelIdStr))
			{
				return profileUser.data.levelInfos[levelIdStr].partPoints.Count;
			}
		}

		return -1;
	}

	public bool IsCompletedFirstLesson() {
		if(IsNewProfile())
		{
			return false;
		}

		var levelId = Define.GetLevelIdByLevel(1);
		if(levelId > 0)
		{
			var levelIdStr = levelId.ToString();
			if(profileUser.data.levelInfos.ContainsKey(levelIdStr))
			{
				// At least one finished lesson in the level-1 entry marks the first lesson as
				// done.
				return profileUser.data.levelInfos[levelIdStr].lessonFinished.Count > 0;
			}
		}
		return false;
	}

	public bool IsNewMathProfile() {
		// Same test as IsNewProfile, applied to the math level map.
		if(profileUser.data == null)
		{
			return true;
		}
		else
		{
			if(profileUser.data.levelInfosMath == null || profileUser.data.levelInfosMath.Count == 0)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsInCurrentFirstMathLesson() {
		if(IsNewMathProfile())
		{
			return true;
		}

		// Uses the math level-id mapping, so the key differs from the English level-1 key.
		var levelId = Define.getLevelIdByLevelMath(1);
		if(levelId > 0)
		{
			var levelIdStr = levelId.ToString();
			if(profileUser.data.levelInfosMath.ContainsKey(levelIdStr))
			{
				return (profileUser.data.levelInfosMath[levelIdStr].lessonPoints.Count < 2);
			}
		}
		return false;
	}

	public bool IsCompletedFirstMathLesson() {
		if(IsNewMathProfile())
		{
			return false;
		}

		var levelId = Define.getLevelIdByLevelMath(1);
		if(levelId > 0)
		{
			var levelIdStr = levelId.ToString();
			if(profileUser.data.levelInfosMath.ContainsKey(levelIdStr))
			{
				return profileUser.data.levelInfosMath[levelIdStr].lessonFinished.Count > 0;
			}
		}
		return false;
	}

	public string GetFirebaseTokenString()
	{
		// Reads from FileBasedPrefs rather than PlayerPrefs; empty when no token is stored.
		return FileBasedPrefs.GetString(DataInfo.TOKEN_FIREBASE, "");
	}

	string GetPhoneNumbersString()
    {
		return userInfo.info.phone;
	}

	bool IsUserHasPhone()
    {
		// Null and empty both count as no phone; userInfo.info must already be loaded.
		if (string.IsNullOrEmpty(userInfo.info.phone))
		{
			return false;
		}
		return true;
	}

	public bool IsRegisteredMHBL()
	{
		// A positive registration-day counter counts as registered; a null profile gives false.
		if ((profileUser != null) && (profileUser.days_register_mhbl_cyroto > 0))
		{
			return true;
		}
		return false;
	}

	public bool IsUpdatedGender()
    {
		if ((profileUser != null) && (profileUser.is_updated_class_gender))
        {
			return true;
		}
		return false;
	}

	bool IsCompletedL1() {
		if ((profileUser != null) && (profileUser.days_complete_l1_cyroto > 0))
		{
			return true;
		}
		return false;
	}

	public bool IsFullVIPEnglish()
    {
		// A null userInfo or info makes the lifted comparison false.
		if ((userInfo?.info?.days_vip_class) > 5000)
		{
			return true;
		}
		return false;
	}

	public bool OnTheDayOfSuccessfulRegistrationMath()
	{
		// True only when the counter is exactly 1.
		if(profileUser?.days_register_mhbl_math == 1)
        {
			return true;
        }
		return false;
	}

	public IsFinishedLevel GetNextLvMathInfomation() {
		// Picks the math level to offer next. If an unfinished level exists, it returns the first
		// one. If every level is finished and there are fewer than five entries, it returns the
		// lowest of levels 1–4 not yet present, or level 5 if none are missing. Five or more
		// finished entries give level 5 marked finished. Anything else, including unparseable
		// keys, falls to the level 1 default.
		if(this.profileUser != null && this.profileUser.data != null && this.profileUser.data.levelInfosMath != null && this.profileUser.data.levelInfosMath.Count > 0)
		{
			var levelInfos = this.profileUser.data.levelInfosMath;

			// "First" follows the map's enumeration order, not the level number.
			if(levelInfos.Any(x => x.Value.isFinishedLevel == false))
			{
				int idLv;
				// If the key is not numeric, control falls through to the default at the end.
				if(Int32.TryParse(levelInfos.First(y => y.Value.isFinishedLevel == false).Key, out idLv))
				{
					int level = Define.getLevelByLevelIdMath(idLv);
					return new IsFinishedLevel { level = level, idLv = idLv, isFinished = false};
				}
			}
			else if(levelInfos.Count < 5)
			{
				List<string> keys = levelInfos.Keys.ToList();
				List<int> idLvList = new List<int>();

				foreach(var key in keys)
				{
					int result;
					if (Int32.TryParse(key, out result)) 
					{
						idLvList.Add(result);
					}
				}

				if(idLvList.Count > 0)
				{
					List<int> levelList = new List<int>();

					foreach(var id in idLvList)
					{
						levelList.Add(Define.getLevelByLevelIdMath(id));
					}

					var distinctLevelList = levelList.Distinct().OrderBy(z => z);

					if(levelList.Count > 0)
					{
						// Range gives 1..4 in ascending order and Except keeps that order, so
						// remaining[0] is the lowest missing level. Example: levels [1, 2, 2]
						// leave [3, 4], which gives level 3.
						var remaining = Enumerable.Range(1, 4).ToList().Except(levelList).ToList();
						if(remaining.Count > 0)
						{
							var level = remaining[0];
							var idLv = Define.getLevelIdByLevelMath(level);
							return new IsFinishedLevel { level = level, idLv = idLv, isFinished = false};
						}
						else
						{
							// Levels 1–4 are all present but fewer than five entries exist, so
							// level 5 is offered as not yet finished.
							int level = 5;
							int idLv = Define.getLevelIdByLevelMath(level);
							return new IsFinishedLevel { level = level, idLv = idLv, isFinished = false};
						}
					}
				}
			}
			else
			{
				// Reached with five or more entries that are all finished.
				int level = 5;
				int idLv = Define.getLevelIdByLevelMath(level);
				return new IsFinishedLevel { level = level, idLv = idLv, isFinished = true};
			}
		}

		// Default for a missing profile, an empty map, or keys that do not parse.
		int levelDefault = 1;
		int idLvDefault = 31;
		return new IsFinishedLevel { level = levelDefault, idLv = idLvDefault, isFinished = false};
	}

	public IsFinishedLevel GetNextLvEnglishInfomation() {
		// English counterpart of GetNextLvMathInfomation, using the English level maps and the
		// same 1–4 then 5 rule.
		if(this.profileUser != null && this.profileUser.data != null && this.profileUser.data.levelInfos != null && this.profileUser.data.levelInfos.Count > 0)
		{
			var levelInfos = this.profileUser.data.levelInfos;

			if(levelInfos.Any(x => x.Value.isFinishedLevel == false))
			{
				int idLv;
				if(Int32.TryParse(levelInfos.First(y => y.Value.isFinishedLevel == false).Key, out idLv))
				{
					int level = Define.getLevelByLevelId(idLv);
					return new IsFinishedLevel { level = level, idLv = idLv, isFinished = false};
				}
			}
			else if(levelInfos.Count < 5)
			{
				List<string> keys = levelInfos.Keys.ToList();
				List<int> idLvList = new List<int>();

				foreach(var key in keys)
				{
					int result;
					if (Int32.TryParse(key, out result)) 
					{
						idLvList.Add(result);
					}
				}

				if(idLvList.Count > 0)
				{
					List<int> levelList = new List<int>();

					foreach(var id in idLvList)
					{
						levelList.Add(Define.getLevelByLevelId(id));
					}

					var distinctLevelList = levelList.Distinct().OrderBy(z => z);

					if(levelList.Count > 0)
					{
						var remaining = Enumerable.Range(1, 4).ToList().Except(levelList).ToList();
						if(remaining.Count > 0)
						{
							var level = remaining[0];
							var idLv = Define.GetLevelIdByLevel(level);
							return new IsFinishedLevel { level = level, idLv = idLv, isFinished = false};
						}
						else
						{
							int level = 5;
							int idLv = Define.GetLevelIdByLevel(level);
							return new IsFinishedLevel { level = level, idLv = idLv, isFinished = false};
						}
					}
				}
			}
			else
			{
				int level = 5;
				int idLv = Define.GetLevelIdByLevel(level);
				return new IsFinishedLevel { level = level, idLv = idLv, isFinished = true};
			}
		}

		int levelDefault = 1;
		int idLvDefault = 31;
		return new IsFinishedLevel { level = levelDefault, idLv = idLvDefault, isFinished = false};
	}

	public int GetCurrentLevelClassInfomation() {

		// The response counts only when resultCode is 1 and data is present; otherwise level 1 is
		// returned.
		bool isCurrentLevelValid = currentLevelAndWeek != null && currentLevelAndWeek.resultCode == 1 && currentLevelAndWeek.data != null;

		if (isCurrentLevelValid)
		{
			int? currentLevelIdValue = currentLevelAndWeek.data.currentLevel;
			if (currentLevelIdValue.HasValue)
			{
				return Define.getLevelByLevelId(currentLevelIdValue.Value);
			}            
		}
		return 1;
	}

	public bool IsFreeUserMathNew() {
		return this.profileUser.is_flow_math_business;
	}

	string CreateNewGUID() {
		
		// An empty string is returned if generation throws, so callers should treat "" as "no id".
		string guid = "";
		try {
			guid = Guid.NewGuid().ToString();
		} catch(Exception) {

		}
		return guid;
	}

	async UniTaskVoid CheckAndSetNotify() {
		// The passes run in this order and each task is started with Forget, so none is awaited.
		// The final VIP pass cancels all seven L1New ids, whatever the earlier passes left
		// pending.
		this.ScheduleNotifyToUpdateGender();
		this.ScheduleNotifyToFinishPartL1New();
		this.ScheduleNotifyToRegisterMHBL();
		this.ScheduleNotifyToStudy();
		this.CancelAllNotifyWhenIsVIP();
	}

	private void CancelAllNotifyWhenIsVIP()
    {
		// Only VIP users who are still in the first lesson reach the cancels.
		if ((IsInCurrentFirstLesson()) && (IsVIPUser()))
        {
			NotifyCancelTask(GENDER_PUSH_NOTI_L1NEW_VAL).Forget();
			NotifyCancelTask(PART1_PUSH_NOTI_L1NEW_VAL).Forget();
			NotifyCancelTask(PART2_PUSH_NOTI_L1NEW_VAL).Forget();
			NotifyCancelTask(PART3_PUSH_NOTI_L1NEW_VAL).Forget();
			NotifyCancelTask(MHBL_PUSH_NOTI_L1NEW_VAL).Forget();
			NotifyCancelTask(LEARN_PUSH_NOTI_L1NEW_VAL).Forget();
			NotifyCancelTask(LEARN_PUSH_NOTI_L1NEW_VAL_2).Forget();
		}
	}
	private void ScheduleNotifyToUpdateGender()
    {
		// The gender reminder applies only to non-VIP users with a phone who are in the first
		// lesson. It is scheduled until the gender is updated and then cancelled.
		if ((IsInCurrentFirstLesson()) && (IsUserHasPhone()) && (!IsVIPUser()))
        {
			if (IsUpdatedGender())
			{
				NotifyCancelTask(GENDER_PUSH_NOTI_L1NEW_VAL).Forget();
			}
			else
			{
				NotifyScheduleTask(GENDER_PUSH_NOTI_L1NEW_VAL).Forget();
			}
		}
	}
	private void ScheduleNotifyToFinishPartL1New() 
	{
		// Exactly one part reminder is scheduled for 0, 1 or 2 scored parts, and the other two are
		// cancelled. Three or more parts, or -1, cancel all three. Example: one scored part
		// schedules PART2 and cancels PART1 and PART3.
		if ((IsInCurrentFirstLesson()) && (IsUserHasPhone()) && (!IsVIPUser()) && (IsUpdatedGender()))
		{
			var numOfPartsDone = PartNumbersHasPointInL1New();
			if (numOfPartsDone >= 0 && numOfPartsDone < 3)
			{
				if (numOfPartsDone == 0)
				{
					NotifyScheduleTask(PART1_PUSH_NOTI_L1NEW_VAL).Forget();
					NotifyCancelTask(PART2_PUSH_NOTI_L1NEW_VAL).Forget();
					NotifyCancelTask(PART3_PUSH_NOTI_L1NEW_VAL).Forget();
				}
				else if (numOfPartsDone == 1)
				{
					NotifyScheduleTask(PART2_PUSH_NOTI_L1NEW_VAL).Forget();
					NotifyCancelTask(PART1_PUSH_NOTI_L1NEW_VAL).Forget();
					NotifyCancelTask(PART3_PUSH_NOTI_L1NEW_VAL).Forget();
				}
				else if (numOfPartsDone == 2)
				{
					NotifyScheduleTask(PART3_PUSH_NOTI_L1NEW_VAL).Forget();
					NotifyCancelTask(PART1_PUSH_NOTI_L1NEW_VAL).Forget();
					NotifyCancelTask(PART2_PUSH_NOTI_L1NEW_VAL).Forget();
				}
			}
			else
			{
				NotifyCancelTask(PART1_PUSH_NOTI_L1NEW_VAL).Forget();
				NotifyCancelTask(PART2_PUSH_NOTI_L1NEW_VAL).Forget();
				NotifyCancelTask(PART3_PUSH_NOTI_L1NEW_VAL).Forget();
			}
		}
	}
	private void ScheduleNotifyToRegisterMHBL()
    {
		// Once the user is registered the reminder is cancelled. Before that it is scheduled only
		// after the first lesson is completed; until then nothing changes.
		if ((IsUserHasPhone()) && (!IsVIPUser()))
		{
			if (IsRegisteredMHBL())
			{
				NotifyCancelTask(MHBL_PUSH_NOTI_L1NEW_VAL).Forget();
			}
			else
			{
				if (IsCompletedFirstLesson())
				{
					if (IsRegisteredMHBL())
					{
						NotifyCancelTask(MHBL_PUSH_NOTI_L1NEW_VAL).Forget();
					}
					else
					{
						NotifyScheduleTask(MHBL_PUSH_NOTI_L1NEW_VAL).Forget();
					}
				}
			}
		}
	}
	private void ScheduleNotifyToStudy() 
	{
		// Only one of the two study reminders stays active: the _2 id after L1 is completed, the
		// other before that. Both are cancelled for VIP users or users without a phone.
		bool isOpenningTime = (!IsVIPUser()) && (IsUserHasPhone());

		if(isOpenningTime)
		{
			if (IsCompletedL1())
            {
				NotifyScheduleTask(LEARN_PUSH_NOTI_L1NEW_VAL_2).Forget();
				NotifyCancelTask(LEARN_PUSH_NOTI_L1NEW_VAL).Forget();
			}
			else
			{
				NotifyScheduleTask(LEARN_PUSH_NOTI_L1NEW_VAL).Forget();
				NotifyCancelTask(LEARN_PUSH_NOTI_L1NEW_VAL_2).Forget();
			}
        }
        else
        {
			NotifyCancelTask(LEARN_PUSH_NOTI_L1NEW_VAL).Forget();
			NotifyCancelTask(LEARN_PUSH_NOTI_L1NEW_VAL_2).Forget();
		}
	}

	public void ScheduleNotifySuccessMHBLNormal() 
	{
		// Schedules the notification unconditionally; the caller decides when it applies.
		NotifyScheduleTask(MHBL_NORMAL_SUCCESS_VAL).Forget();
	}

	public void ScheduleNotifySuccessMHBLFlashSale() 
	{
		NotifyScheduleTask(MHBL_FLASHSALE_SUCCESS_VAL).Forget();
	}

	public void ScheduleNotifySuccessMHBLMath() 
	{
		NotifyScheduleTask(MHBL_MATH_SUCCESS_VAL).Forget();
	}

	public void ScheduleNotifySuccessZalleBex() 
	{
		NotifyScheduleTask(MHBL_RENRETEC_SUCCESS_VAL).Forget();
	}

	public void ScheduleNotifySuccessMHBLPackageLv2() 
	{
		NotifyScheduleTask(MHBL_PACKAGELV2_SUCCESS_VAL).Forget();
	}

	public void ScheduleNotifySuccessMHBLReferreal() 
	{
		NotifyScheduleTask(MHBL_REFERRAL_SUCCESS_VAL).Forget();
	}

	public bool IsFollowerSuggestLearnNotify()
    {
		// Same audience as the first-lesson reminders, limited to users who have not yet completed
		// the first lesson.
		bool isOpenningTime = (IsInCurrentFirstLesson()) && (IsUserHasPhone()) && (!IsVIPUser()) && (!IsCompletedFirstLesson());

		if (isOpenningTime)
        {
			return true;
        }
		return false;
	}

	public bool IsFollowerSuggestToMHBL()
    {
		// Complements IsFollowerSuggestLearnNotify: true only once the first lesson is completed.
		bool isOpenningTime = (IsUserHasPhone()) && (!IsVIPUser()) && (IsCompletedFirstLesson());

		if (isOpenningTime)
		{
			return true;
		}
		return false;
	}

	public bool HaveNotCompletedAllL1LessonYet() {

		// Finishing the first lesson in either English or math is enough to return false.
		if (IsCompletedFirstLesson() || IsCompletedFirstMathLesson())
		{
			return false;
		}

		return true;
	}

	public bool IsReceivedSticker(int stickerId)
	{
		// Any null link in the chain gives false; ids are compared as strings.
		if (profileUser != null && profileUser.data != null && profileUser.data.unlockedStickers != null)
		{
			string stickerIdString = stickerId.ToString();
			if (profileUser.data.unlockedStickers.Exists(x => x.Equals(stickerIdString)))
			{
				return true;
            }
        }
        return false;
    }

	public bool IsCompleteLessonFromId(string lessonId) {
		// Searches only the English level-1 entry. lessonId must not be null, because Equals is
		// called on it.
		if(IsNewProfile())
		{
			return false;
		}
		var levelId = Define.GetLevelIdByLevel(1);
		if(levelId > 0)
		{
			var levelIdStr = levelId.ToString();
			if(profileUser.data.levelInfos.ContainsKey(levelIdStr))
			{
				return profileUser.data.levelInfos[levelIdStr].lessonFinished.Exists(x => lessonId.Equals(x));
			}
		}
		return false;
	}

	void UsingVideoCallLocalCache()
    {
		// Merges a cached video-call result into the profile only when the score is exactly 100
		// and the level and lesson ids are set.
		if (!IsNewProfile() 
			&& !String.IsNullOrEmpty(VideoCallData.keyLesson)
			&& VideoCallData.tempScore == 100
			&& !String.IsNullOrEmpty(VideoCallData.levelId) 
			&&  !String.IsNullOrEmpty(VideoCallData.lessonId)) {

			var keyLesson = VideoCallData.keyLesson;
			var levelId = VideoCallData.levelId;
			var lessonId = VideoCallData.lessonId;
			var score = VideoCallData.tempScore;

			// Nothing is merged if the profile has no entry for the cached level id.
			if (profileUser.data.levelInfos.ContainsKey(levelId))
			{
				if(!profileUser.data.levelInfos[levelId].lessonFinished.Exists(x => x.Equals(lessonId)))
				{
					profileUser.data.levelInfos[levelId].lessonFinished.Add(lessonId);
					// lessonId is nulled after the first insert, but the local copy taken above is
					// still used for the score insert below.
					VideoCallData.lessonId = null;
				}
					
				if(!profileUser.data.levelInfos[levelId].lessonPoints.ContainsKey(lessonId))
				{
					// Resetting tempScore to -1 stops a later call from merging the same result
					// again.
					profileUser.data.levelInfos[levelId].lessonPoints.Add(lessonId, score);
					VideoCallData.lessonId = null;
					VideoCallData.tempScore = -1.0f;
				}
			}
		}
	}

	public bool IsCategoryTypeExist(int typeNumber) {
		// True only for a successful category response that contains an entry of the given type.
		if(this.dataCategories != null &&
		this.dataCategories.resultCode == 1 &&
		this.dataCategories.data != null &&
		this.dataCategories.data.Count > 0 && 
		this.dataCategories.data.Exists(x => x.categoryType == typeNumber))
		{
			return true;
		}
		return false;
	}

	bool CanUseProfileInfoCache() {
		// A cached profile is reused only when its last response reported resultCode 1.
		if(this.profileUser != null &&
		this.profileUser.resultCode == 1) {
			return true;
		}
		return false;
	}

	void SetProfileInfoCache() {
		// Creates an empty object only when none exists and never replaces existing data; the same
		// holds for the two methods below.
		if(this.profileUser == null) {
			this.profileUser = new ProfileUser();
		}
	}

	void SetProductInfoCache() {
		if(this.dataHome == null) {
			this.dataHome = new DataHome();
		}
	}

	void SetMathProductInfoCache() {
		if(this.dataLevelMath == null) {
			this.dataLevelMath = new DataLevelMath();
		}
	}

	bool CanUseLevelInfoCache(int currentLevelId = -1) {
		// The default of -1 always gives false. Otherwise the cache matches only when its first
		// unit's levelId equals the requested id.
		if(currentLevelId > 0) {
			if(this.dataUnit != null && this.dataUnit.data != null && this.dataUnit.data.Count > 0)
			{
				var info = this.dataUnit.data[0].info;
				if(currentLevelId == info.levelId)
				{
					return true;
				}
			}
		}
		return false;
	}

	bool CanUseLevelInfoMathCache(string currentLevelIdString = "") {

		int currentLevelId = -1;

		// An empty or non-numeric string fails to parse and gives false.
		if(Int32.TryParse(currentLevelIdString, out currentLevelId)) {
			if(currentLevelId > 0) {
			if(this.dataUnitMath != null && this.dataUnitMath.data != null && this.dataUnitMath.data.Count > 0)
			{
				var info = this.dataUnitMath.data[0].info;
				if(currentLevelId == info.levelId)
				{
					return true;
				}
			}
		}
		}

		return false;
	}

	bool CanUseCourseInfoCache(int currentLevelId = -1) {
		if(currentLevelId > 0) {
			if(this.allUnit != null && this.allUnit.data != null && this.allUnit.data.Count > 0)
			{
				var info = this.allUnit.data[0].info;
				if(currentLevelId == info.levelId)
				{
					return true;
				}
			}
		}
		return false;
	}

	bool CanUseCategoryV2Cache(int currentLevelId = -1) {
		// Unlike the unit caches, this compares against the levelId stored on the category
		// response itself.
		if(currentLevelId > 0 && this.dataCategories != null && dataCategories.resultCode == 1 && currentLevelId == dataCategories.levelId) {
			if(this.dataCategories.data != null && this.dataCategories.data.Count > 0)
			{
				return true;
			}
		}
		return false;
	}

	bool IsCurrentLevelAndWeekValid() {
		if(this.weekIndexByLevel != null && this.weekIndexByLevel.resultCode == 1 && this.weekIndexByLevel.data != null)
		{
			var levelIdValue = this.weekIndexByLevel.data.levelId;

			var weekIndexValue = this.weekIndexByLevel.data.weekIndex;

			// The week index counts as valid only when both levelId and weekIndex are present.
			if(levelIdValue != null && weekIndexValue != null)
			{
				return true;
			}
		}
		return false;
	}

	bool IsAllUnitValid() {
		if(this.allUnit != null && this.allUnit.data != null && this.allUnit.data.Count > 0)
		{
			return true;
		}
		return false;
	}

	bool IsAllUnitBelongToCurrentLevel() {
		// weekIndexByLevel.data and allUnit.data[0] must exist; GetUnfinishedLesson checks both
		// before this runs.
		if(this.weekIndexByLevel.data.levelId == this.allUnit.data[0].info.levelId)
		{
			return true;
		}
		return false;
	}

	public bool IsNewClassProfile() {
		if(profileUser.data == null)
		{
			return true;
		}
		else
		{
			if(profileUser.data.levelInfosClass == null || profileUser.data.levelInfosClass.Count == 0)
			{
				return true;
			}
		}
		return false;
	}

	bool IsLevelExistInProfile(string levelId) {
		// A new class profile has no levels, so every level counts as absent.
		if(IsNewClassProfile())
		{
			return false;
		}

		if(profileUser.data.levelInfosClass.ContainsKey(levelId))
		{
			return true;
		}
		return false;
	}

	Lesson IsCurrentWeekHasUnfinishedLesson() {
		
		// Finds the unit for the current week index. If its level has no progress entry, it
		// returns the first lesson; otherwise it returns the first lesson not in lessonFinished.
		// Example: lessons 10, 11 and 12 with finished ["10"] give lesson 11.
		if(IsAllUnitBelongToCurrentLevel())
		{
			var week = this.allUnit.data.FirstOrDefault(x => weekIndexByLevel.data.weekIndex == x.info.weekIndex);
			if(week != null)
			{
				var levelIdString = week.info.levelId.ToString();
				if(week.lessons != null && week.lessons.Count > 0)
				{
					
					if(!IsLevelExistInProfile(levelIdString))
					{
						return week.lessons[0];
					}
					else
					{	
						var lessonFinished = profileUser.data.levelInfosClass[levelIdString].lessonFinished;

						// lessonFinished holds ids as strings, so lesson ids are converted before
						// the comparison.
						if(week.lessons.Any(n => !lessonFinished.Contains(n.id.ToString())))
						{
							// For level 124 week 0 without a VIP class, lessons listed in
							// listPartLock are skipped, so the result can be null even though
							// unfinished lessons exist.
							if (IsVIPClass() || week.info.levelId != 124 || week.info.weekIndex != 0)
                            {
								return week.lessons.FirstOrDefault(m => !lessonFinished.Contains(m.id.ToString()));
							}
                            else
                            {
								return week.lessons.FirstOrDefault(m => !lessonFinished.Contains(m.id.ToString()) && !DataManager.Instance.ixtaNixConfig.listPartLock.Contains(m.id.ToString()));
							}
						}
					}
				} 
			}
		}
		
		return null;
	}

	Lesson IsAllUnitHasUnfinishedLesson() {
		// Fallback that walks every unit in list order up to and including the current week. The
		// first unit with an unfinished lesson decides the result, even when the lock filter
		// leaves it null.
		if(IsAllUnitBelongToCurrentLevel())
		{	
			var levelIdString = this.allUnit.data[0].info.levelId.ToString();
			if(!IsLevelExistInProfile(levelIdString))
			{
				return this.allUnit.data[0].lessons[0];
			}
			else
			{
				var lessonFinished = this.profileUser.data.levelInfosClass[levelIdString].lessonFinished;
				foreach(var data in this.allUnit.data)
				{
					if(data.info.weekIndex <= weekIndexByLevel.data.weekIndex)
					{
						if(data.lessons != null && data.lessons.Count > 0)
						{	
							if(data.lessons.Any(n => (!lessonFinished.Contains(n.id.ToString()))))
							{
								if (IsVIPClass() || data.info.levelId != 124 || data.info.weekIndex != 0)
                                {
									return data.lessons.FirstOrDefault(m => !lessonFinished.Contains(m.id.ToString()));
								}
                                else
                                {
									return data.lessons.FirstOrDefault(m => !lessonFinished.Contains(m.id.ToString()) && !DataManager.Instance.ixtaNixConfig.listPartLock.Contains(m.id.ToString()));
								}
							} 
						} 
					}
				}
			}
		}
		return null;	
	}

	public Lesson GetUnfinishedLesson() {
		// Checks the current week first and then earlier weeks. Returns null when either cache is
		// invalid or nothing is unfinished.
		var isCurrentLevelValid = IsCurrentLevelAndWeekValid();
		var isAllUnitValid = IsAllUnitValid();
		Lesson result = null;
		if(isCurrentLevelValid && isAllUnitValid)
		{	
			result = IsCurrentWeekHasUnfinishedLesson();
			if(result == null)
			{
				result = IsAllUnitHasUnfinishedLesson();
			}	
		}
		return result;
	}

	public int GetLessonPointClass(string lessonIdString) {
		var result = 0;
		if(!IsNewClassProfile())
		{
			// The level comes from DataManager rather than the profile, so scores are read for
			// that level only.
			var levelId = DataManager.Instance.getIdLevel().ToString();
			if(profileUser.data.levelInfosClass.ContainsKey(levelId) && 
			profileUser.data.levelInfosClass[levelId].lessonPoints.ContainsKey(lessonIdString))
			{
				// RoundToInt rounds halves to even. Example: 87.5 gives 88 and 86.5 gives 86.
				result = Mathf.RoundToInt(profileUser.data.levelInfosClass[levelId].lessonPoints[lessonIdString]);
			}
		}
		return result;
	}

	public int GetPartPointClass(string partIdString) {
		var result = 0;
		if(!IsNewClassProfile())
		{
			var levelId = DataManager.Instance.getIdLevel().ToString();
			if(profileUser.data.levelInfosClass.ContainsKey(levelId) && 
			profileUser.data.levelInfosClass[levelId].partPoints.ContainsKey(partIdString))
			{
				// Missing entries give 0, so a score of 0 cannot be told apart from "no score";
				// HasPartPointClass makes that distinction.
				result = Mathf.RoundToInt(profileUser.data.levelInfosClass[levelId].partPoints[partIdString]);
			}
		}
		return result;
	}

	public bool HasPartPointClass(string partIdString) {
		if(!IsNewClassProfile())
		{
			var levelId = DataManager.Instance.getIdLevel().ToString();
			if(profileUser.data.levelInfosClass.ContainsKey(levelId) && 
			profileUser.data.levelInfosClass[levelId].partPoints.ContainsKey(partIdString))
			{
				return true;
			}
		}
		return false;
	}

	public bool CanOpenLessonWithUnfinishedBabiCall() {
		// Requires the current home lesson to be valid and to match the part data that is loaded.
		if (
			DataManager.Instance._homeLessonCurrent != null 
			&& DataManager.Instance._homeLessonCurrent.IsInformationValid()
			&& dataPart != null 
			&& dataPart.parts != null 
			&& dataPart.parts.Count > 0 
			&& DataManager.Instance._homeLessonCurrent._id == dataPart.info.id) {
            // Only the parts that isJalnenixCall marks by index are checked; one such part without
            // a score is enough to return true.
            for (int j = 0; j < dataPart.parts.Count; j++) {
				if (IxtaNix.DEFINE.isJalnenixCall(j))
                {
					if (!HasPartPointClass(dataPart.parts[j].id.ToString())) {
						return true;
					}
				}
			}
		}
		return false;
	}

	bool IsTablet()
    {
		// Always false; device type is read through IsIpadAndTabletDevice instead.
		return false;
	}

	public bool IsIpadAndTabletDevice()
    {
		return isIpadAndTablet;
	}

	public bool IsCompleteLessonClass(string lessonIdString = "") {
		// An empty id gives false. Otherwise completion is checked in the current DataManager
		// level's class entry.
		if(!String.IsNullOrEmpty(lessonIdString))
		{
			var levelId = DataManager.Instance.getIdLevel().ToString();
			if(this.IsLevelExistInProfile(levelId) && this.profileUser.data.levelInfosClass[levelId].lessonFinished.Contains(lessonIdString))
			{
				return true;
			}
		}
		return false;
	}
}
