/*
 * Declares interfaces, delegates and enums for the Google Play Games plugin. Some describe results
 * and callbacks of the Android Gms API. Others are client hooks for platform configuration, tokens
 * and player stats. The rest are BasicApi types for leaderboards, events, multiplayer matches and
 * Nearby messaging. None has a body, so implementations come from other code.
 */
using System;
using System.Collections.Generic;
using Com.Google.Android.Gms.Common.Api;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
}
namespace Com.Google.Android.Gms.Common.Api
{
	/// <summary>
	/// The constraint ties the callback's result type to Result, so any R offers getStatus.
	/// </summary>
	public interface ResultCallback<R> where R : Result
	{
		void onResult(R result);
	}
}
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats_LoadPlayerStatsResult : Result
    {
        PlayerStats getPlayerStats();
    }
}
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient apiClient, bool forceReload);
    }
}
namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient();

        /// <summary>
        /// Results arrive through the callback as a status code paired with player stats rather
        /// than as a return value, and the api client is passed as a native pointer.
        /// </summary>
        void GetPlayerStats(IntPtr apiClient, Action<CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);
    }
}
namespace GooglePlayGames
{
    internal interface TokenClient
    {
        string GetEmail();

        string GetAccessToken();

        /// <summary>
        /// This and GetIdToken take a server client id, unlike the email and access-token getters.
        /// </summary>
        string GetAuthorizationCode(string serverClientId);

        string GetIdToken(string serverClientId);
    }
}
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        /// <summary>
        /// ReadCacheOrNetwork is the first member and so the default value of DataSource.
        /// </summary>
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Numbering starts at 1, so default(LeaderboardCollection), which is 0, names no member.
        /// The same holds for the enums below that start at 1.
        /// </summary>
        Public = 1,
        Social
    }
}
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered
    }
}
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Values run in declaration order: Daily 1, Weekly 2, AllTime 3.
        /// </summary>
        Daily = 1,
        Weekly,
        AllTime
    }
}
namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed
    }
}
namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// The step count is unsigned, so a negative increment cannot be passed.
        /// </summary>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IDiscoveryListener
    {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// A lost endpoint is reported only by its id, while a found one comes with full
        /// EndpointDetails.
        /// </summary>
        void OnEndpointLost(string lostEndpointId);
    }
}
namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IMessageListener
    {
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
