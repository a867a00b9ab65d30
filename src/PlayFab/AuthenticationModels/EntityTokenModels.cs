/*
 * Serializable request and response shapes for getting an entity token: the request names an
 * EntityKey, and the response returns that key with the token string and an optional expiry time.
 */
using System;

namespace PlayFab.AuthenticationModels
{
    [Serializable]
    public class EntityKey
    {
        public string Id;
        public string Type;
    }

    [Serializable]
    public class GetEntityTokenRequest : PlayFab.SharedModels.PlayFabRequestCommon
    {
        public EntityKey Entity;
    }

    [Serializable]
    public class GetEntityTokenResponse : PlayFab.SharedModels.PlayFabResultCommon
    {
        /// <summary>
        /// The entity the returned token was issued for.
        /// </summary>
        public EntityKey Entity;
        public string EntityToken;
        /// <summary>
        /// timestamp when the token expires
        /// </summary>
        public DateTime? TokenExpiration;
    }
}
