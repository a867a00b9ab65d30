/*
 * Callback shapes for request, result and error notifications. The contravariant `in` parameters
 * let a handler written for a base request or result type also handle derived ones.
 */
namespace PlayFab.Events {
	public partial class PlayFabEvents {
		public delegate void PlayFabErrorEvent (PlayFab.SharedModels.PlayFabRequestCommon request, PlayFabError error);
		public delegate void PlayFabRequestEvent<in TRequest> (TRequest request) where TRequest : PlayFab.SharedModels.PlayFabRequestCommon;
		public delegate void PlayFabResultEvent<in TResult> (TResult result) where TResult : PlayFab.SharedModels.PlayFabResultCommon;

	}

}
