/*
 * Declares plain enumerations for PlayStream event data, with no methods or shared state. Every
 * enum here uses implicit numbering, so each member's value is its position counting from zero.
 * Inserting or reordering members shifts the numbers of later members for any data stored or sent
 * as integers.
 */
namespace PlayFab.PlayStreamModels
{
    public enum LeaderboardVersionChangeBehavior
    {
        ResetValues,
    }

    public enum LoginIdentityProvider
    {
        /// <summary>
        /// Unknown is first, so it is value 0 and is also what an unassigned field of this type
        /// holds.
        /// </summary>
        Unknown,
        PlayFab,
        Custom,
        GameCenter,
        GooglePlay,
        Steam,
        XBoxLive,
        PSN,
        Kongregate,
        Facebook,
        IOSDevice,
        AndroidDevice,
        Twitch,
        WindowsHello,
        GameServer,
        CustomServer,
        NintendoSwitch,
        FacebookInstantGames,
        OpenIdConnect,
    }

    public enum MetricUnit
    {
        Value,
        Count,
        Percent,
        Milliseconds,
        Seconds,
        Hours,
        Days,
        Bits,
        Bytes,
        Kilobytes,
        Megabytes,
        Gigabytes,
        Terabytes,
        Bytes_Per_Second,
        MonthlyActiveUsers,
        EnableDisable,
    }

    public enum NewsStatus
    {
        /// <summary>
        /// None is 0, so an unset status reads as None.
        /// </summary>
        None,
        Unpublished,
        Published,
        Archived,
    }

    public enum OperationTypes
    {
        Created,
        Updated,
        Deleted,
        /// <summary>
        /// None is last (value 3), not 0, so a default-initialized OperationTypes reads as Created
        /// rather than None.
        /// </summary>
        None,
    }

    public enum PasswordResetInitiationSource
    {
        Self,
        Admin,
    }

    public enum PaymentType
    {
        Purchase,
        ReceiptValidation,
    }

    public enum PhotonServicesEnum
    {
        Realtime,
        Turnbased,
        Chat,
    }

    public enum PlayerProfileProperty
    {
        TotalValueToDateInUSD,
        PlayerValuesToDate,
    }

    public enum PushNotificationPlatform
    {
        ApplePushNotificationService,
        GoogleCloudMessaging,
    }

    public enum Region
    {
        USCentral,
        USEast,
        EUWest,
        Singapore,
        Japan,
        Brazil,
        Australia,
    }

    public enum SegmentMembershipChangeType
    {
        Entered,
        Exited,
    }

    public enum SourceType
    {
        Admin,
        BackEnd,
        GameClient,
        GameServer,
        Partner,
        Custom,
        API,
    }

    public enum StatisticAggregationMethod
    {
        /// <summary>
        /// Last is value 0 and so is the default aggregation method.
        /// </summary>
        Last,
        Min,
        Max,
        Sum,
    }

    public enum StatisticResetIntervalOption
    {
        /// <summary>
        /// Never is 0, so an unset reset interval means no reset.
        /// </summary>
        Never,
        Hour,
        Day,
        Week,
        Month,
    }

    public enum TaskInstanceStatus
    {
        /// <summary>
        /// Succeeded comes first (value 0), so a default TaskInstanceStatus reads as Succeeded, not
        /// Starting.
        /// </summary>
        Succeeded,
        Starting,
        InProgress,
        Failed,
        Aborted,
        Stalled,
    }

    public enum TransactionStatus
    {
        /// <summary>
        /// Values run from CreateCart = 0 to Failed = 19, with Other (18) and the general Failed
        /// placed after every specific failure state.
        /// </summary>
        CreateCart,
        Init,
        Approved,
        Succeeded,
        FailedByProvider,
        DisputePending,
        RefundPending,
        Refunded,
        RefundFailed,
        ChargedBack,
        FailedByUber,
        FailedByPlayFab,
        Revoked,
        TradePending,
        Traded,
        Upgraded,
        StackPending,
        Stacked,
        Other,
        Failed,
    }
}
