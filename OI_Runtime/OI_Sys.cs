namespace OI_Runtime
{
    // return code enumeration
    public enum TOIRetCode
    {
        /// <summary>
        /// Values are fixed numbers because they are exchanged with the runtime library.
        /// </summary>
        oircOk = 0, // OK
        oircError = 1 // error code
    }

    // collection type enumeration
    public enum TOIComCollectionType
    {
        /// <summary>
        /// Read or write direction of an item collection.
        /// </summary>
        oictRead = 0, // read collection
        oictWrite = 1 // write collection
    }

    // connection status enumeration
    public enum TOIComConnectionStatus
    {
        /// <summary>
        /// The numeric values are matched to the library status codes, so keep them unchanged.
        /// </summary>
        oicsConnecting = 0, // connecting to device
        oicsConnected = 1, // connected do device
        oicsDisconnecting = 2, // disconnecting from device
        oicsDisconnected = 3, // disconnected 
        oicsNoTargetInfo = 4, // no device informaction
        oicsNoResponse = 5, // communication failure
        oicsIdle = 6, // idle state, no connection established
        oicsReconnecting = 7 // reconnecting to device
    }

    // error message code
    public enum TOIErrorCode
    {
        /// <summary>
        /// Severity of a message; ordered from most to least severe.
        /// </summary>
        oierrError = 0, // error message
        oierrWarning = 1, // warning message
        oierrNote = 2, // note message
        oierrHint = 3 // hint message
    }

    //  data type enumeration
    public enum TOIItemDataType
    {
        /// <summary>
        /// The numbers are the library type codes; a new type must not reuse one.
        /// </summary>
        oidtI8 = 0, // 8 bit signed integer
        oidtU8 = 1, // 8 bit unsigned integer
        oidtI16 = 2, // 16 bit signed integer
        oidtU16 = 3, // 16 bit unsigned integer
        oidtI32 = 4, // 32 bit signed integer
        oidtU32 = 5, // 32 bit unsigned integer
        oidtI64 = 6, // 64 bit signed integer
        oidtU64 = 7, // 64 bit unsigned integer
        oidtF32 = 8, // 32 bit floating point
        oidtF64 = 9, // 64 bit floating point
        oidtBitField = 10, // bit field
        oidtEnumeration = 11, // enumeration
        oidtOther = 12 // other type (string item, ...)
    }

    // item format enumeration
    public enum TOIItemFormat
    {
        /// <summary>
        /// Display format of an item; the numbers are library codes.
        /// </summary>
        oidfDec = 0, // decimal display
        oidfHex = 1, // hexadecimal display
        oidfBin = 2, // binary display
        oidfOct = 3, // octal display
        oidfAscii = 4, // text display
        oidfDate = 5, // date format (YYMMDD)
        oidfTime = 6, // time format (hh:mm:ss)
        oidfDateTime = 7, // date and time format (YYMMDD hh:mm:ss)'
        oidfHMS = 8, // time format (hh:mm:ss)
        oidfEdit = 9, // edit format
        oidfToggle = 10 // edit format (toggle between two values)
    }

    // boolean enumeration compatible with C++ bool
    public enum TOIBool
    {
        /// <summary>
        /// Has the values 0 and 1 like C++ bool, for data passed to native code.
        /// </summary>
        oiFalse = 0,
        oiTrue = 1
    }

    // item usage enumeration
    public enum TOIItemUsage
    {
        /// <summary>
        /// Tells live measured values apart from configuration parameters.
        /// </summary>
        oiduValue = 0, // value
        oiduParam = 1 // parameter
    }

    // progress event code
    public enum TOIProgressEvent
    {
        /// <summary>
        /// Start, advance and stop are sent in that order for one progress run.
        /// </summary>
        oipeStart = 0, // progress start event
        oipeAdvance = 1, // progress advance event
        oipeStop = 2 // progress stop event
    }
}
