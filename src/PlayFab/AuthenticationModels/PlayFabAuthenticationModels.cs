/*
 * Serializable request and response for an entity token: the request names an entity by Id and
 * Type, and the response returns the entity, the token and an optional expiry.
 */
using System;
using PlayFab.SharedModels;

namespace PlayFab.AuthenticationModels
{
    [Serializable]
    public class EntityKey
    {
        public string Id;
        public string Type;
    }

    [Serializable]
    public class GetEntityTokenRequest : PlayFabRequestCommon
    {
        public EntityKey Entity;
    }

    [Serializable]
    public class GetEntityTokenResponse : PlayFabResultCommon
    {
        public EntityKey Entity;
        public string EntityToken;
        public DateTime? TokenExpiration;
    }
}
