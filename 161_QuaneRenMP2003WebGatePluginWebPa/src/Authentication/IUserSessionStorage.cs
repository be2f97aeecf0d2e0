/*
 * Contract for a store of authenticated user sessions that can be reached by session GUID or by
 * integer user identifier: Register creates a session, IsRegistered, CheckUserSessionByIdentifier
 * and TryGetSession query it, and Unregister removes it.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication
{
    using System;

    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;

    public interface IUserSessionStorage
    {
        Boolean IsRegistered(UserSession userSession);

        Boolean IsRegistered(Guid sessionGuid);

        Boolean CheckUserSessionByIdentifier(Int32 userIdentifier);

        UserSession Register(Int32 userIdentifier);

        Boolean TryGetSession(Guid sessionGuid, out UserSession userSession);

        Boolean TryGetSession(Int32 userIdentifier, out UserSession userSession);

        Boolean Unregister(UserSession userSession);

        Boolean Unregister(Int32 userIdentifier);
    }
}
