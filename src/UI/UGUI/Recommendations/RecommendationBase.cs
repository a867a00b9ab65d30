/*
 * Generic base for each recommendation asset. CanShowRecommendation asks the subclass to build
 * details, then checks every configured condition. ShowRecommendation passes those details to the
 * panel that Initialize found. The calls must run in the order Initialize, CanShowRecommendation,
 * ShowRecommendation, because the earlier calls fill in the panel reference and the details.
 */
using System;
using System.Linq;
using UnityEngine;

namespace UI.UGUI.Recommendations {
    public abstract class RecommendationBase<TRecommendationDetails> : ScriptableObject, IRecommendation<TRecommendationDetails> where TRecommendationDetails : IRecommendationDetails, new() {
        [SerializeField]
        private RecommendationConditionConfig[] conditions = new RecommendationConditionConfig[0];
        [SerializeField]
        private int priority;
        private Action savedCallback;
        private IRecommendationPanel<TRecommendationDetails> targetPanel;
        private TRecommendationDetails recommendationDetails;
        public int Priority {
            get {
                return priority;
            }
        }
        public virtual bool Showed { get; set; }
        public TRecommendationDetails RecommendationDetails {
            get {
                // Creates default details on first use, so a panel gets an object even when the
                // subclass never assigned one.
                if (recommendationDetails == null) {
                    recommendationDetails = new TRecommendationDetails();
                }
                return recommendationDetails;
            }
            protected set {
                recommendationDetails = value;
            }
        }
        /// <summary>
        /// Takes the first MonoBehaviour on the panel object that implements the matching panel
        /// interface. If none does, targetPanel stays unset.
        /// </summary>
        public void Initialize(GameObject targetPanel) {
            var targetPanelBehaviours = targetPanel.GetComponents<MonoBehaviour>();
            foreach (var behaviour in targetPanelBehaviours) {
                if (behaviour is IRecommendationPanel<TRecommendationDetails>) {
                    this.targetPanel = (IRecommendationPanel<TRecommendationDetails>)behaviour;
                    return;
                }
            }
        }
        public void ShowRecommendation(Action onRecommendationPanelClosed) {
            savedCallback = onRecommendationPanelClosed;
            targetPanel.OnRecommendationPanelClosed += OnRecommendationPanelClosed;
            targetPanel.ShowPanel(RecommendationDetails);
        }
        /// <summary>
        /// Details are built first, so the conditions are only checked when there is something to
        /// show. An empty conditions array passes.
        /// </summary>
        public bool CanShowRecommendation() {
            if (TrySetRecomendationDetails()) {
                return conditions.All(condition => condition.ConditionPerformed());
            }
            return false;
        }
        protected abstract bool TrySetRecomendationDetails();
        /// <summary>
        /// The handler unsubscribes after running the callback, so each ShowRecommendation call
        /// gets exactly one close notification.
        /// </summary>
        private void OnRecommendationPanelClosed() {
            savedCallback?.Invoke();
            targetPanel.OnRecommendationPanelClosed -= OnRecommendationPanelClosed;
        }
        public void UpdateTargetPanel() {
            if (targetPanel is IUpdatedRecommendationPanel<TRecommendationDetails> updatedRecommendationPanel) {
                updatedRecommendationPanel.UpdatePanel(RecommendationDetails);
            }
        }
    }
}
