/*
 * Server results the client reacts to: each request has an on... value for success and most have
 * an error... value for failure; onStageInfo and the friend-sync steps have none.
 */
namespace Server
{
    // Each name is the method that receives the event.
    public enum Event
    {
        onCheckVersion, errorVersionCheck, onLoginComplete, errorLogin, onStageInfo,
        onFriendSyncBegin, onFriendSyncNext, onFriendSyncComplete, onLinkFacebook, errorLinkFacebook,
        onMailGet, errorMailGet, onMailClaim, errorMailClaim, onRewardGet, errorRewardGet, onRewardClaim, errorRewardClaim,
        onNoticeGet, errorNoticeGet, onCheckAd, errorCheckAd, onPlayAd, errorPlayAd,
        onAchieveComplete, errorAchieveComplete, onAchieveClaim, errorAchieveClaim
    }
}
