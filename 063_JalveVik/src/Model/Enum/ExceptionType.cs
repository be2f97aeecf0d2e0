/*
 * Error kinds 0 to 5, with Unknown as 0 and so the default value.
 */
using System;

namespace JalveVik.Model.Enum
{
    public enum ExceptionType
    {
        Unknown = 0,
        Avtpcr_shift_opened = 1,
        Avtpcr_shift_closed = 2,
        Tokens_manager_missing = 3,
        Tsrv_storage_entry_not_found = 4,
        ShiftExceed = 5,
    }
}
