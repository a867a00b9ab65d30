using System;
using System.Collections.Generic;
using Core.Quests;
using PlayFab;
using PlayFab.ClientModels;
using Quests;
using UnityEngine;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// The player's quests, kept by the back end in read-only data ("quests") and read again with
    /// it. The progress each quest made since the last read is collected in ChangedQuests until the
    /// reward window takes it. Rewards are claimed and quests replaced through cloud script.
    /// </summary>
    public class PlayFabQuestsCtrl : MonoBehaviour
    {
        public const string READ_ONLY_DATA_CODE_QUESTS = "quests";

        public static PlayFabQuestsCtrl Instance { get; private set; }

        [SerializeField]
        private int levelToActivateQuests;

        public int LevelToActivateQuests => levelToActivateQuests;

        public InGameQuestsInfo InGameQuestsInfo { get; private set; }

        /// <summary>Progress gained since it was last taken, by quest id.</summary>
        public Dictionary<string, int> ChangedQuests { get; } = new Dictionary<string, int>();

        public Action OnQuestsGetted;
        public Action OnBeginClaimReward;
        public Action OnFinishClaimReward;
        /// <summary>A reward granted: its type and amount.</summary>
        public Action<string, int> OnReceivedReward;

        /// <summary>The next replacement of a quest costs nothing.</summary>
        public bool IsFreeChangeQuest
        {
            get
            {
                var costs = InGameQuestsInfo?.replaceCost;
                if (costs == null || costs.Length == 0)
                    return InGameQuestsInfo != null;
                return costs[Mathf.Clamp(InGameQuestsInfo.changeCount, 0, costs.Length - 1)] == 0;
            }
        }

        private void Awake()
        {
            Instance = this;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        private void OnDestroy()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            if (Instance == this)
                Instance = null;
        }

        private void OnLogOut()
        {
            InGameQuestsInfo = null;
            ChangedQuests.Clear();
        }

        private void OnUpdateReadOnlyData()
        {
            if (!PlayFabUserInfoCtrl.userReadOnlyData.TryGetValue(READ_ONLY_DATA_CODE_QUESTS, out var record) || string.IsNullOrEmpty(record.Value))
                return;

            var newInfo = InGameQuestsInfo.Deserialize(record.Value);
            if (newInfo.IsEqualQuests(InGameQuestsInfo))
            {
                InGameQuestsInfo = newInfo;
                return;
            }

            CollectProgress(InGameQuestsInfo, newInfo);
            InGameQuestsInfo = newInfo;
            OnQuestsGetted?.Invoke();
        }

        private void CollectProgress(InGameQuestsInfo oldInfo, InGameQuestsInfo newInfo)
        {
            if (oldInfo?.quests == null || newInfo.quests == null)
                return;

            foreach (var quest in newInfo.quests)
            {
                var oldQuest = Array.Find(oldInfo.quests, old => old.id == quest.id);
                if (oldQuest == null)
                    continue;
                var gained = (int)(QuestsHelper.CalculateQuestCurrentProgress(quest) - QuestsHelper.CalculateQuestCurrentProgress(oldQuest));
                if (gained <= 0)
                    continue;
                ChangedQuests.TryGetValue(quest.id, out var earlier);
                ChangedQuests[quest.id] = earlier + gained;
            }
        }

        /// <summary>
        /// Claims the reward of a finished quest; each reward granted is announced, then the
        /// player's data is read again.
        /// </summary>
        public void SendClaimReward(string questId)
        {
            var quest = QuestsHelper.GetQuest(questId);
            OnBeginClaimReward?.Invoke();

            CallQuestScript("claimQuestReward", questId, granted =>
            {
                if (granted && quest != null)
                {
                    foreach (var reward in quest.levels[quest.level].reward)
                        OnReceivedReward?.Invoke(reward.type, reward.value);
                }
                OnFinishClaimReward?.Invoke();
            });
        }

        /// <summary>Replaces a quest with a new one, paying the replacement's cost when it is not free.</summary>
        public void ReplaceQuest(string questId)
        {
            CallQuestScript("replaceQuest", questId, null);
        }

        private void CallQuestScript(string functionName, string questId, Action<bool> callBack)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = functionName,
                FunctionParameter = new { questId }
            };
            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                if (!result.IsStatusOk())
                {
                    Core.Debug.LogErrorPlayFab(functionName + ": " + (result.Error?.Message ?? Convert.ToString(result.FunctionResult)));
                    callBack?.Invoke(false);
                    return;
                }
                PlayFabUserInfoCtrl.UpdateUserInfo(updated => callBack?.Invoke(true));
            }, error =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack?.Invoke(false);
            });
        }
    }
}
