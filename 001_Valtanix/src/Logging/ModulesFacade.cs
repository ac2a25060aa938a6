/*
 * Declares contracts only (interfaces, enums and delegates, no method bodies) for logger
 * configuration, a native store, a plugin bundle, a state service, an item and currency store, and
 * UI elements, spread over several namespaces. IPluginsService gathers the per-feature plugin
 * interfaces through get-only properties. The purchase record type Native.IPurchaseArgs is shared
 * by INativeStoreService's success events, IStoreNative.PurchaseSucceeded and
 * IStoreService.InAppItemPurchaseSuccess. Five interfaces carry a ServiceTypeKey attribute; all
 * but INativeStoreService also name a DefaultType string.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Valtanix.FilteredLogger.Config;
using Valtanix.Initialization;

namespace Valtanix.Logging
{
    /// <summary>
    /// TypeKey and DefaultType are plain strings, so the compiler never checks that the named type
    /// exists, and renaming that class leaves a stale name here.
    /// FailCoreInitializationOnServiceInitializationFail is set to true here, as on IStateService
    /// and IStoreService. IPluginsService applies the same attribute with no arguments, and
    /// INativeStoreService does not apply it.
    /// </summary>
    [ServiceTypeKey(TypeKey = "servicesFacade/servicesConfig/loggerConfiguratorServiceType", DefaultType = "Valtanix.FilteredLoggerConfigurator.LoggerConfiguratorService")]
    [ServiceInitializationConfiguration(FailCoreInitializationOnServiceInitializationFail = true)]
    public interface ILoggerConfiguratorService : IAsyncCoreService
    {
        /// <summary>
        /// Get-only, so consumers cannot swap the output configuration through this interface,
        /// though they may still change state inside the returned object.
        /// </summary>
        ILoggerOutputConfig LoggerOutputConfig { get; }
    }
}

namespace Valtanix.Native
{
    /// <summary>
    /// Carries a TypeKey with no DefaultType; it is the only keyed service here without one.
    /// </summary>
    [ServiceTypeKey(TypeKey = "servicesFacade/servicesConfig/storeNativeServiceType")]
    public interface INativeStoreService : IAsyncCoreService
    {
        /// <summary>
        /// QueryInventory, RestorePurchases, Purchase and Consume return void and take no callback,
        /// so callers learn outcomes from these success and failure events or by querying state
        /// afterwards.
        /// </summary>
        event Action InitPurchasesSucceeded;
        event Action InitPurchasesFailed;
        event Action QueryInventorySucceeded;
        event Action QueryInventoryFailed;
        /// <summary>
        /// Restore is the only operation here that has a Started event as well as its Succeeded and
        /// Failed pair.
        /// </summary>
        event Action RestorePurchasesStarted;
        event Action RestorePurchasesSucceeded;
        event Action RestorePurchasesFailed;
        /// <summary>
        /// Success events hand over the full IPurchaseArgs, while PurchaseFailed and ConsumeFailed
        /// carry only a string, so failure handlers get no ProductInfo or PurchaseToken.
        /// </summary>
        event Action<IPurchaseArgs> PurchaseSucceeded;
        event Action<string> PurchaseFailed;
        event Action<IPurchaseArgs> ConsumeSucceeded;
        event Action<string> ConsumeFailed;
        /// <summary>
        /// SubscriptionStarted passes IPurchaseArgs but SubscriptionEnded passes a string.
        /// IStoreNative declares a same-named SubscriptionStarted as Action&lt;string&gt;, so one
        /// handler method cannot serve both.
        /// </summary>
        event Action<IPurchaseArgs> SubscriptionStarted;
        event Action<string> SubscriptionEnded;

        /// <summary>
        /// Only a count is exposed; no member enumerates product ids, so iteration has to go
        /// through the ids the caller passed to SetupProductIds.
        /// </summary>
        int ProductCount { get; }

        /// <summary>
        /// The three arguments are IEnumerable&lt;string&gt;, so an implementation may enumerate
        /// them lazily or more than once. A one-shot iterator or deferred query can give different
        /// contents on each pass, while an array or list does not.
        /// </summary>
        void SetupProductIds(IEnumerable<string> ids, IEnumerable<string> nonConsumables, IEnumerable<string> subscriptions);
        void QueryInventory();
        void RestorePurchases();
        /// <summary>
        /// The parameterless overload leaves the consume decision to the implementation; this one
        /// states it explicitly.
        /// </summary>
        void RestorePurchases(bool shouldConsume);
        void RestoreCachedSubscriptions();
        void Purchase(string productId);
        bool IsPurchased(string productId);
        bool IsConsumable(string productId);
        void Consume(string productId);
        void ConsumeAll();
        /// <summary>
        /// Try pattern: productInfo is meaningful only when the method returns true, and callers
        /// should test the result before reading it.
        /// </summary>
        bool TryGetProductInfo(string productId, out IProductInfo productInfo);
        bool TryGetPrice(string productId, out string price);
        /// <summary>
        /// The amount comes out as text here, whereas IProductInfo.PriceAmount is a double. Code
        /// that needs arithmetic can read PriceAmount through TryGetProductInfo instead of parsing
        /// this string.
        /// </summary>
        bool TryGetPriceAmount(string productId, out string amount);
        bool TryGetCurrencyCode(string productId, out string code);
        /// <summary>
        /// Returns a sequence rather than a single record, so one product id may map to several
        /// purchase records, or to none.
        /// </summary>
        IEnumerable<IPurchaseArgs> GetPurchases(string productId);
    }

    /// <summary>
    /// None is 0, so it is the value of an unassigned ProductType field and of
    /// default(ProductType).
    /// </summary>
    public enum ProductType
    {
        None,
        Consumable,
        Nonconsumable,
        Subscription
    }

    /// <summary>
    /// Price is display text, while PriceAmount (double) and CurrencyCode hold the same price split
    /// into number and currency, so formatting and arithmetic read different members.
    /// </summary>
    public interface IProductInfo
    {
        string ProductId { get; }
        string Price { get; }
        double PriceAmount { get; }
        string CurrencyCode { get; }
        ProductType Type { get; }
    }

    /// <summary>
    /// Same name as Valtanix.Plugins.SubscriptionTrialState, but the zero member here is Unknown
    /// where that enum has WaitingForServer. Qualify the name wherever both namespaces are
    /// imported.
    /// </summary>
    public enum SubscriptionTrialState
    {
        Unknown,
        Active,
        Used
    }

    public interface ISubscriptionInfo
    {
        DateTime ExpiryDate { get; }
        bool Active { get; }
        /// <summary>
        /// Unqualified, so this resolves to Valtanix.Native.SubscriptionTrialState in the same
        /// namespace, not the Plugins enum of the same name.
        /// </summary>
        SubscriptionTrialState TrialState { get; }
        string PreviousPurchaseToken { get; }
    }

    public interface IPurchaseArgs
    {
        /// <summary>
        /// Obsolete with its error flag set to true, so any code reading ProductId through this
        /// interface fails to compile. The id is read as ProductInfo.ProductId instead.
        /// </summary>
        [Obsolete("Now contained in the ProductInfo property.", true)] string ProductId { get; }
        IProductInfo ProductInfo { get; }
        string PurchaseToken { get; }
        bool Restored { get; }
        /// <summary>
        /// BaseCost is a string, unlike the double PriceAmount on IProductInfo.
        /// </summary>
        string BaseCost { get; }
        bool Sandboxed { get; }
        ISubscriptionInfo SubscriptionInfo { get; }
        bool Consumed { get; }
    }

    /// <summary>
    /// Extends IPurchaseArgs, so an args object received from any purchase event can be tested with
    /// an is or as check to reach OriginalJson and Signature.
    /// </summary>
    public interface IAndroidPurchaseArgs : IPurchaseArgs
    {
        string OriginalJson { get; }
        string Signature { get; }
    }
}

namespace Valtanix.Plugins
{
    /// <summary>
    /// Passed to IPluginsService.SetGameState; Gameplay is 0 and is therefore also the default
    /// value.
    /// </summary>
    public enum GameState
    {
        Gameplay,
        MainMenu,
        Store
    }

    /// <summary>
    /// Shares its name with Valtanix.Native.SubscriptionTrialState, so a file importing both
    /// namespaces has to qualify it. The zero members differ: WaitingForServer here, Unknown there.
    /// Active is 1 and Used is 2 in both.
    /// </summary>
    public enum SubscriptionTrialState
    {
        /// <summary>
        /// Because the numeric values line up, an int cast between the two enums maps
        /// WaitingForServer to Unknown (both 0), Active to Active (1) and Used to Used (2).
        /// </summary>
        WaitingForServer,
        Active,
        Used
    }

    /// <summary>
    /// Unlike the other keyed services here, it derives from ICoreService rather than
    /// IAsyncCoreService.
    /// </summary>
    [ServiceTypeKey(TypeKey = "servicesFacade/servicesConfig/pluginsServiceType", DefaultType = "Valtanix.TestPlugins.PluginsService")]
    [ServiceInitializationConfiguration]
    public interface IPluginsService : ICoreService
    {
        /// <summary>
        /// Store here is IStoreNative from this namespace, which is a separate contract from
        /// Valtanix.Native.INativeStoreService.
        /// </summary>
        Adverts.IAds Ads { get; }
        IStoreNative Store { get; }
        /// <summary>
        /// Sub-service types are written relative to Valtanix.Plugins. Social.ISocial resolves to
        /// Valtanix.Plugins.Social.ISocial, Sys.ISystem to Valtanix.Plugins.Sys.ISystem, and
        /// likewise for each sibling namespace declared below.
        /// </summary>
        Social.ISocial Social { get; }
        Sys.ISystem System { get; }
        PushNotifications.IPushNotification PushNotification { get; }
        LocalNotifications.ILocalNotification LocalNotification { get; }
        Tracking.ITracking Tracking { get; }
        Configuration.IConfig Config { get; }
        GameServices.IGameServices GameServices { get; }
        Privacy.IPrivacy Privacy { get; }

        /// <summary>
        /// C# events do not replay past raises, so a subscriber that attaches to Initialized late
        /// needs this flag to learn that initialization already happened.
        /// </summary>
        bool IsInitialized { get; }

        void SetGameState(GameState gameState);

        event Action Initialized;
        event Action ResetInapps;
    }

    /// <summary>
    /// Identifies items by plain string ids. Its success event uses Native.IPurchaseArgs, written
    /// qualified because Valtanix.Native is not imported; from inside Valtanix.Plugins, Native
    /// resolves to Valtanix.Native.
    /// </summary>
    public interface IStoreNative
    {
        void Initialize();

        void Deinitialize();

        /// <summary>
        /// Ids come in as one array and are checked one at a time with IsItemInitialized.
        /// </summary>
        void InitItems(string[] items);
        bool IsItemInitialized(string itemId);

        void RestoreItems();

        /// <summary>
        /// The consumable flag travels with each purchase call. InitItems takes ids only, so
        /// nothing in this interface records it per item beforehand.
        /// </summary>
        void PurchaseItem(string itemId, bool isConsumable);

        string GetItemFormattedPrice(string itemId);

        string GetItemFormattedPriceWithName(string itemId);

        string GetItemPrice(string itemId);

        void OpenApplicationStorePage(string appId);
        void OpenApplicationStorePage();

        bool IsSubscriptionsActive(string itemId);

        DateTime GetSubscriptionExpirationDate(string itemId);
        /// <summary>
        /// Unqualified, so this returns the enum declared in Valtanix.Plugins, not the Native one
        /// that ISubscriptionInfo uses.
        /// </summary>
        SubscriptionTrialState GetSubscriptionTrialState(string itemId);

        /// <summary>
        /// Error-level Obsolete: subscribing to PurchaseSuccess fails to compile. Handlers move to
        /// PurchaseSucceeded, which passes the item id plus an IPurchaseArgs instead of an id and a
        /// bool.
        /// </summary>
        [Obsolete("PurchaseSuccess is obsolete. Use PurchaseSucceeded instead.", true)] event Action<string, bool> PurchaseSuccess;
        event Action<string, Native.IPurchaseArgs> PurchaseSucceeded;
        /// <summary>
        /// Failure carries only the item id string, with no purchase args.
        /// </summary>
        event Action<string> PurchaseFail;

        event Action RestoreSuccess;
        event Action RestoreFail;

        event Action InitItemsSuccess;
        event Action InitItemsFail;

        event Action<string> SubscriptionStarted;
        event Action<string> SubscriptionStopped;
    }
}

namespace Valtanix.Plugins.Adverts
{
    /// <summary>
    /// Values are laid out as two rows of three. For a value v, v / 3 gives the row (0 bottom, 1
    /// top) and v % 3 gives the column. For TopRight, 5 / 3 = 1 (top) and 5 % 3 = 2 (right).
    /// </summary>
    public enum BannerPlacement
    {
        BottomLeft = 0,
        BottomCenter = 1,
        BottomRight = 2,
        TopLeft = 3,
        TopCenter = 4,
        TopRight = 5
    }

    public interface IAdInfo
    {
        string ProviderId { get; }
        string Variant { get; }
        bool WasClicked { get; }
    }

    public interface IAds
    {
        IBanner Banner { get; }
        IInterstitial Interstitial { get; }
        IVideo Video { get; }
        IInteractiveIcons InteractiveIcons { get; }

        /// <summary>
        /// The only property in these declarations that has a setter; every other property here is
        /// get-only.
        /// </summary>
        bool IsBackgroundAdActive { get; set; }

        void Initialize();
        void Deinitialize();
        void BlockAdsAfterInapp();
    }

    public interface IBanner
    {
        string ShownVariant { get; }

        bool IsShown { get; }

        event Action<string> BannerShowSuccess;
        event Action<string> BannerShowFail;
        event Action BannerHide;

        /// <summary>
        /// C# compiles default parameter values into each call site. Changing the null variant or
        /// BottomCenter default here only affects callers after they are recompiled.
        /// </summary>
        void Show(string variant = null, BannerPlacement bannerPlacement = BannerPlacement.BottomCenter);

        void Hide();

        void Initialize();

        void Deinitialize();
    }

    public interface IInteractiveIcons
    {
        /// <summary>
        /// A list, unlike the single ShownVariant on IBanner and IInterstitial, so several icon
        /// variants can be reported as shown at once.
        /// </summary>
        List<string> ShownVariants { get; }

        bool IsShown { get; }

        event Action<string> IconsShown;
        event Action<string> IconsHidden;

        bool IsAvailable();

        void RegisterSceneInteractiveIcon(int iconId);
        /// <summary>
        /// Unregistering takes a timeToHide delay that registering does not.
        /// </summary>
        void UnegisterSceneInteractiveIcon(int iconId, float timeToHide);

        void RegisterInteractiveIconPlacement(int xPos, int yPos, int size);
        /// <summary>
        /// Placements are registered with a size but unregistered by xPos and yPos alone, so the
        /// position is what identifies a placement on removal.
        /// </summary>
        void UnregisterInteractiveIconPlacement(int xPos, int yPos, float timeToHide);

        /// <summary>
        /// Written as UnityEngine.GameObject because UnityEngine is not imported; Texture2D and
        /// Vector2 are qualified the same way further down.
        /// </summary>
        void InitializeCoreUIInteractiveIcon(UnityEngine.GameObject gameObject);

        void Show(string variant);

        void Hide(string variant);

        void Initialize();

        void Deinitialize();
    }

    public interface IInterstitial
    {
        IAdInfo LastShown { get; }
        string ShownVariant { get; }
        bool IsShown { get; }

        event Action<string> InterstitialWillShow;
        event Action<string> InterstitialShowFail;
        event Action<string> InterstitialHide;

        void Show(string variant = null);
        /// <summary>
        /// Both show methods default variant to null, whereas Cache requires a variant.
        /// </summary>
        void ShowCached(string variant = null);
        void ShowMoreGames();
        /// <summary>
        /// Boolean check that pairs with ShowMoreGames, separate from the variant-based show
        /// methods.
        /// </summary>
        bool IsMoreGamesAvailable();
        void Cache(string variant);

        void Initialize();

        void Deinitialize();
    }

    public interface IVideo
    {
        IAdInfo LastShown { get; }
        string ShownVariant { get; }
        bool IsShowing { get; }

        event Action<string> ShowingStart;
        event Action<string> ShowingSuccess;
        event Action<string> ShowingFail;
        event Action<string> ShowingCancel;
        /// <summary>
        /// Reports a variant id together with its new availability as a bool, matching what
        /// IsAvailable(variant) answers on demand.
        /// </summary>
        event Action<string, bool> AvailabilityChange;

        void Show();
        /// <summary>
        /// Overloads are used here instead of a default parameter. Show() binds to the
        /// parameterless method and Show(null) binds to this one, so the two calls can behave
        /// differently.
        /// </summary>
        void Show(string variant);

        void Cache(string variant);

        bool IsAvailable(string variant);

        void Initialize();

        void Deinitialize();
    }
}

namespace Valtanix.Plugins.Configuration
{
    public interface IConfig
    {
        /// <summary>
        /// Same flag-plus-event pattern as IsInitialized: the flag covers subscribers that attach
        /// after NewConfigDownloaded was raised.
        /// </summary>
        bool IsConfigDownloaded { get; }

        event Action NewConfigDownloaded;

        void Initialize();

        void Deinitialize();

        bool IsInReview();

        /// <summary>
        /// When defaultValue is omitted, null is passed, and that value is baked into the caller at
        /// compile time.
        /// </summary>
        string GetParameter(string key, string defaultValue = null);
    }
}

namespace Valtanix.Plugins.GameServices
{
    /// <summary>
    /// All is 0, and it is the value of an unassigned TimeScope.
    /// </summary>
    public enum TimeScope
    {
        All,
        Today,
        Week
    }

    public interface IGameServices
    {
        event Action LoginSuccess;
        event Action LoginFail;
        event Action LoggedOut;

        void Initialize();

        void Deinitialize();

        bool IsAvailable();

        string GetPlayerName();

        string GetPlayerUniqueId();

        bool IsLoggedIn();

        void ShowAchievements();

        bool IsAchivementCompleted(string achievementId);

        void ReportAchievement(string achievementId, float progressPercentage);
        /// <summary>
        /// Overload resolution follows the argument type. ReportAchievement(id, 50) binds to this
        /// int progressStep overload, while ReportAchievement(id, 50f) binds to the float
        /// progressPercentage one.
        /// </summary>
        void ReportAchievement(string achievementId, int progressStep);
        void ResetAchievements();

        void ShowLeaderboards(TimeScope timeScope);

        void ShowLeaderboard(string leaderboardId);

        /// <summary>
        /// Scores are int, so values above 2,147,483,647 cannot be reported through this method.
        /// </summary>
        void ReportLeaderboardsScore(int score, string leaderboardId);

        void LogIn();

        void LogOut();
    }
}

namespace Valtanix.Plugins.LocalNotifications
{
    public interface ILocalNotification
    {
        /// <summary>
        /// Delivers a Dictionary&lt;string, object&gt;, although ScheduleNotification accepts
        /// parameters as Dictionary&lt;string, string&gt;, so values read back are typed object.
        /// </summary>
        event Action<Dictionary<string, object>> LaunchAfterLocalNotification;

        void Initialize();

        void Deinitialize();

        void RequestNotificationsPermission();

        void ScheduleNotification(string message, DateTime notificationDate);
        void ScheduleNotification(string message, DateTime notificationDate, Dictionary<string, string> parameters);

        void ClearNotifications();
    }
}

namespace Valtanix.Plugins.Privacy
{
    /// <summary>
    /// Values are 0 to 3 in declaration order; Analytics is the default.
    /// </summary>
    public enum ConsentType
    {
        Analytics,
        Iaps,
        Multiplayer,
        Advertisements
    }


    public interface IPrivacy
    {
        /// <summary>
        /// Read this flag when attaching to ConsentsReadyEvent after it may already have been
        /// raised, since the event is not replayed.
        /// </summary>
        bool ConsentsReady { get; }

        /// <summary>
        /// The only consent-specific event, and it carries a bool; other consent types are read
        /// with HasConsent.
        /// </summary>
        event Action<bool> ConsentForMultiplayerEvent;
        event Action ConsentsReadyEvent;


        void Initialize();
        void Deinitialize();

        bool HasConsent(ConsentType consentType);
        void ShowConsent(ConsentType consentType);
    }
}

namespace Valtanix.Plugins.PushNotifications
{
    public interface IPushNotification
    {
        List<Push> Notifications { get; }

        string PushToken { get; }

        /// <summary>
        /// The three strings are positional and unnamed, so their order is the only contract
        /// handlers can rely on.
        /// </summary>
        event Action<string, string, string> NotificationReceived;

        event Action<string> RegisterForPushNotifications;

        /// <summary>
        /// Uses the non-generic IDictionary, the only reason System.Collections is imported among
        /// these declarations.
        /// </summary>
        event Action<IDictionary> LaunchAfterNotificationWithParams;

        void Initialize();

        void Deinitialize();

        void SetNotificationAlert(bool enable);
    }
}

namespace Valtanix.Plugins.Social
{
    /// <summary>
    /// Get is 0 and the default value; the trailing comma after Post is allowed in C# enum
    /// declarations.
    /// </summary>
    public enum HttpMethod
    {
        Get,
        Post,
    }

    public interface IFacebook
    {
        /// <summary>
        /// Initialization and availability are properties here, while login status is the method
        /// IsLoggedIn.
        /// </summary>
        bool IsInitialized { get; }
        bool IsAvailable { get; }

        event Action Initialized;
        event Action<FacebookLoginResult> LoginSuccess;
        event Action LoginFail;
        event Action LogoutSuccess;
        event Action InviteSuccess;
        event Action InviteFail;
        event Action AppRequestSuccess;
        event Action AppRequestFail;
        event Action<string> FacebookUserNameDownloaded;

        void Initialize();
        void Deinitialize();

        bool IsLoggedIn();

        string GetUserId();
        /// <summary>
        /// Returns void, unlike GetUserId; the only string-carrying event on this interface is
        /// FacebookUserNameDownloaded.
        /// </summary>
        void GetUserName();

        /// <summary>
        /// The result arrives through completionHandler as a string plus an object rather than as a
        /// return value.
        /// </summary>
        void AppRequest(string message, string[] to, string data, string title, string[] excludeIds, int maxRecipents, Action<string, object> completionHandler);

        void Login();

        void Logout();

        void Invite(string subject, string inviteMessage, string inviteLink);
        void Invite(string subject, string inviteMessage, string inviteLink, List<string> toFacebookUsers);

        void GraphRequest(string path, HttpMethod httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler);
        void GraphRequest(string path, HttpMethod httpMethod, Action<string, object> completionHandler);
        /// <summary>
        /// Three overloads drop httpMethod and then parameters; every overload takes the
        /// completionHandler.
        /// </summary>
        void GraphRequest(string path, Action<string, object> completionHandler);

        void Share(string subject, string link, string pictureUrl, string shareMessage);
        /// <summary>
        /// Takes the picture as a UnityEngine.Texture2D, where Share takes it as a URL string.
        /// </summary>
        void ShareWithTexture(string subject, string link, UnityEngine.Texture2D picture, string shareMessage);

        void Like();
    }

    public interface IMail
    {
        void Initialize();

        void Deinitialize();

        void ShowComposer(string toAddress, string subject, string text, bool isHtml);

        /// <summary>
        /// Overloads differ only in the fourth parameter. Passing a bool selects the isHtml
        /// version; passing a string selects the imageUrl version.
        /// </summary>
        void ShowComposer(string toAddress, string subject, string text, string imageUrl);
    }

    public interface IRating
    {
        event Action RatingPageOpened;
        event Action RatingSuccess;
        event Action RatingFail;

        void Initialize();

        void Deinitialize();

        bool IsAvailable();

        /// <summary>
        /// The callback defaults to null. The rating events are declared separately on the
        /// interface, so outcomes can be observed either way.
        /// </summary>
        void OpenRatePage(Action<bool> callback = null);
    }

    public interface ISms
    {
        void Initialize();
        void Deinitialize();

        bool IsAvailable();

        bool ShowComposer(string body);

        /// <summary>
        /// Both composer methods return bool, unlike IMail.ShowComposer, which returns void.
        /// </summary>
        bool ShowComposer(string[] recipients, string body);
    }

    /// <summary>
    /// Groups the social channels as get-only properties, alongside its own Initialize and
    /// Deinitialize.
    /// </summary>
    public interface ISocial
    {
        IFacebook Facebook { get; }
        ITwitter Twitter { get; }
        ISms Sms { get; }
        IMail Mail { get; }
        IWhatsapp Whatsapp { get; }
        IRating Rating { get; }

        void Initialize();

        void Deinitialize();

        void OpenSharePanel(string[] messages, string mailTitle, UnityEngine.Vector2 screenPosition);
        /// <summary>
        /// The first overload takes several messages and a screen position; this one takes a single
        /// message with a texture.
        /// </summary>
        void OpenSharePanel(string message, UnityEngine.Texture2D texture, string mailTitle);
    }

    public interface ITwitter
    {
        event Action<string> FollowSuccess;
        event Action<string> FollowFail;

        event Action<string, bool> FollowCheckSuccess;
        event Action<string> FollowCheckFail;

        void Initialize();

        void Deinitialize();

        bool CanTweet();

        void Tweet(string status);
        void Tweet(string status, string pathToImage);
        void Tweet(string status, string pathToImage, string link);
        void TweetWithImageUrl(string status, string urlToImage, string link);

        /// <param name="twitterUser">without @</param>
        void Follow(string twitterUser, Action<string> followSuccess = null, Action<string> followFail = null);

        /// <summary>
        /// Callbacks default to null, and the same result shapes are also declared as the
        /// FollowCheckSuccess and FollowCheckFail events (Action&lt;string, bool&gt; and
        /// Action&lt;string&gt;).
        /// </summary>
        void CheckTwitterFollow(string twitterUser, Action<string, bool> checkSuccessCallback = null, Action<string> checkFailCallback = null);
    }

    public interface IWhatsapp
    {
        void Initialize();

        void Deinitialize();

        bool IsAvailable();

        void SendMessage(string message);
    }
}

namespace Valtanix.Plugins.Sys
{
    /// <summary>
    /// Values run from Lowest = 0 to Highest = 4 in ascending order, so levels can be compared
    /// numerically.
    /// </summary>
    public enum VibrationLevel
    {
        Lowest,
        Low,
        Medium,
        High,
        Highest
    }

    public interface ISystem
    {
        event Action EnableAllTouches;
        event Action DisableAllTouches;
        event Action BackFromBackground;
        event Action<string> StartWithShortcutItem;

        void Initialize();

        void Deinitialize();

        void CopyToClipboard(string text);

        string GetDeviceLocalization();
        string GetDeviceLanguage();
        string GetDeviceTypeString();

        void Vibrate();
        /// <summary>
        /// The parameterless overload takes no level, so the level it uses is left to the
        /// implementation.
        /// </summary>
        void Vibrate(VibrationLevel vibrationLevel);

        void EnableOnDemandVibration();
        void DisableOnDemandVibration();
        /// <summary>
        /// The query that pairs with the enable and disable calls above.
        /// </summary>
        bool IsOnDemandVibrationEnabled();
    }
}

namespace Valtanix.Plugins.Tracking
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 of this type matches no named member.
    /// </summary>
    public enum GameAnalyticsProgressionStatus
    {
        Start = 1,
        Complete = 2,
        Fail = 3
    }

    /// <summary>
    /// Also starts at 1: Source is 1, Sink is 2, and 0 has no name.
    /// </summary>
    public enum GameAnalyticsResourceFlowType
    {
        Source = 1,
        Sink = 2
    }

    public interface ITracking
    {
        event Action ExponeaReady;
        event Action ExponeaSessionEnded;
        event Action ExponeaSessionStarted;
        event Action ExponeaFirstRan;
        event Action ExponeaParametersUpdateRequired;

        /// <summary>
        /// Four positional strings with no names, so handlers depend on argument order alone.
        /// </summary>
        event Action<string, string, string, string> ExponeaPurchaseSuccessful;

        void Initialize();

        void Deinitialize();

        void LogEvent(string eventName);
        void LogEvent(string eventName, Dictionary<string, string> parameters);

        void LogFiksuEvent(string eventName);

        void LogGAEvent(string[] parameters, float value);
        /// <summary>
        /// Same string[] path as the other LogGAEvent overload, without the float value.
        /// </summary>
        void LogGAEvent(string[] parameters);

        /// <summary>
        /// The amount is an int, while the other arguments are strings.
        /// </summary>
        void LogGABusinessEvent(string currency, int ammount, string itemType, string itemId, string cartType, string receipt);
        void LogGAProgressionEvent(GameAnalyticsProgressionStatus progressionStatus, string progression1, string progression2, string progression3, int score);
        /// <summary>
        /// Overload without the score argument; otherwise identical to the one above.
        /// </summary>
        void LogGAProgressionEvent(GameAnalyticsProgressionStatus progressionStatus, string progression1, string progression2, string progression3);
        void LogGAResourcessEvent(GameAnalyticsResourceFlowType flowType, string currency, int amount, string itemType, string itemId);

        void IdentifyExponeaUser(string userIdentity);
        string GetExponeaInappBaseCost(string inappId);
        int GetExponeaSessionNumber();
        void UpdateExponeaParameter(string parameterKey, object parameterValue);
        /// <summary>
        /// Values are typed object, in contrast to LogEvent, whose parameters are
        /// Dictionary&lt;string, string&gt;.
        /// </summary>
        void UpdateExponeaParameters(Dictionary<string, object> parameters);
        void LogExponeaEvent(string eventName);
        void LogExponeaEvent(string eventName, Dictionary<string, object> parameters);
    }
}

namespace Valtanix.States
{
    /// <summary>
    /// StateChange is 0, SceneLoad 1, StateLoad 2.
    /// </summary>
    public enum StateEvent
    {
        StateChange = 0,
        SceneLoad,
        StateLoad
    }

    /// <summary>
    /// Default is 0. Overloads below that omit this parameter take no LoadingWindowBehaviour at
    /// all, rather than passing Default.
    /// </summary>
    public enum LoadingWindowBehaviour
    {
        Default,
        ForceShow,
        ForceDontShow
    }

    /// <summary>
    /// Unlike IStoreService and INativeStoreService, it also exposes progress reporting through
    /// Progress, ProgressChangedTo and OperationCompleted.
    /// </summary>
    [ServiceTypeKey(TypeKey = "servicesFacade/servicesConfig/stateServiceType", DefaultType = "Valtanix.States.StateService")]
    [ServiceInitializationConfiguration(FailCoreInitializationOnServiceInitializationFail = true)]
    public interface IStateService : IAsyncCoreService
    {
        IState Active { get; }
        IState CurrentState { get; }
        List<IState> StateStack { get; }

        bool IsSwitchingState { get; }

        /// <summary>
        /// A float also delivered through ProgressChangedTo, so callers can poll it or subscribe to
        /// it.
        /// </summary>
        float Progress { get; }

        /// <summary>
        /// Both events use StateSwitchAction, passing the previous and the new active state in that
        /// order.
        /// </summary>
        event StateSwitchAction ActiveStateWillChange;
        event StateSwitchAction ActiveStateChanged;
        event Action ScenesWereUpdated;
        event Action StateWasLoaded;
        event Action StartFailed;

        event Action<float> ProgressChangedTo;
        event Action OperationCompleted;

        void Run();

        // EnterState

        void EnterState(string stateIdentifier, Action<IState> enterStateCallback, LoadingWindowBehaviour loadingWindowBehaviour);

        /// <summary>
        /// EnterState has eight overloads. Four take a string id and return void, four are generic
        /// and return T, and each group covers every combination of callback and
        /// loadingWindowBehaviour being present or absent.
        /// </summary>
        void EnterState(string stateIdentifier, Action<IState> enterStateCallback);

        void EnterState(string stateIdentifier, LoadingWindowBehaviour loadingWindowBehaviour);

        void EnterState(string stateIdentifier);

        /// <summary>
        /// The class, IState and new() constraints mean T has a public parameterless constructor,
        /// so a caller can enter a state by type without an id string.
        /// </summary>
        T EnterState<T>(Action<T> enterStateCallback, LoadingWindowBehaviour loadingWindowBehaviour) where T : class, IState, new();

        T EnterState<T>(Action<T> enterStateCallback) where T : class, IState, new();

        T EnterState<T>(LoadingWindowBehaviour loadingWindowBehaviour) where T : class, IState, new();

        T EnterState<T>() where T : class, IState, new();

        // SwitchState
        void SwitchState(string stateIdentifier, Action<IState> enterStateCallback, LoadingWindowBehaviour loadingWindowBehaviour);

        /// <summary>
        /// SwitchState repeats the same eight overload shapes as EnterState.
        /// </summary>
        void SwitchState(string stateIdentifier, Action<IState> enterStateCallback);

        void SwitchState(string stateIdentifier, LoadingWindowBehaviour loadingWindowBehaviour);

        void SwitchState(string stateIdentifier);

        T SwitchState<T>(Action<T> enterStateCallback, LoadingWindowBehaviour loadingWindowBehaviour) where T : class, IState, new();

        T SwitchState<T>(Action<T> enterStateCallback) where T : class, IState, new();

        T SwitchState<T>(LoadingWindowBehaviour loadingWindowBehaviour) where T : class, IState, new();

        T SwitchState<T>() where T : class, IState, new();

        // Substates
        [Obsolete("The functionality of substates was removed and it's no longer supported. Use EnterState instead.")]
        void EnterSubstate(string stateKey, Action<ISubState> leaveSubstateCallback);

        /// <summary>
        /// Obsolete without its error flag, so the substate calls still compile and only produce
        /// warnings.
        /// </summary>
        [Obsolete("The functionality of substates was removed and it's no longer supported. Use EnterState instead.")]
        void EnterSubstate(string stateKey);


        [Obsolete("The functionality of substates was removed and it's no longer supported. Use EnterState instead.")]
        T EnterSubstate<T>(Action<T> leaveSubstateCallback) where T : class, ISubState, new();

        [Obsolete("The functionality of substates was removed and it's no longer supported. Use EnterState instead.")]
        T EnterSubstate<T>() where T : class, ISubState, new();

        [Obsolete("The functionality of substates was removed and it's no longer supported. Use ExitState instead.")]
        void UnloadSubstate(string key);

        [Obsolete("The functionality of substates was removed and it's no longer supported. Use ExitState instead.")]
        void UnloadSubstate(ISubState substate);

        // ReloadState
        void ReloadCurrentState(LoadingWindowBehaviour loadingWindowBehaviour, Action callback);

        /// <summary>
        /// Four overloads cover each combination of loadingWindowBehaviour and callback being
        /// present or absent.
        /// </summary>
        void ReloadCurrentState(LoadingWindowBehaviour loadingWindowBehaviour);

        void ReloadCurrentState(Action callback);

        void ReloadCurrentState();

        /// <summary>
        /// Same signature as IBackRequestHandler.ProcessBackRequest, but IStateService does not
        /// inherit that interface.
        /// </summary>
        void ProcessBackRequest();

        /// <summary>
        /// The only overload, so a callback must always be passed.
        /// </summary>
        void Shutdown(Action callback);

        // ExitState

        void ExitCurrentState();

        void ExitState(string identifier);

        void ExitState(IState state);

        /// <summary>
        /// T is constrained only to IState, with no class or new() constraint, so any IState type,
        /// struct or interface included, satisfies it.
        /// </summary>
        void ExitState<T>() where T : IState;
    }

    /// <summary>
    /// Argument order is previous state first, then the new active state.
    /// </summary>
    public delegate void StateSwitchAction(IState previousActiveState, IState currentActiveState);

    /// <summary>
    /// Besides its own id and the two state ids, it exposes four boolean flags, all get-only.
    /// </summary>
    public interface ITransitionDefinition
    {
        string Identifier { get; }

        string OriginStateIdentifier { get; }
        string TargetStateIdentifier { get; }

        bool UnloadOriginState { get; }
        bool ShowLoadingWindow { get; }
        bool AutomaticallyHideLoadingWindow { get; }
        bool ReleaseScenesBeforeLoadingNewState { get; }
    }

    public interface IState
    {
        event Action Created;
        event Action Destroyed;

        event Action Loaded;
        event Action Unloaded;

        event Action<IState> Entered;
        event Action<IState> Exited;
        event Action<IState> Activated;
        event Action<IState> Deactivated;

        /// <summary>
        /// Warning-level Obsolete, so reading Key still compiles.
        /// </summary>
        [Obsolete("Key is obsolete. Use Identifier instead.")]
        string Key { get; }

        string Identifier { get; }

        ITransitionDefinition DefaultTransitionDefinitionAsOrigin { get; }
        ITransitionDefinition DefaultTransitionDefinitionAsTarget { get; }
    }

    /// <summary>
    /// Inherits every IState event and adds WillLeave and WillAbort, which pass the substate
    /// itself.
    /// </summary>
    public interface ISubState : IState
    {
        event Action<ISubState> WillLeave;
        event Action<ISubState> WillAbort;

        void Leave();

        void Abort();

        void Aborted();

        void WillTerminate(IState expropriation);
    }
}

namespace Valtanix.Store
{
    /// <summary>
    /// Item events pass an id only; currency events add long counts.
    /// </summary>
    public delegate void StoreItemEventDelegate(string itemID);
    public delegate void StoreItemCurrencyEventDelegate(string itemID, string currencyID);
    public delegate void StoreCurrencyEventDelegate(string currencyID, long count);
    /// <summary>
    /// Carries both the new count and the previous count, so a handler gets the change by
    /// subtraction: count 150 and previousCount 100 give +50.
    /// </summary>
    public delegate void StoreCurrencyChangedFromEventDelegate(string currencyID, long count, long previousCount);

#pragma warning disable 0067

    [ServiceTypeKey(TypeKey = "servicesFacade/servicesConfig/storeServiceType", DefaultType = "ValvitixStore.StoreService")]
    [ServiceInitializationConfiguration(FailCoreInitializationOnServiceInitializationFail = true)]
    public interface IStoreService : IAsyncCoreService
    {
        /// <summary>
        /// A single StoreState value covers initialization, restoring and purchasing.
        /// </summary>
        StoreState State { get; }
        ICurrency DefaultCurrency { get; }

        event StoreItemEventDelegate ItemPurchasePopupOpened;
        event StoreItemEventDelegate ItemPurchaseStart;
        event StoreItemEventDelegate ItemPurchaseSuccess;
        /// <summary>
        /// Same Action&lt;string, IPurchaseArgs&gt; shape as IStoreNative.PurchaseSucceeded, so one
        /// handler method fits both.
        /// </summary>
        event Action<string, Native.IPurchaseArgs> InAppItemPurchaseSuccess;
        event StoreItemEventDelegate ItemPurchaseFail;
        event Action RestoreStarted;
        event Action RestoreSuccess;
        event Action RestoreFail;
        event StoreItemEventDelegate ItemConsumed;

        event StoreItemEventDelegate ItemCountChanged;

        event StoreCurrencyEventDelegate CurrencyCountChanged;
        /// <summary>
        /// Fires for the same kind of change as CurrencyCountChanged but adds the previous count.
        /// </summary>
        event StoreCurrencyChangedFromEventDelegate CurrencyCountChangedFrom;

        event Action StoreInitializationStarted;
        event Action StoreInitializationSuccess;
        event Action StoreInitializationFail;

        /// <summary>
        /// The callback defaults to null and receives a single bool.
        /// </summary>
        void InitializeItems(Action<bool> callback = null);

        Dictionary<string, string> GetItemParameters(string itemID);

        /// <summary>
        /// The callback gets a string and a bool, unlike the bool-only callbacks of InitializeItems
        /// and RestoreItems.
        /// </summary>
        void TryItemPurchaseForRealMoney(string itemID, Action<string, bool> callback = null);

        void UnlockStoreItem(string itemID);

        void RestoreItems(Action<bool> callback = null);

        bool IsItemPurchased(string itemID);

        bool IsItemPurchasedForRealMoney(string itemID);

        bool IsItemConsumable(string itemID);

        /// <summary>
        /// Item counts are int here and in ConsumeItem, while currency counts and amounts are long.
        /// </summary>
        int GetItemCount(string itemID);

        bool ConsumeItem(string itemID, int amountToConsume = 1);

        /// <summary> Use this to add consumables for free, without buying them
        /// </summary>
        void AddConsumableItems(string itemID, int count);

        /// <summary>
        /// itemCount is long and defaults to 1, matching the long currency amounts.
        /// </summary>
        string GetMinimumSufficientPackToBuyItem(string itemID, string currencyID, long itemCount = 1);

        bool TryItemPurchaseForCurrency(string itemID, int itemAmount = 1);
        /// <summary>
        /// With two arguments, TryItemPurchaseForCurrency(id, 2) binds to the overload above, since
        /// an int cannot convert to string, and TryItemPurchaseForCurrency(id, currency) binds to
        /// this one with an amount of 1.
        /// </summary>
        bool TryItemPurchaseForCurrency(string itemID, string currencyID, int itemAmmount = 1);


        bool IsItemAffordable(string itemID);
        bool IsItemAffordable(string itemID, string currencyID);
        /// <summary>
        /// The amount is long here, but the purchase methods above take int, so amounts above int
        /// range can be checked but not bought through them.
        /// </summary>
        bool CanPurchaseForCurrency(string itemID, string currencyID, long itemAmmount);
        bool CanPurchaseForCurrency(string itemID, string currencyID);
        bool CanPurchaseForCurrency(string itemID);


        ICurrency GetCurrency(string currencyID);
        bool IsCurrencyConsumable(string currencyID);
        long GetCurrencyCount();
        /// <summary>
        /// The overload without an id takes no currency argument, so which currency it counts is
        /// left to the implementation.
        /// </summary>
        long GetCurrencyCount(string currencyID);

        void SetCurrencyCount(long count);
        void SetCurrencyCount(string currencyID, long count);

        void AddCurrency(long amount);
        void AddCurrency(string currencyID, long amount);

        /// <summary>
        /// Returns bool, which lets a caller tell whether the reduction took place.
        /// </summary>
        bool TryReduceCurrency(long amount);
        bool TryReduceCurrency(string currencyID, long amount);

        List<string> GetAllCurrencyIDs();

        long GetItemCurrencyCost(string itemID);
        /// <summary>
        /// Costs are long here, while IStoreItem.GetCurrencyCost returns int.
        /// </summary>
        long GetItemCurrencyCost(string itemID, string currencyID);

        IStoreItem GetStoreItem(string itemID);

        bool IsItemUnlockDependent(string itemID, string dependencyItemID);

        bool IsItemDefined(string itemID);

        /// <summary>
        /// currencyID defaults to null and format to PriceFormat.Name; both defaults are compiled
        /// into callers.
        /// </summary>
        string GetItemFormattedPrice(string itemID, string currencyID = null, PriceFormat format = PriceFormat.Name);

        List<string> GetAllItemIDs();
        List<IStoreItem> GetAllItems();
    }
#pragma warning restore 0067
    /// <summary>
    /// Raw is 0, so default(PriceFormat) is Raw, not the Name value used as the
    /// GetItemFormattedPrice default.
    /// </summary>
    public enum PriceFormat
    {
        Raw,
        Name,
        Symbol
    }


    /// <summary>
    /// NotInitialized is 0 and is the default value; Restoring and Purchasing are separate values.
    /// </summary>
    public enum StoreState
    {
        NotInitialized,
        Initializing,
        Idle,
        Restoring,
        Purchasing
    }

    public interface IStoreItem
    {
        string ItemID { get; }
        string ItemNameLocaleKey { get; }
        string ItemDescriptionLocaleKey { get; }
        /// <summary>
        /// Held as an int, while currency costs on the store service are long.
        /// </summary>
        int ValueInCents { get; }
        bool IsInapp { get; }
        bool IsConsumable { get; }
        bool AutoconsumeOnPurchase { get; }
        List<string> DependentItemIDs { get; }

        /// <summary>
        /// Returns int, narrower than the long returned by IStoreService.GetItemCurrencyCost.
        /// </summary>
        int GetCurrencyCost(string currencyID);
        int GetDependentItemCount(string itemId);
    }

    /// <summary>
    /// Every member is get-only, so nothing here changes a currency's definition.
    /// </summary>
    public interface ICurrency
    {
        string CurrencyID { get; }
        string CurrencyNameLocaleKey { get; }
        string CurrencyPriceFormatLocaleKey { get; }
        bool IsConsumable { get; }
    }
}

namespace Valtanix.UI
{
    /// <summary>
    /// Same method shape as IStateService.ProcessBackRequest, so one object can satisfy both.
    /// </summary>
    public interface IBackRequestHandler
    {
        void ProcessBackRequest();
    }

    public interface IButtonWasClickedMethodHandler
    {
        /// <summary>
        /// Receives only the trackingId string.
        /// </summary>
        void ButtonWasClicked(string trackingId);
    }

    /// <summary>
    /// Adds focus state on top of IWindow and IUIElement, with the Focused and Unfocused events
    /// matching Focus and Unfocus.
    /// </summary>
    public interface IFocusable : IWindow, IUIElement
    {
        event Action Focused;
        event Action Unfocused;

        bool IsFocused { get; }

        void Focus();

        void Unfocus();
    }

    public interface IHistoryTrigger : IWindow, IUIElement
    {
        /// <summary>
        /// Takes one callback to continue the transition and one for failure. ReactOnHideCall below
        /// takes neither.
        /// </summary>
        void ReactOnShowCall(IHistoryTrigger newTopWindow, Action continueTransitionCallback, Action failAction);

        void ReactOnHideCall(IHistoryTrigger prevTopWindow);

        bool SupportsSimultaneousTransition { get; }

        bool HidesWhenNextWindowShows { get; }
    }

    /// <summary>
    /// State is spread across ten boolean and queue properties plus HierarchyPower, with six
    /// lifecycle events to match.
    /// </summary>
    public interface IUIElement
    {
        event Action Shown;
        event Action Hidden;
        event Action Enabled;
        event Action Disabled;
        event Action WillShow;
        event Action WillHide;

        /// <summary>
        /// Paired states such as IsEnabled and IsDisabled, or IsVisible and IsHidden, are declared
        /// as separate properties, so their relationship is left to each implementation.
        /// </summary>
        bool IsEnabled { get; }
        bool IsDisabled { get; }
        bool IsShowing { get; }
        bool IsHiding { get; }
        bool IsVisible { get; }
        bool IsHidden { get; }
        bool IsInTransition { get; }
        bool IsRegisteredInShowQueue { get; }
        bool IsRegisteredInHideQueue { get; }
        int HierarchyPower { get; }

        void Show();

        /// <summary>
        /// Show and Hide each come in four forms: with or without a transition, and with or without
        /// success and fail callbacks.
        /// </summary>
        void Show(Action successCallback, Action failCallback);

        void ShowWithoutTransition();

        void ShowWithoutTransition(Action successCallback, Action failCallback);

        void Hide();

        void Hide(Action successCallback, Action failCallback);

        void HideWithoutTransition();

        void HideWithoutTransition(Action successCallback, Action failCallback);

        /// <summary>
        /// Enable and Disable take no callbacks; changes surface through the Enabled and Disabled
        /// events and properties.
        /// </summary>
        void Enable();

        void Disable();
    }
}
