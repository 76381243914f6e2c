/*
 * Named integer codes: infotypes and functions number kinds of data and operations from 0 upward,
 * and errorcodes runs from -1 down to -6.
 */
namespace landetro.keys.decoder
{
    public enum infotypes
    {
        users = 0,
        lines = 1,
        sites = 2,
        smsusers = 3,
        servers = 4,
        workstations = 5,
        computers = 6,
        mailboxes = 7,
        edition = 8,
        upgmonths = 9,
        ips = 10
    };

    public enum functions
    {
        noop = 0,
        isflagset = 1,
        getevalperiod = 2,
        ismcenabled = 3,
        ismcexpired = 4,
        getmcmonths = 5,
        getpurchaseyear = 6,
        getpurchasemonth = 7,
        getpurchaseday = 8,
        isunlimited = 9,
        getnum = 10,
        check = 11,
        fnc_str_getguid = 12,
    };

    public enum errorcodes
    {
        /// <summary>
        /// Every error code is negative, so none of them shares a value with a member of the other
        /// two enums.
        /// </summary>
        error = -1,
        decodeerror = -2,
        invalidkey = -3,
        functionfailed = -4,
        invalidparams = -5,
        invalidfunction = -6,
    };
}
