/// <summary>
/// Enums for iOS native features: Game Center leaderboard time span, friends or global scope and
/// send reliability; dialog results; gallery image format; StoreKit transaction error codes;
/// purchase states; and top or bottom ad gravity.
/// </summary>
public enum GCBoardTimeSpan
{
    TODAY = 0,
    WEEK = 1,
    ALL_TIME = 2,
}

public enum GCCollectionType
{
    FRIENDS = 0,
    GLOBAL = 1,
}

public enum GameCenterDataSendType
{
    RELIABLE = 0,
    UNRELIABLE = 1,
}

public enum IOSDialogResult
{
    YES = 0,
    NO = 1,
    RATED = 2,
    REMIND = 3,
    DECLINED = 4,
}

public enum IOSGallaeryLoadImageFormat
{
    PNG = 0,
    JPEG = 1,
}

public enum IOSTransactionErrorCode
{
    SKErrorUnknown = 0,
    SKErrorClientInvalid = 1,
    SKErrorPaymentCancelled = 2,
    SKErrorPaymentInvalid = 3,
    SKErrorPaymentNotAllowed = 4,
    SKErrorStoreProductNotAvailable = 5,
}

public enum InAppPurchaseState
{
    Purchased = 0,
    Failed = 1,
    Deferred = 2,
    Restored = 3,
}

public enum iAdGravity
{
    TOP = 0,
    BOTTOM = 1,
}
