namespace GameAnalyticsSDK
{
    //Progression status values are made generic to be meaningful for developers so they can use them for custom data tracking.
    public enum GAProgressionStatus
    {
        /// <summary>
        /// Undefined is 0, so an unset status falls to the discouraged value.
        /// </summary>
        Undefined, //undefined type. discouraged to use.
        Start,     //status when you start a progression session.
        Complete,  //status when you finished a progression session.
        Fail       //status when a progression session failed to complete.
    }

    //Resource flow type values. It can only be a “Source” type of a “Sink” type.
    //Source: defines is when you grant a player resources.
    //Sink: defines is when a player spends resources.
    //The “Source” and “Sink” differentiation is discouraged to be use in a Custom Resource string.
    public enum GAResourceFlowType
    {
        /// <summary>
        /// Undefined is 0; set Source or Sink explicitly.
        /// </summary>
        Undefined,
        Source,
        Sink
    }

    //Error severety type values.
    //(These are important to categorize into different severity types to make meaningful filtering of problems possible in your reports.)
    public enum GAErrorSeverity
    {
        /// <summary>
        /// Undefined is 0, so an unset severity is the discouraged value.
        /// </summary>
        Undefined,  //undefined type. discouraged to use this.
        Debug,      //debug logs, log outs or code path logs.
        Info,       //general info error events.
        Warning,    //indication that execution has failed. (use this for Default)
        Error,      //typically this level is for catching exceptions that are recovered but critical.
        Critical    //use this if execution is stopped or really critical error that needs immediate attention.
    }

    public enum GAGender
    {
        /// <summary>
        /// Members are lowercase, so ToString yields male and female as written.
        /// </summary>
        Undefined,
        male,
        female
    }
}
